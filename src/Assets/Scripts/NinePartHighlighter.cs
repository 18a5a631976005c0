/*
 * Darkens the screen around a rectangular hole. Eight panels surround an m_centerWidth by
 * m_centerHeight center placed at a given position, and each panel is sized to reach the screen
 * edge. Awake applies the serialized position and offset, and SetHighlight can move the hole
 * later.
 */
using UnityEngine;
using UnityExtensions;

public class NinePartHighlighter : MonoBehaviour
{
    [SerializeField] private UITexture m_left;
    [SerializeField] private UITexture m_right;
    [SerializeField] private UITexture m_top;
    [SerializeField] private UITexture m_bottom;
    [SerializeField] private UITexture m_topLeft;
    [SerializeField] private UITexture m_topRight;
    [SerializeField] private UITexture m_bottomLeft;
    [SerializeField] private UITexture m_bottomRight;
    [SerializeField] private int m_centerWidth;
    [SerializeField] private int m_centerHeight;
    [SerializeField] private Vector3 m_targetPosition;
    [SerializeField] private Vector4 m_offset;

    private void Awake()
    {
        SetHighlight(m_targetPosition, m_offset);
    }

    public void SetHighlight(Vector3 position, Vector4 offset)
    {
        transform.localPosition = position;

        // Each side spans from the hole edge to the screen edge, less its offset (x left, y right,
        // z top, w bottom). Example: screen width 1920, x = 100, center width 400 and offset 0
        // give left 860 and right 660, which with 400 sum to 1920.
        float left = AspectRatio.ScreenWidth / 2f + position.x - m_centerWidth / 2 - offset.x;
        float right = AspectRatio.ScreenWidth / 2f - position.x - m_centerWidth / 2 - offset.y;
        float top = AspectRatio.ScreenHeight / 2f - position.y - m_centerHeight / 2 - offset.z;
        float bottom = AspectRatio.ScreenHeight / 2f + position.y - m_centerHeight / 2 - offset.w;

        m_left.width = (int)left;
        m_left.height = m_centerHeight;

        m_right.width = (int)right;
        m_right.height = m_centerHeight;

        m_top.width = m_centerWidth;
        m_top.height = (int)top;

        m_bottom.width = m_centerWidth;
        m_bottom.height = (int)bottom;

        // Each corner takes its column's width and its row's height.
        m_topLeft.width = (int)left;
        m_topLeft.height = (int)top;

        m_topRight.width = (int)right;
        m_topRight.height = (int)top;

        m_bottomLeft.width = (int)left;
        m_bottomLeft.height = (int)bottom;

        m_bottomRight.width = (int)right;
        m_bottomRight.height = (int)bottom;
    }
}
