// Stand-in for NGUI's UIWidget: a UI element's colour, size and draw depth (nothing is drawn; the state is kept).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] protected Color m_color = Color.white;
    [SerializeField] protected int m_width = 100;
    [SerializeField] protected int m_height = 100;
    [SerializeField] protected int m_depth;

    public Color color
    {
        get { return m_color; }
        set { m_color = value; }
    }

    public float alpha
    {
        get { return m_color.a; }
        set { m_color = new Color(m_color.r, m_color.g, m_color.b, value); }
    }

    public virtual int width
    {
        get { return m_width; }
        // Any width is kept here, whereas NGUI raises a width below minWidth to minWidth.
        set { m_width = value; }
    }

    public virtual int height
    {
        get { return m_height; }
        set { m_height = value; }
    }

    public int depth
    {
        get { return m_depth; }
        set { m_depth = value; }
    }

    /// <summary>Puts the widget on whole pixels; subclasses also give it its content's own size.</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), p.z);
    }
}
