// Stand-in for Unity's UnityEngine.MonoBehaviour: a script; its life-cycle methods (private too) are called by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool m_awoken, m_live, m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy || !gameObject.m_inScene || m_destroyed) return null;
            var co = new Coroutine(this, routine);
            Host.s_coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Host.s_coroutines.ToArray())
                if (ReferenceEquals(co.m_owner, this)) co.Finish();
        }

        // Awake when the object is active in the scene for the first time, OnEnable/OnDisable as it goes live or not,
        // and Start queued for the next frame; coroutines stop when the object goes inactive.
        internal override void Refresh()
        {
            bool active = !m_destroyed && gameObject.m_inScene && gameObject.activeInHierarchy;
            if (active && !m_awoken)
            {
                m_awoken = true;
                Call("Awake");
            }
            bool live = m_enabled && !m_destroyed && gameObject.m_inScene && gameObject.activeInHierarchy;
            if (live && !m_live)
            {
                m_live = true;
                Call("OnEnable");
                if (!m_started && !Host.s_pendingStart.Contains(this)) Host.s_pendingStart.Add(this);
            }
            else if (!live && m_live)
            {
                m_live = false;
                Call("OnDisable");
            }
            if (!active) StopAllCoroutines();
        }

        internal override void DestroyComponent()
        {
            base.DestroyComponent();
            Refresh();
            if (m_awoken) Call("OnDestroy");
        }

        internal void RunStart()
        {
            if (!m_live || m_started) return;
            m_started = true;
            if (Call("Start") is IEnumerator routine) StartCoroutine(routine);
        }

        /// <summary>Calls the named life-cycle method if the script declares it (the most derived one, private or not);
        /// an exception is reported to the host as Unity logs it, and the world goes on.</summary>
        internal object Call(string method, params object[] args)
        {
            MethodInfo m = Find(GetType(), method, args.Length);
            if (m == null) return null;
            try { return m.Invoke(this, args); }
            catch (TargetInvocationException e) { Host.Report(e.InnerException); }
            return null;
        }

        static MethodInfo Find(Type type, string method, int argCount)
        {
            lock (s_methods)
            {
                if (s_methods.TryGetValue((type, method), out MethodInfo found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == method && m.GetParameters().Length == argCount && !m.IsGenericMethod) { found = m; break; }
                return s_methods[(type, method)] = found;
            }
        }
    }
}
