/*
 * Status popup that Set fills from one user profile: the name, then totalScore, highestScore,
 * highestWave, totalEarnings and totalGame as formatted numbers, plus the profile picture fetched
 * by URL.
 */
using UnityEngine;
using UnityExtensions;

public class StatusController : PopupController
{
	public void Set(UserProfile userProfile)
	{
		this.m_name.text = userProfile.GetName();
		this.m_lifeTimeKills.text = userProfile.totalScore.Format();
		this.m_highestKills.text = userProfile.highestScore.Format();
		this.m_highestWave.text = userProfile.highestWave.Format();
		this.m_totalGold.text = userProfile.totalEarnings.Format();
		this.m_totalRuns.text = userProfile.totalGame.Format();
		Service.Get<ImageService>().GetImageFromUrl(Utilities.GetImageUrl(userProfile.facebookId), this.m_profilePic, null);
	}

	[SerializeField]
	private UILabel m_name;

	[SerializeField]
	private UILabel m_lifeTimeKills;

	[SerializeField]
	private UILabel m_highestKills;

	[SerializeField]
	private UILabel m_highestWave;

	[SerializeField]
	private UILabel m_totalGold;

	[SerializeField]
	private UILabel m_totalRuns;

	[SerializeField]
	private UITexture m_profilePic;
}
