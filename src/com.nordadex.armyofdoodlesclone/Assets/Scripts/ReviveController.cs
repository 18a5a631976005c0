/*
 * Shows a timed revive offer. Show stores both actions and starts a six-second countdown, and
 * Revive runs the revive action and hides the panel. The countdown runs the timeout action only if
 * the panel is still showing at zero.
 */
using System.Collections;
using UnityEngine;
using UnityExtensions;

public class ReviveController : MonoBehaviour
{
	public void Show(int delta, MXSimpleAction reviveAction, MXSimpleAction timeoutAction)
	{
		base.gameObject.SetActive(true);
		this.m_reviveAction = reviveAction;
		this.m_timeoutAction = timeoutAction;
		this.m_timerHint.SetActive(true);
		// With delta 3 this gives the body text formatted with 3, a comma, then the header.
		this.m_desc.text = string.Format("{0}, {1}", string.Format(Text.Get("Popup_Revive_Body"), delta), Text.Get("Popup_Revive_Header"));
		this.StartTask(this.CountDownCoroutine());
	}

	public void Revive()
	{
		this.m_reviveAction.InvokeEvent();
		this.Hide();
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
		this.m_timerHint.SetActive(false);
	}

	public bool IsShowing()
	{
		return base.gameObject.activeSelf;
	}

	private IEnumerator CountDownCoroutine()
	{
		float time = 6f;
		while (time > 0f)
		{
			time -= Time.deltaTime;
			// The fill drains from 1 to about 0 over six seconds of frame time.
			this.m_timer.fillAmount = time / 6f;
			yield return null;
		}
		if (this.IsShowing())
		{
			this.Hide();
			this.m_timeoutAction.InvokeEvent();
		}
		yield break;
	}

	[SerializeField]
	private UISprite m_timer;

	[SerializeField]
	private GameObject m_timerHint;

	[SerializeField]
	private UILabel m_desc;

	private MXSimpleAction m_reviveAction;

	private MXSimpleAction m_timeoutAction;
}
