// Stand-in for Unity's UnityEngine.Component: a part attached to a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        // Brings the life cycle in line with the object's state (MonoBehaviour calls Awake, OnEnable, OnDisable).
        internal virtual void Refresh() { }

        // Detaches this component from its object; MonoBehaviour adds its OnDisable/OnDestroy.
        internal virtual void DestroyComponent()
        {
            gameObject.m_components.Remove(this);
            m_destroyed = true;
        }
    }
}
