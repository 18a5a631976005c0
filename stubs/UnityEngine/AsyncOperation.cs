// Stand-in for Unity's UnityEngine.AsyncOperation: a background job (scene load, unload) that a coroutine can wait on.
namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
