// Stand-in for Unity's UnityEngine.Animator: nothing is animated here, so its parameters go nowhere.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }
    }
}
