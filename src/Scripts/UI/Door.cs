using System.Collections;
using UnityEngine;

// A full-screen cover on the popup layer: FadeOut hides the scene behind it, FadeIn shows the scene again.
public class Door : MonoBehaviour
{
	[SerializeField]
	private UISprite m_cover;

	[SerializeField]
	private float m_duration = 0.3f;

	void Awake()
	{
		m_cover.alpha = 0f;
		m_cover.gameObject.SetActive(false);
	}

	public IEnumerator FadeOutCoroutine()
	{
		m_cover.gameObject.SetActive(true);
		yield return Fade(0f, 1f);
	}

	public IEnumerator FadeInCoroutine()
	{
		yield return Fade(1f, 0f);
		m_cover.gameObject.SetActive(false);
	}

	private IEnumerator Fade(float from, float to)
	{
		for (float time = 0f; time < m_duration; time += Time.deltaTime) {
			m_cover.alpha = Mathf.Lerp(from, to, time / m_duration);
			yield return null;
		}
		m_cover.alpha = to;
	}
}
