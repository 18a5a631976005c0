/*
 * Fills one row for a user profile: its picture, fetched by the image service from a URL built
 * from facebookId, its highest score, and one randomly chosen text line.
 */
using System;
using UnityEngine;
using UnityExtensions;

public class PassFriendItem : MonoBehaviour
{
	public void Set(UserProfile profile)
	{
		Service.Get<ImageService>().GetImageFromUrl(Utilities.GetImageUrl(profile.facebookId), this.m_profilePic, null);
		this.m_score.text = Text.Get("Fury_Misc_Kills").FormatUsing(new object[]
		{
			profile.highestScore
		});
		// Random.Range with ints excludes the upper bound, so keys Overtake1 to Overtake10 can be
		// picked.
		this.m_text.text = Text.Get(string.Format("Overtake{0}", UnityEngine.Random.Range(1, 11))).FixForArabic();
	}

	[SerializeField]
	private UITexture m_profilePic;

	[SerializeField]
	private UILabel m_score;

	[SerializeField]
	private UILabel m_text;
}
