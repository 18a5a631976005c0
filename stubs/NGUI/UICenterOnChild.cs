// Stand-in for NGUI's UICenterOnChild: centres a list item by springing the list's parent (the scroll view)
// so that the item sits at the origin of the scroll view's parent; then calls onFinished.
using System;
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;

    [NonSerialized] public Action onFinished;

    private GameObject m_centeredObject;
    private Transform m_moved;
    private Vector3 m_target;
    private float m_strength;

    public GameObject centeredObject { get { return m_centeredObject; } }

    /// <summary>Starts moving the target's list's parent so that the target ends up centred.
    /// The spring keeps the strength it had when it started.</summary>
    public void CenterOn(Transform target)
    {
        Transform list = target.parent;
        m_moved = list.parent;
        Vector3 offset = list.localPosition + target.localPosition;
        Vector3 scale = m_moved.localScale;
        m_target = new Vector3(-offset.x * scale.x, -offset.y * scale.y, m_moved.localPosition.z);
        m_strength = springStrength;
        m_centeredObject = target.gameObject;
    }

    private void Update()
    {
        if (m_moved == null) return;
        Vector3 now = m_moved.localPosition;
        now = now + (m_target - now) * (1f - (float)Math.Exp(-m_strength * Time.deltaTime));
        if ((now - m_target).magnitude < 1f)
        {
            m_moved.localPosition = m_target;
            m_moved = null;
            if (onFinished != null) onFinished();
            return;
        }
        m_moved.localPosition = now;
    }
}
