/*
 * Fans option buttons out in a line from their shared origin and folds them back, showing an
 * overlay only while open. Awake starts them collapsed, and each Toggle flips m_on.
 */
using UnityEngine;

public class PopupOptions : MonoBehaviour
{
	private void Awake()
	{
		foreach (GameObject option in this.m_options)
		{
			option.transform.localScale = Vector3.zero;
			option.transform.localPosition = Vector3.zero;
		}
		this.m_on = false;
		this.m_overlay.SetActive(false);
	}

	public void Toggle()
	{
		this.m_on = !this.m_on;
		this.m_overlay.SetActive(this.m_on);
		if (this.m_on)
		{
			int step = 1;
			foreach (GameObject option in this.m_options)
			{
				// Offsets start at step 1: m_space 100 with m_direction (0,1) puts the options at
				// (0,100), (0,200) and so on.
				TweenPosition.Begin(option, 0.2f, new Vector3(step * this.m_space * this.m_direction.x, step * this.m_space * this.m_direction.y, 0f));
				TweenScale.Begin(option, 0.2f, Vector3.one);
				step++;
			}
		}
		else
		{
			foreach (GameObject option in this.m_options)
			{
				TweenPosition.Begin(option, 0.2f, Vector3.zero);
				TweenScale.Begin(option, 0.2f, Vector3.zero);
			}
		}
		// Runs on every toggle; m_options must not be empty.
		this.m_options[this.m_options.Length - 1].SetActive(Service.Get<ProfileService>().Self.hasRunned);
	}

	[SerializeField]
	private GameObject[] m_options;

	[SerializeField]
	private float m_space;

	[SerializeField]
	private Vector2 m_direction;

	[SerializeField]
	private GameObject m_overlay;

	private bool m_on;
}
