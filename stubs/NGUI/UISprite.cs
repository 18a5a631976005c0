// Stand-in for NGUI's UISprite: a widget showing a named sprite of an atlas, filled to fillAmount.
// There is no atlas here: a sprite's pixel size is the size the widget had when it was first made pixel-perfect.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] private string m_spriteName = string.Empty;
    [SerializeField] private float m_fillAmount = 1f;
    [SerializeField] private int m_spriteWidth;
    [SerializeField] private int m_spriteHeight;

    public string spriteName
    {
        get { return m_spriteName; }
        set { m_spriteName = value; }
    }

    public float fillAmount
    {
        get { return m_fillAmount; }
        set { m_fillAmount = System.Math.Max(0f, System.Math.Min(1f, value)); }
    }

    /// <summary>Sets the widget to the sprite's own pixel size.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (m_spriteWidth == 0)
        {
            m_spriteWidth = m_width;
            m_spriteHeight = m_height;
        }
        m_width = m_spriteWidth;
        m_height = m_spriteHeight;
    }
}
