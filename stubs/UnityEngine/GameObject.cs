// Stand-in for Unity's UnityEngine.GameObject: a named node of the scene tree holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_inScene;   // false for a prefab's objects: no life cycle, not found by FindObjectOfType
        internal bool m_keep;      // DontDestroyOnLoad

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_inScene = inScene;
            transform = new Transform { gameObject = this };
            m_components.Add(transform);
            if (inScene) Host.s_objects.Add(this);
        }

        public Transform transform { get; }
        public int layer { get; set; }
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Refresh();
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_components)
                if (c is T t) found.Add(t);
            foreach (Transform child in transform.m_children)
                child.gameObject.Collect(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(typeof(T)) is T found) return found;
            return default;
        }

        /// <summary>Adds a new component (its initialisers and constructor run); Awake and OnEnable follow at once when the
        /// object is active in the scene.</summary>
        public T AddComponent<T>() where T : Component
        {
            Component c = Create(typeof(T));
            c.Refresh();
            return (T)c;
        }

        // Constructs and attaches a component without running its life cycle (the prefab loader and Instantiate bind
        // fields first).
        internal Component Create(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            m_components.Add(c);
            return c;
        }

        // Brings every script of this object and its children in line with their active state.
        internal void Refresh()
        {
            foreach (Component c in m_components.ToArray()) c.Refresh();
            foreach (Transform child in transform.m_children.ToArray()) child.gameObject.Refresh();
        }

        internal void DestroyTree()
        {
            Host.s_objects.Remove(this);
            m_destroyed = true;
            foreach (Component c in m_components.ToArray())
                if (!(c is Transform)) c.DestroyComponent();
            foreach (Transform child in transform.m_children.ToArray()) child.gameObject.DestroyTree();
            transform.m_destroyed = true;
            transform.parent = null;
        }
    }
}
