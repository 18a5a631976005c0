// Stand-in for Unity's UnityEngine.Coroutine: an IEnumerator stepped by the host's frames after Update.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        int m_frame;
        double m_until;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal void Finish()
        {
            m_done = true;
            Host.s_coroutines.Remove(this);
        }

        // What the coroutine waits on is over: null and numbers wait for the next frame.
        internal bool Ready => m_wait switch
        {
            WaitForSeconds _ => Time.s_time >= m_until - 1e-6,
            Coroutine c => c.m_done,
            AsyncOperation op => op.isDone,
            WWW www => www.isDone,
            _ => Time.frameCount > m_frame,
        };

        /// <summary>Runs the routine to its next yield (into nested routines); an exception ends it and is reported.</summary>
        internal void Step()
        {
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e) { Host.Report(e); Finish(); return; }
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object wait = top.Current;
                if (wait is IEnumerator nested) { m_stack.Push(nested); continue; }
                m_wait = wait;
                m_frame = Time.frameCount;
                if (wait is WaitForSeconds w) m_until = Time.s_time + w.m_seconds;
                return;
            }
        }
    }
}
