/*
 * Popup that shows the player's selected costume. Awake loads its minion prefab into the popup,
 * names it, plays a sound and reports matching achievements. ScreenShot captures the screen,
 * flashes the preview and saves the image to the gallery, while Share captures and opens the share
 * popup. Open stores the action that Close passes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityExtensions;

public class SpecialCostumeController : PopupController
{
	private void Awake()
	{
		// Starts invisible so the screenshot flash can fade it in and out.
		this.m_preview.alpha = 0f;
		int selectedCostumeId = Service.Get<ProfileService>().Self.selectedCostumeId;
		// Ids are zero-padded to three digits, so id 7 loads Minion007 and takes its name from
		// Minion_007.
		GameObject costume = Service.Get<AssetService>().LoadPrefab("Popups", string.Format("Minion{0:000}", selectedCostumeId));
		costume.transform.parent = this.m_minionParent.transform;
		costume.transform.localPosition = Vector3.zero;
		costume.transform.localScale = Vector3.one;
		costume.SetActive(true);
		costume.GetComponent<Minion>().Idle(RPS.Paper);
		// Moves every part, inactive ones included, onto the popup's layer, which decides which
		// cameras draw it.
		foreach (Transform child in costume.GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = base.gameObject.layer;
		}
		this.m_name.text = Text.Get(string.Format("Minion_{0:000}", selectedCostumeId)).FixForArabic();
		Service.Get<SoundService>().Play("SoundBible", 0.7f, SoundOpt.None, string.Empty, true, 1f, 128);
		BetterList<UserProfile> friends = UnityEngine.Object.FindObjectOfType<GameController>().Friends;
		BetterList<string> notifiedFriendIds = new BetterList<string>();
		foreach (UserProfile userProfile in friends)
		{
			if (userProfile.overtakenNoti)
			{
				notifiedFriendIds.Add(userProfile.userId.ToString());
			}
		}
		// Only a costume listed in SpecialMinionAchievements reports anything. Then each collect
		// achievement whose key is at most the unlocked costume count is reported: 5 costumes with
		// keys 3, 5 and 10 report the first two.
		if (GameStatus.SpecialMinionAchievements.ContainsKey(selectedCostumeId))
		{
			GameCenterManager.ReportAchievement(GameStatus.SpecialMinionAchievements[selectedCostumeId], 100.0);
			int size = Service.Get<ProfileService>().Self.unlockedCostumes.size;
			foreach (KeyValuePair<int, string> keyValuePair in GameStatus.CollectAchievements)
			{
				if (size >= keyValuePair.Key)
				{
					GameCenterManager.ReportAchievement(keyValuePair.Value, 100.0);
				}
			}
		}
		if (Everyplay.IsRecording())
		{
			Everyplay.SetMetadata("costume", Text.Get(string.Format("Minion_{0:000}", selectedCostumeId)).FixForArabic());
		}
	}

	public void Open(MXAction callback)
	{
		this.m_action = callback;
	}

	public override void Close()
	{
		base.CloseWithEvent(this.m_action, string.Empty);
	}

	public void ScreenShot()
	{
		Service.Get<SoundService>().Play(Sound.ClickButton, 0.7f, SoundOpt.None, string.Empty, true, 1f, 128);
		// The buttons are hidden before capture and shown again in the callback.
		this.m_button.SetActive(false);
		this.m_closeButton.SetActive(false);
		Service.Get<PopupService>().ShowLoading(string.Empty);
		Service.Get<ImageService>().GetScreenshot(delegate(Texture2D texture)
		{
			this.m_button.SetActive(true);
			this.m_closeButton.SetActive(true);
			// Sized to the full screen for the flash.
			this.m_preview.width = (int)AspectRatio.ScreenWidth;
			this.m_preview.height = (int)AspectRatio.ScreenHeight;
			this.StartTask(this.SaveScreenshotCoroutine(texture));
		});
	}

	public void Share()
	{
		Service.Get<SoundService>().Play(Sound.ClickButton, 0.7f, SoundOpt.None, string.Empty, true, 1f, 128);
		Service.Get<ImageService>().GetScreenshot(delegate(Texture2D texture)
		{
			Service.Get<PopupService>().ShowSharePopup().Init(this.m_name.text, string.Empty, texture, null);
		});
	}

	private IEnumerator SaveScreenshotCoroutine(Texture2D texture)
	{
		// Flashes opaque white over 0.15 seconds and fades back, then saves the PNG,
		// Base64-encoded, to the gallery.
		TweenColor.Begin(this.m_preview.gameObject, 0.15f, new Color(1f, 1f, 1f, 1f));
		yield return new WaitForSeconds(0.15f);
		TweenColor.Begin(this.m_preview.gameObject, 0.15f, new Color(1f, 1f, 1f, 0f));
		yield return new WaitForSeconds(0.15f);
		UtilServiceBinding.SaveImageToGallary(Convert.ToBase64String(texture.EncodeToPNG()));
		yield break;
	}

	[SerializeField]
	private Transform m_minionParent;

	[SerializeField]
	private UILabel m_name;

	[SerializeField]
	private GameObject m_button;

	[SerializeField]
	private GameObject m_closeButton;

	[SerializeField]
	private UISprite m_preview;

	private MXAction m_action;
}
