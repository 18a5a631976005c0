// Stand-in for Unity's UnityEngine.Transform: place in the tree (parent, children) and local position, rotation, scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        Transform m_parent;

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        // No rotation or scale maths: the world position is the sum of the local positions up the tree.
        public Vector3 position => parent == null ? localPosition : parent.position + localPosition;

        /// <summary>Moves this object under another (or to the root for null), keeping its local values.</summary>
        public Transform parent
        {
            get => m_parent;
            set
            {
                if (ReferenceEquals(m_parent, value)) return;
                m_parent?.m_children.Remove(this);
                m_parent = value;
                value?.m_children.Add(this);
                if (!m_destroyed) gameObject.Refresh();
            }
        }

        public Transform root => parent == null ? this : parent.root;

        /// <summary>The descendant at a path of child names separated by '/', or null.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        // Over a copy, so that the loop body may move or destroy children.
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
    }
}
