/*
 * Shows the end-of-run popup with the kill score and the selected costume's minion sprite. When
 * the new wave earns more head start kills than the old one, Init reveals an extra row and
 * LerpCoroutine counts it up. ScreenShot captures the screen, fades a full-screen preview in and
 * out, and saves the image as a PNG. Close passes m_callback to CloseWithEvent.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityExtensions;

public class HighScoreController : PopupController
{
	[SerializeField]
	private UILabel m_highestScore;

	[SerializeField]
	private UISprite m_minion;

	[SerializeField]
	private GameObject m_nextButton;

	[SerializeField]
	private GameObject m_screenshotButton;

	[SerializeField]
	private GameObject m_scoreObj;

	[SerializeField]
	private GameObject m_headstartObj;

	[SerializeField]
	private UISprite m_upIcon;

	[SerializeField]
	private UILabel m_headstartKills;

	[SerializeField]
	private UISprite m_preview;

	private MXAction m_callback;

	public void Init(int oldWave, int newWave, int kills, MXAction callback)
	{
		this.m_preview.color = new Color(1f, 1f, 1f, 0f);
		this.m_callback = callback;
		int oldHeadStartKills = GameStatus.GetHeadStartKills(oldWave);
		int newHeadStartKills = GameStatus.GetHeadStartKills(newWave);
		if (newHeadStartKills > oldHeadStartKills)
		{
			this.m_headstartObj.SetActive(true);
			this.m_scoreObj.SetPosition(0f, -13.2f, 0f);
			this.m_headstartKills.text = string.Format("({0})", Mathf.CeilToInt(oldHeadStartKills));
			// Puts the up icon just after the label text, offset by the label's width;
			// LerpCoroutine repeats this every frame as the number widens.
			this.m_upIcon.transform.localPosition = this.m_headstartKills.transform.localPosition + this.m_headstartKills.width * Vector3.right;
			this.StartTask(this.LerpCoroutine(oldHeadStartKills, newHeadStartKills));
		}
		else
		{
			this.m_headstartObj.SetActive(false);
			this.m_scoreObj.SetPosition(0f, -47f, 0f);
		}
		this.m_highestScore.text = kills.Format();
		// The costume id is padded to three digits, e.g. id 7 gives lb_minion007.
		this.m_minion.SetSprite(string.Format("lb_minion{0:000}", Service.Get<ProfileService>().Self.selectedCostumeId), false, 0);
	}

	public override void Close()
	{
		this.CloseWithEvent(this.m_callback, string.Empty);
	}

	public void ScreenShot()
	{
		Service.Get<SoundService>().Play(Sound.ClickButton, 0.7f, SoundOpt.None, string.Empty, true, 1f, 128);
		this.m_nextButton.SetActive(false);
		this.m_screenshotButton.SetActive(false);
		Service.Get<PopupService>().ShowLoading(string.Empty);
		// The buttons are hidden before the capture is requested and shown again once the texture
		// arrives.
		Service.Get<ImageService>().GetScreenshot(delegate(Texture2D texture)
		{
			this.m_nextButton.SetActive(true);
			this.m_screenshotButton.SetActive(true);
			this.m_preview.width = (int)AspectRatio.ScreenWidth;
			this.m_preview.height = (int)AspectRatio.ScreenHeight;
			this.StartTask(this.SaveScreenshotCoroutine(texture));
		});
	}

	private IEnumerator SaveScreenshotCoroutine(Texture2D texture)
	{
		TweenColor.Begin(this.m_preview.gameObject, 0.15f, new Color(1f, 1f, 1f, 1f));
		yield return new WaitForSeconds(0.15f);
		TweenColor.Begin(this.m_preview.gameObject, 0.15f, new Color(1f, 1f, 1f, 0f));
		yield return new WaitForSeconds(0.15f);
		UtilServiceBinding.SaveImageToGallary(Convert.ToBase64String(texture.EncodeToPNG()));
	}

	/// <summary>
	/// After 1 second, for about 2 seconds of frame time, each frame moves oldKills 9% of the
	/// remaining gap toward newKills, so the number of steps depends on frame rate. Example: 10 to
	/// 20 gives 10.9 on the first frame, shown as 11, and CeilToInt shows 20 once the value passes
	/// 19.
	/// </summary>
	private IEnumerator LerpCoroutine(float oldKills, float newKills)
	{
		yield return new WaitForSeconds(1f);
		float time = 2f;
		while (time > 0f)
		{
			time -= Time.deltaTime;
			oldKills = Mathf.Lerp(oldKills, newKills, 0.09f);
			this.m_headstartKills.text = string.Format("({0})", Mathf.CeilToInt(oldKills));
			this.m_upIcon.transform.localPosition = this.m_headstartKills.transform.localPosition + this.m_headstartKills.width * Vector3.right;
			yield return null;
		}
	}
}
