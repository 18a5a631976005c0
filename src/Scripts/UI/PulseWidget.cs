/*
 * Scales every UIWidget under this object back and forth in a cosine wave between normal size and
 * m_targetScale, starting on Awake if m_playOnAwake is set. Begin, Stop and Reset control the
 * shared timer, and Reset restores unit scale.
 */
using UnityEngine;

public class PulseWidget : MonoBehaviour
{
	public float m_pulsePeriod = 0.5f;
    public bool m_playOnAwake = true;

    public Vector3 m_targetScale = new Vector3(1.1f, 1.1f, 1.1f);
    
	private UIWidget[] m_widgets;
	private Vector3 m_scale;
	private float m_time;
	private bool m_start;
	
	void Awake()
	{
		m_widgets = gameObject.GetComponentsInChildren<UIWidget>();

		m_scale = Vector3.zero;
		m_time = 0f;
		m_start = m_playOnAwake;
	}
	
	void Update()
	{
        if (m_start)
        {
            // Each axis is 1 at time 0 and reaches its target at one period; with target 1.1 and
            // period 0.5, scale is 1.05 at 0.25 seconds.
            float scaleX = (Mathf.Cos(Mathf.PI / m_pulsePeriod * m_time) + 1f) * (1f - m_targetScale.x) / 2f + m_targetScale.x;
            float scaleY = (Mathf.Cos(Mathf.PI / m_pulsePeriod * m_time) + 1f) * (1f - m_targetScale.y) / 2f + m_targetScale.y;
            float scaleZ = (Mathf.Cos(Mathf.PI / m_pulsePeriod * m_time) + 1f) * (1f - m_targetScale.z) / 2f + m_targetScale.z;

            m_scale = new Vector3(scaleX, scaleY, scaleZ);

            foreach (UIWidget widget in m_widgets)
            {
                widget.transform.localScale = m_scale;
            }

            m_time += Time.deltaTime;
        }
    }
	
	public void Begin()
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
			widget.transform.localScale = Vector3.one;
		}
		
		m_scale = Vector3.one;
    }
}
