// Stand-in for NGUI's UILabel: a text widget; with Overflow.ResizeFreely its size follows the text
// (each character half the font size wide, each line one font size high).
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ResizeFreely }

    [SerializeField] private string m_text = string.Empty;
    [SerializeField] private Overflow m_overflow = Overflow.ShrinkContent;
    [SerializeField] private int m_fontSize = 30;

    public string text
    {
        get { return m_text; }
        set { m_text = value ?? string.Empty; }
    }

    public Overflow overflowMethod
    {
        get { return m_overflow; }
        set { m_overflow = value; }
    }

    public override int width
    {
        get
        {
            if (m_overflow != Overflow.ResizeFreely) return m_width;
            int longest = 0;
            foreach (string line in m_text.Split('\n')) longest = Mathf.Max(longest, line.Length);
            return longest * m_fontSize / 2;
        }
        set { m_width = value; }
    }

    public override int height
    {
        get { return m_overflow == Overflow.ResizeFreely ? m_text.Split('\n').Length * m_fontSize : m_height; }
        set { m_height = value; }
    }
}
