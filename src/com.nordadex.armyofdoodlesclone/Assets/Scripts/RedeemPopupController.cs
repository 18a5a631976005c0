/*
 * Popup with a code input that Awake clears and focuses; Redeem plays a click and shows an error
 * popup with the Redeem_Fail text, and GoFacebookPage opens a page URL.
 */
using UnityEngine;
using UnityExtensions;

public class RedeemPopupController : PopupController
{
	private void Awake()
	{
		this.m_input.value = string.Empty;
		this.m_input.isSelected = true;
	}

	public void Redeem()
	{
		Service.Get<SoundService>().Play(Sound.ClickButton, 0.7f, SoundOpt.None, string.Empty, true, 1f, 128);
		Service.Get<PopupService>().ShowError(true).OpenWith(ErrorPopupType.One, ErrorIconType.General, Text.Get("Redeem_Fail").FixForArabic(), string.Empty, "CANCEL", "OK", null, null, false, false);
	}

	public void GoFacebookPage()
	{
		Application.OpenURL(AppConstants.FacebookPageUrl);
	}

	[SerializeField]
	private UIInput m_input;
}
