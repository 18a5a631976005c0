/*
 * Runs the free gift popup. OnGetFreeGift draws a random coin reward, credits and saves it, and
 * then opens the box. InitOpenImmediately instead shows a coin amount it is given and opens at
 * once. Both paths run OpenGiftBoxCoroutine, and Close hands m_waitSeconds to the callback stored
 * by either Init method.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityExtensions;

public class GiftController : PopupController
{
	[SerializeField]
	private GameObject m_fx;

	[SerializeField]
	private Animation m_animation;

	[SerializeField]
	private UILabel m_rewardAmount;

	[SerializeField]
	private GameObject m_close;

	[SerializeField]
	private GameObject m_open;

	private MXAction m_callback;

	/// <summary>
	/// Set only by OnGetFreeGift, so after InitOpenImmediately it keeps whatever value it already
	/// held.
	/// </summary>
	private int m_waitSeconds;

	public void Init(MXAction callback)
	{
		this.m_callback = callback;
		this.m_fx.SetParticleEnable(false, true, 1f);
		this.m_animation.Reset();
		this.m_animation.Stop();
		// The close button stays hidden until OpenGiftBoxCoroutine reaches the end of the
		// animation.
		this.m_close.SetActive(false);
	}

	public void InitOpenImmediately(int coin, MXAction callback)
	{
		this.m_callback = callback;
		this.m_fx.SetParticleEnable(false, true, 1f);
		this.m_animation.Reset();
		this.m_animation.Stop();
		this.m_close.SetActive(false);
		this.m_open.SetActive(false);
		this.m_rewardAmount.text = string.Format("{0} {1}", coin, Text.Get("Result_Gold").FixForArabic());
		this.StartTask(this.OpenGiftBoxCoroutine());
	}

	public void OnGetFreeGift()
	{
		Service.Get<SoundService>().Play(Sound.ClickButton, 0.7f, SoundOpt.None, string.Empty, true, 1f, 128);
		// Hides the button that fired this click, so the gift cannot be claimed a second time
		// while the box opens.
		UIEventTrigger.current.gameObject.SetActive(false);
		UnityEngine.Object.FindObjectOfType<AdsController>().GA.LogEvent(new EventHitBuilder().SetEventCategory("GamePlay").SetEventAction("FreeGift"));
		int coin;
		int waitSeconds;
		// The reward depends on how many free gifts have already been taken; that count is raised
		// afterwards, so the next claim uses the next count.
		GameStatus.GetRandomFreeGift(Service.Get<ProfileService>().Self.freeGiftCount, out coin, out waitSeconds);
		this.m_rewardAmount.text = string.Format("{0} {1}", coin.Format(), Text.Get("Result_Gold").FixForArabic());
		Service.Get<ProfileService>().Self.coins += coin;
		this.m_waitSeconds = waitSeconds;
		Service.Get<ProfileService>().Self.freeGiftCount++;
		// Example: with a timestamp of 1000 and waitSeconds 300, the next free gift time becomes
		// 1300.
		Service.Get<ProfileService>().Self.nextFreeGiftTime = (int)Utilities.CurrentTimeStamp + waitSeconds;
		Service.Get<ProfileService>().SaveProfileLocally();
		this.StartTask(this.OpenGiftBoxCoroutine());
	}

	public override void Close()
	{
		this.CloseWithEvent(delegate(object[] p1)
		{
			this.m_callback.InvokeEvent(new object[]
			{
				this.m_waitSeconds
			});
		}, string.Empty);
	}

	private IEnumerator OpenGiftBoxCoroutine()
	{
		this.m_fx.SetParticleEnable(true, true, 1f);
		this.m_animation.Play();
		yield return new WaitForSeconds(5f);
		// Runs 5 seconds into the animation, by which point OnGetFreeGift has already added the
		// coins.
		Service.Get<PopupService>().Topbar.SetValueSmoothly();
		yield return this.m_animation.PlayAnimationToEnd(string.Empty, false, null);
		this.m_close.SetActive(true);
	}
}
