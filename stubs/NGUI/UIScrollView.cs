// Stand-in for NGUI's UIScrollView: a scrolled area whose position is its transform's local position.
// Nothing drags it here unless the host sets isDragging; there are no scroll bars to update.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    private Vector3 m_startPosition;
    private bool m_started;

    public bool isDragging { get; set; }

    private void Awake()
    {
        m_startPosition = transform.localPosition;
        m_started = true;
    }

    /// <summary>Moves the view back to where it started (the top of its content).</summary>
    public void ResetPosition()
    {
        if (m_started) transform.localPosition = m_startPosition;
    }

    /// <summary>Updates the scroll bars from the position: the stand-in draws none, so nothing is left to do.</summary>
    public void UpdatePosition() { }
}
