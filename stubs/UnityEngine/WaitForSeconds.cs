// Stand-in for Unity's UnityEngine.WaitForSeconds: a coroutine yielding it resumes after that much game time.
namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
}
