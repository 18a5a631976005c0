// Stand-in for Unity's UnityEngine.Object: base of everything the engine owns; a destroyed object compares equal to null.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        string m_name;

        // A component's name is its object's name, as in Unity.
        public string name
        {
            get => this is Component c && (object)c.gameObject != null ? c.gameObject.name : m_name;
            set { if (this is Component c && (object)c.gameObject != null) c.gameObject.name = value; else m_name = value; }
        }

        public override string ToString() => $"{name} ({GetType().Name})";

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_destroyed, bNull = (object)b == null || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        // Null equals a destroyed object, as in Unity; otherwise identity, so that collections keep destroyed objects apart.
        public override bool Equals(object o) => o == null ? m_destroyed : ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Host.s_objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        /// <summary>Destroys at once: OnDisable and OnDestroy run now, and the object compares equal to null from here on.</summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && !(c is Transform)) c.DestroyComponent();
            else if (!(obj is Transform)) obj.m_destroyed = true;
        }

        /// <summary>Clones a GameObject's whole tree (or the tree of a component's object, returning the clone's component)
        /// into the scene; see Cloner.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return (T)(Object)Cloner.Clone(go, null);
            if (original is Component c) return (T)(Object)Cloner.Clone(c.gameObject, c);
            throw new ArgumentException("Instantiate needs a GameObject or a Component, got " + original);
        }
    }
}
