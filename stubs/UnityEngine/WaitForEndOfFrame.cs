// Stand-in for Unity's UnityEngine.WaitForEndOfFrame: nothing is drawn here, so the frame ends when its coroutines have
// run and a coroutine yielding it resumes at the next frame, as after null.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame
    {
    }
}
