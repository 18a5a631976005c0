/*
 * Rewards rating the app: Rate records the time, sets GameStatus.RatingApp and opens the app URL,
 * and the popup checks that flag when the app resumes.
 */
using UnityEngine;

public class RatePopupController : PopupController
{
	private void OnApplicationPause(bool paused)
	{
		if (!paused && GameStatus.RatingApp)
		{
			GameStatus.RatingApp = false;
			// Grants 500 coins only if more than 10 seconds passed; the popup closes either way.
			if (Time.realtimeSinceStartup - this.m_ratingTime > 10f)
			{
				Service.Get<ProfileService>().Self.coins += 500;
				Service.Get<PopupService>().Topbar.SetValue();
				PlayerStatus.SetRated();
				Service.Get<ProfileService>().SaveProfileLocally();
			}
			base.Close();
		}
	}

	public void Rate()
	{
		Service.Get<SoundService>().Play(Sound.ClickButton, 0.7f, SoundOpt.None, string.Empty, true, 1f, 128);
		this.m_ratingTime = Time.realtimeSinceStartup;
		GameStatus.RatingApp = true;
		Application.OpenURL(AppConstants.AppUrl);
	}

	private float m_ratingTime;
}
