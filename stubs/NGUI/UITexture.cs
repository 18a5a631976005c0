// Stand-in for NGUI's UITexture: a widget showing one texture.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] private Texture m_texture;

    public Texture mainTexture
    {
        get { return m_texture; }
        set { m_texture = value; }
    }

    /// <summary>Also sets the widget to the texture's own size.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (m_texture == null || m_texture.width == 0) return;
        m_width = m_texture.width;
        m_height = m_texture.height;
    }
}
