/*
 * Each enabled frame sets one fixed colour and alpha, either on every UIWidget in this object and
 * its children or, when m_changeChildren is off, on this object's own UIWidget only.
 */
using UnityEngine;

public class FadeWidget : MonoBehaviour 
{
	public float m_alpha = 1f;
	public float m_r = 1f;
	public float m_g = 1f;
	public float m_b = 1f;
	public bool m_changeChildren = true;

	private UIWidget[] m_widgets;
	private UIWidget m_widget;

	void Awake()
	{
		m_widget = gameObject.GetComponent<UIWidget>();
		m_widgets = gameObject.GetComponentsInChildren<UIWidget>();
	}

	void Update()
	{
		if(!enabled)
		{
			return;
		}

		if(m_changeChildren && m_widgets != null)
		{
			foreach(UIWidget widget in m_widgets)
			{
				widget.color = new Color(m_r, m_g, m_b, m_alpha);
			}
		}
		else
		{
			if(m_widget != null)
			{
				m_widget.color = new Color(m_r, m_g, m_b, m_alpha);
			}
		}

	}
}
