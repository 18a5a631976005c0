/*
 * Runs a reward wheel popup. OpenWithReward stores the won reward, picks the wheel segment to land
 * on and fills three costume slots. Spin turns the wheel to that segment, then OpenRewardCoroutine
 * grants the reward and chains to the matching reward popup. Spin reads m_targetPosition, so
 * OpenWithReward must run first. After any outcome, the vault progress is reset to 0 and the
 * profile saved locally.
 */
using System.Collections;

using UnityEngine;

using UnityExtensions;

public class VaultController : PopupController {
	[SerializeField]
	private GameObject m_wheel;

	[SerializeField]
	private UISprite[] m_minions;

	/// <summary>
	/// Degree range for each of the six wheel segments, indexed by target position. Each range is
	/// 54 degrees wide with 6-degree gaps between them; segment 1, for example, spans 33 to 87.
	/// </summary>
	private BetterList<Tuple<int, int>> m_positions;

	private int m_costumeId;
	private int m_coin;
	private int m_headStart;
    private int m_extraLife;
	private int m_targetPosition;

	private MXAction m_closeAction;
    
	private void Awake() {
		m_positions = new BetterList<Tuple<int, int>>();
		m_positions.Add(Tuple<int, int>.Of(-27, 27));
		m_positions.Add(Tuple<int, int>.Of(33, 87));
		m_positions.Add(Tuple<int, int>.Of(93, 147));
		m_positions.Add(Tuple<int, int>.Of(153, 207));
		m_positions.Add(Tuple<int, int>.Of(213, 267));
		m_positions.Add(Tuple<int, int>.Of(273, 327));
	}

	public void OpenWithReward(int costumeId, int coin, int headStart, int extraLife, MXAction closeAction) {
		m_costumeId = costumeId;
		m_coin = coin;
		m_headStart = headStart;
        m_extraLife = extraLife;
		m_closeAction = closeAction;

		BetterList<int> costumeIds = new BetterList<int>();
		// Picks three distinct decoy ids from 15 to 36, since Random.Range is exclusive at its
		// upper bound, and never the won costume. With 21 or more candidates left, the inner loop
		// always ends.
		while (costumeIds.size < 3) {
			int id = 0;
			do {
				id = 15 + Random.Range(0, 22);
			} while(costumeIds.Contains(id) || id == m_costumeId);
			costumeIds.Add(id);
		}

		// Rewards are checked in order: coin, then head start, then extra life. With coin 50 and
		// head start 1, the coin wins and segment 5 is the target.
		if (coin != 0) {
			m_targetPosition = 5;
		}
		else if (headStart != 0) {
			m_targetPosition = 0;
		}
        else if (extraLife != 0) {
            m_targetPosition = 2;
        }
		else {
			// When no other reward is set, the won costume goes into one slot chosen by thirds of
			// a random value. Slot 0, 1 or 2 matches segment 1, 3 or 4.
			float rand = Random.value;
			if (rand <= 0.33f) {
				m_targetPosition = 1;
				costumeIds[0] = costumeId;
			}
			else if (rand > 0.33f && rand <= 0.66f) {
				m_targetPosition = 3;
				costumeIds[1] = costumeId;
			}
			else {
				m_targetPosition = 4;
				costumeIds[2] = costumeId;
			}
		}
		
		for (int i = 0; i < 3; i++) {
			// Sprite names pad the id to three digits after "lb_minion".
			m_minions[i].spriteName = string.Format("lb_minion{0:000}", costumeIds[i]);
		}
	}

	public void Spin() {
		// Turns off the object whose trigger fired this call, so the wheel can't be started again.
		UIEventTrigger.current.gameObject.SetActive(false);
		Service.Get<SoundService>().Play(Sound.ClickButton, 0.7f);

		// The wheel makes ten full backward turns, plus a random angle inside the target segment.
		// For target 3 (153 to 207), Random.Range(0, 55) gives 0 to 54, so the amount lands
		// between -3447 and -3393. Dividing by 360 converts it to the whole turns that iTween
		// RotateBy expects.
		int amount = -360 * 10;
		amount += m_positions[m_targetPosition]._1 + Random.Range(0, m_positions[m_targetPosition]._2 - m_positions[m_targetPosition]._1 + 1);

		float time = Random.Range(4.0f, 6.0f);
		iTween.RotateBy(m_wheel, iTween.Hash(
			"easetype", "easeOutCubic",
			"time", time,
			"amount", new Vector3(0, 0, amount / 360f)
		));

		this.StartTask(OpenRewardCoroutine(time));
	}

	private IEnumerator OpenRewardCoroutine(float time) {
		// Waits for the spin time plus a half-second pause before granting the reward.
		yield return new WaitForSeconds(time + 0.5f);

		if (m_coin != 0) {
			// Coins are added before the popup closes. The close action then shows the gift popup
			// with the same amount.
			Service.Get<ProfileService>().Self.coins += m_coin;
			
			CloseWithEvent(new MXAction(delegate(object[] p) { 
				Service.Get<PopupService>().Topbar.Show(false, GameStatus.AdsLoaded);
				Service.Get<PopupService>().ShowGiftPopup().InitOpenImmediately(m_coin, m_closeAction);
			}));
		}
		else if (m_headStart != 0) {
			// Head start and extra life set their counts to 1 rather than adding to them.
			Service.Get<ProfileService>().Self.headStartCount = 1;
            
			CloseWithEvent(new MXAction(delegate(object[] p) {
				Service.Get<SoundService>().Play("SoundBible", 0.7f);
				Service.Get<PopupService>().ShowReward().Open(RewardType.HeadStart, m_closeAction);
			}));
		}
        else if (m_extraLife != 0) {
            Service.Get<ProfileService>().Self.lifeCount = 1;

            CloseWithEvent(new MXAction(delegate(object[] p) {
                Service.Get<SoundService>().Play("SoundBible", 0.7f);
                Service.Get<PopupService>().ShowReward().Open(RewardType.ExtraLife, m_closeAction);
            }));
        }
		else if (m_costumeId != 0) {
			Service.Get<ProfileService>().Self.unlockedCostumes.Add(m_costumeId);
			CloseWithEvent(new MXAction(delegate(object[] p) {
				Service.Get<ProfileService>().Self.selectedCostumeId = m_costumeId;
				Service.Get<PopupService>().ShowSpecialCostume().Open(m_closeAction);
			}));
		}
        
		// Runs after whichever branch was taken, even when none matched.
		Service.Get<ProfileService>().Self.vaultProgress = 0;
        Service.Get<ProfileService>().SaveProfileLocally();
	}
}
