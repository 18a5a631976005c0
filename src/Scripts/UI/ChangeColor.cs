/*
 * Each frame, in edit mode too, paints every child UIWidget with a colour given as 0–255 channels
 * and a 0–1 alpha.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ChangeColor : MonoBehaviour
{
	public float m_r = 255f;
	public float m_g = 255f;
	public float m_b = 255f;
	public float m_a = 1f;

    private UIWidget[] m_widgets;
	void Awake ()
    {
		m_widgets = gameObject.GetComponentsInChildren<UIWidget>();
	}

	void Update ()
	{
		foreach(UIWidget widget in m_widgets)
		{
			widget.color = new Color(m_r / 255f, m_g / 255f, m_b / 255f, m_a);
		}
    }
}
