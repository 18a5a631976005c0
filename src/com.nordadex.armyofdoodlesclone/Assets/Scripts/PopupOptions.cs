using UnityEngine;

public class PopupOptions : MonoBehaviour
{
	private void Awake()
	{
		foreach (GameObject gameObject in this.m_options)
		{
			gameObject.transform.localScale = Vector3.zero;
			gameObject.transform.localPosition = Vector3.zero;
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
			int num = 1;
			foreach (GameObject gameObject in this.m_options)
			{
				TweenPosition.Begin(gameObject, 0.2f, new Vector3((float)num * this.m_space * this.m_direction.x, (float)num * this.m_space * this.m_direction.y, 0f));
				TweenScale.Begin(gameObject, 0.2f, Vector3.one);
				num++;
			}
		}
		else
		{
			int num2 = 1;
			foreach (GameObject gameObject2 in this.m_options)
			{
				TweenPosition.Begin(gameObject2, 0.2f, Vector3.zero);
				TweenScale.Begin(gameObject2, 0.2f, Vector3.zero);
				num2++;
			}
		}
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
