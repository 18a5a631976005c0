/*
 * Animates a progress bar between two values on a 0 to 300 scale, then hides itself and invokes
 * the callback. If both values are equal, it hides and calls back at once with no animation.
 */
using System.Collections;

using UnityEngine;

using UnityExtensions;

public class VaultProgressController : MonoBehaviour {
	[SerializeField]
	private UISprite m_fill;

	[SerializeField]
	private Transform m_indicator;

	[SerializeField]
	private UILabel m_progress;
    
	public void SetVisible(bool visible) {
		gameObject.SetActive(visible);
	}

	public void SetVaultProgress(int previousProgress, int newProgress, MXAction callback) {
		if (previousProgress == newProgress) {
			SetVisible(false);
			callback.InvokeEvent();
		} else {
			SetVisible(true);
			this.StartTask(AnimateProgress(previousProgress, newProgress, callback));
		}
	}

	private IEnumerator AnimateProgress(int previousProgress, int newProgress, MXAction callback) {
		// Values are clamped at 1. For example, 150 gives 0.5, which puts the indicator at -460 +
		// 920 * 0.5 = 0. Anything at or above 300 pins it to the right end, 460.
		float startProgress = Mathf.Min(previousProgress / 300.0f, 1.0f);
		float endProgress = Mathf.Min(newProgress / 300.0f, 1.0f);

		m_fill.fillAmount = startProgress;
		m_indicator.localPosition = (-460 + 920 * startProgress) * Vector3.right;
		m_progress.text = previousProgress.ToString();

		yield return new WaitForSeconds(1.0f);
		
		float time = 2.0f;
		while(time > 0) {
			time -= Time.deltaTime;
			// Each frame closes 8% of the remaining gap for about two seconds, so the bar
			// approaches endProgress but may not reach it. The label shows the rounded equivalent
			// on the 0 to 300 scale.
			startProgress = Mathf.Lerp(startProgress, endProgress, 0.08f);

			m_fill.fillAmount = startProgress;
			m_indicator.localPosition = (-460 + 920 * startProgress) * Vector3.right;
			m_progress.text = ((int)(startProgress * 300 + 0.5f)).ToString();
			yield return null;
		}

		SetVisible(false);

		callback.InvokeEvent();
	}
}
