/*
 * Fades the alpha of every UIWidget under this object up and down in a cosine wave between 1 and
 * m_targetAlpha, starting on Awake if m_playOnAwake is set; StartBlinking, Stop and Reset drive
 * the shared timer.
 */
using UnityEngine;

public class BlinkWidget : MonoBehaviour 
{
	public float m_blinkPeriod = 0.5f;
	public bool m_playOnAwake = true;

	public float m_targetAlpha = 0f;

	private UIWidget[] m_widgets;

	private float m_alpha = 0f;
	private float m_time = 0f;
	private bool m_start = false;

	void Awake()
	{
		m_widgets = gameObject.GetComponentsInChildren<UIWidget>();

		m_alpha = 1f;
		m_time = 0f;
        m_start = m_playOnAwake;		
    }

	void Update()
	{
		if(m_start)
		{
			// At time 0 alpha is 1, and at m_blinkPeriod it reaches m_targetAlpha; with target 0.2
			// it is 0.6 at half a period.
			m_alpha = (Mathf.Cos(Mathf.PI / m_blinkPeriod * m_time) + 1f) * (1f - m_targetAlpha) / 2f + m_targetAlpha;

			foreach(UIWidget widget in m_widgets)
			{
				widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, m_alpha);
			}

			m_time += Time.deltaTime;
		}
	}

    public void StartBlinking()
    {
        m_start = true;
    }

	public void Stop()
	{
		m_start = false;
	}

	public void Reset()
	{
		m_start = false;
		m_time = 0f;

		foreach(UIWidget widget in m_widgets)
		{
			widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, 1f);
		}

		m_alpha = 1f;
	}
}
