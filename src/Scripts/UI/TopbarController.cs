/*
 * Drives the top bar: a coin counter with icon and particle effect, in-game score, best score and
 * wave readouts, a timed wave notice, and an offline sign. Show places the bar below the screen
 * top, lower when room is left for ads. Coin updates read the profile's coins and either set the
 * label at once or count toward the target over several frames, keeping the icon left of the
 * number.
 */
using UnityEngine;
using UnityExtensions;
using System.Collections;
using System.Collections.Generic;

public class TopbarController : MonoBehaviour
{
	[SerializeField] private GameObject m_profiler;
    [SerializeField] private GameObject m_persistent;

	[SerializeField] private UILabel m_coinValue;
	[SerializeField] private UnityEngine.Animation m_coinAnimation;
	[SerializeField] private UILabel m_coinDeltaValue;
	[SerializeField] private Transform m_coinIcon;
	[SerializeField] private GameObject m_coinFX;
    

	[SerializeField] private UILabel m_ingameScoreValue;
	[SerializeField] private UILabel m_ingameHighestScoreValue;
    [SerializeField] private UILabel m_ingameHighestScoreTitle;
    [SerializeField] private UISprite m_ingameWaveIcon;
	[SerializeField] private UILabel m_ingameWaveValue;
	[SerializeField] private GameObject m_ingameWaveFX;
	[SerializeField] private GameObject m_ingameUI;

	[SerializeField] private UILabel m_newBest;
	[SerializeField] private UILabel m_waveNoti;

	[SerializeField] private UISprite m_offlineSign;


	void Awake()
	{
		m_profiler.SetActive(Domain.ConnectServer != Domain.ServerType.Production);

		m_coinFX.SetParticleEnable(false, true, 1f);
		m_ingameWaveFX.SetParticleEnable(false, true, 1f);

		m_offlineSign.enabled = false;
		// Both sit 81 units below the in-game UI and half a screen width less 20 to its right.
		m_offlineSign.gameObject.transform.localPosition = m_ingameUI.transform.localPosition - 81f * Vector3.up + (AspectRatio.ScreenWidth / 2f - 20f) * Vector3.right;
        m_profiler.transform.localPosition = m_ingameUI.transform.localPosition - 81f * Vector3.up + (AspectRatio.ScreenWidth / 2f - 20f) * Vector3.right;
	}

    public void SetValue()
    {
		int currencyValue = Service.Get<ProfileService>().Self.coins;
		SetValueImmediately(m_coinValue, currencyValue, m_coinDeltaValue, m_coinAnimation);

		m_coinFX.SetParticleEnable(true, true, 1f);
	}

	public void SetValueSmoothly()
	{
		int currencyValue = Service.Get<ProfileService>().Self.coins;
        this.StartTask(SetValueCoroutine(m_coinValue, currencyValue, m_coinDeltaValue, m_coinAnimation));

		m_coinFX.SetParticleEnable(true, true, 1f);
    }
	

	public void SetVisible(bool visible)
	{
		gameObject.SetActive(visible);
	}
	
	
	public void Show(bool ingame, bool withAdds)
	{
		float offset = 0f;

		gameObject.SetActive(true);

		// The ad offset is 180, 90, 50 or 32 screen pixels by screen-height band, converted to UI
		// units: a 1080-pixel screen with a 720-unit UI height gives 90*720/1080 = 60.
		if(withAdds)
		{
			if(UnityEngine.Screen.height > 1440)
			{
				offset = 180f * AspectRatio.ScreenHeight / UnityEngine.Screen.height;
			}
			else if(UnityEngine.Screen.height > 720)
			{
				offset = 90f * AspectRatio.ScreenHeight / UnityEngine.Screen.height;
			}
		    else if(UnityEngine.Screen.height < 320)
		    {
                offset = 32f * AspectRatio.ScreenHeight / UnityEngine.Screen.height;
            }
		    else
		    {
                offset = 50f * AspectRatio.ScreenHeight / UnityEngine.Screen.height;     
		    }
		}

		if(ingame)
		{
			m_ingameUI.SetActive(true);

			ResetHints();

			// The in-game UI and the persistent bar share the same y: 81 units below the top, less
			// the ad offset.
			m_ingameUI.transform.localPosition = (AspectRatio.ScreenHeight / 2f - 81f - offset) * Vector3.up;
		}
		else
		{
			m_ingameUI.SetActive(false);
		}


        m_persistent.SetPositionY(AspectRatio.ScreenHeight / 2f - 81f - offset);
    }
    
    
	public void SelfDestroy()
	{
		Destroy(gameObject);
    }

	public void BuyGold()
	{
		if(Domain.ConnectServer != Domain.ServerType.Production)
		{
			Service.Get<ProfileService>().Self.coins += 3000;

			Service.Get<ProfileService>().SaveProfileLocally();

			SetValueSmoothly();
		}
	}


    public void SetInGameScore(int score)
    {
		int highestScore = Service.Get<ProfileService>().Self.highestScore;

		m_ingameScoreValue.text = score.Format();

		// A score equal to the best still shows the stored best, without the new-best label.
		if(highestScore >= score)
        {
			m_ingameHighestScoreValue.text = highestScore.Format();
			m_newBest.enabled = false;
		}
		else
		{
			m_ingameHighestScoreValue.text = m_ingameScoreValue.text;
			m_newBest.enabled = true;
		}

        // The best-score title and value stack 28 units above and below each other, 20 units right
        // of the score label's width.
        m_ingameHighestScoreTitle.transform.localPosition = m_ingameScoreValue.transform.localPosition + (m_ingameScoreValue.width + 20) * Vector3.right + 28f * Vector3.up; 
        m_ingameHighestScoreValue.transform.localPosition = m_ingameScoreValue.transform.localPosition + (m_ingameScoreValue.width + 20) * Vector3.right + 28f * Vector3.down;
	}

	public void SetInGameWaves(int waves)
    {
		m_ingameWaveValue.text = waves.Format();

		// The icon and value are centred as a pair with a 20-unit gap: an icon 40 wide and a value
		// 60 wide give a total of 120, placing the icon at -40 and the value at 30.
		float totalWidth = m_ingameWaveIcon.width + m_ingameWaveValue.width + 20;

		m_ingameWaveIcon.transform.localPosition = (-totalWidth / 2f + m_ingameWaveIcon.width / 2) * Vector3.right;
		m_ingameWaveValue.transform.localPosition = (m_ingameWaveIcon.transform.localPosition.x + m_ingameWaveIcon.width / 2 + 20f + m_ingameWaveValue.width / 2) * Vector3.right;
        
        m_ingameWaveFX.SetParticleEnable(true, true, 1f);
	}

	public void ShowWaveNoti(int wave)
	{
		m_waveNoti.text = Text.Get("Run_Wave").FormatUsing(wave);

		// Each call starts a new three-second task; an earlier task still running hides the label
		// when its own timer ends.
		this.StartTask(ShowWaveNoti());
	}

    private IEnumerator ShowWaveNoti()
    {
        m_waveNoti.enabled = true;

        yield return new WaitForSeconds(3f);

        m_waveNoti.enabled = false;
    }


    public void ResetHints()
    {
		m_newBest.enabled = false;
		m_waveNoti.enabled = false;
	}
	

    public void SetOfflineMode(bool offline)
    {
        m_offlineSign.enabled = offline;
		// In offline mode the profiler drops to 200 units below the in-game UI instead of 81.
		m_profiler.transform.localPosition = m_ingameUI.transform.localPosition - (offline ? 200 : 81) * Vector3.up + (AspectRatio.ScreenWidth / 2f - 20f) * Vector3.right;
    }

    private void AddCurrency(int amount)
    {

    }


	private void SetValueImmediately(UILabel targetCurrency, float targetValue, UILabel deltaLabel, Animation deltaAnimation)
    {
        // The label's text must parse as a float. The difference is compared as rounded integers,
        // so a change under 0.5 leaves the label alone.
        float currencyValue = float.Parse(targetCurrency.text);

        int differece = Mathf.RoundToInt(targetValue) - Mathf.RoundToInt(currencyValue);

        if (differece == 0)
        {
            return;
        }

        targetCurrency.text = targetValue.Format();

        m_coinIcon.localPosition = Vector3.left * (targetCurrency.width + 20);
    }
	
	//these values should be INT
	private IEnumerator SetValueCoroutine(UILabel targetCurrency, float targetValue, UILabel deltaLabel, Animation deltaAnimation)
    {
		float currencyValue = float.Parse(targetCurrency.text);
		
		int differece = Mathf.RoundToInt(targetValue) - Mathf.RoundToInt(currencyValue);
		
		if (differece == 0)
        {
			yield break;
		}
		
		// speed is the whole gap, so each frame moves six times the gap per second scaled by frame
		// time, and the count covers the gap in about one sixth of a second.
		float speed = targetValue - currencyValue;
		
		bool done = false;

		while (!done)
        {
			float delta = speed * Time.deltaTime * 6;
			
			// Steps under 1 are raised to 1 in the gap's direction so small gaps still advance: a
			// gap of 3 at 60 fps steps by 1 each frame.
			if (Mathf.Abs(delta) < 1.0f)
            {
				delta = speed / Mathf.Abs(speed);
			}
			
			if (Mathf.Abs(targetValue - currencyValue) <= Mathf.Abs(delta))
            {
				done = true;

				targetCurrency.text = ((int)targetValue).Format();
                m_coinIcon.localPosition = Vector3.left * (targetCurrency.width + 20);

				yield break;
			}

			currencyValue += delta;
			targetCurrency.text = ((int)currencyValue).Format();

			m_coinIcon.localPosition = Vector3.left * (targetCurrency.width + 20);
			yield return null;
		}
	}

    
    private IEnumerator GoShopCoroutine(int tab = 0)
    {
		// Waits for the door fade-out to finish before starting the fade-in as a global task.
		yield return this.StartTask(Service.Get<PopupService>().Door.FadeOutCoroutine()).UntilDone;

		this.StartGlobalTask(Service.Get<PopupService>().Door.FadeInCoroutine());
    }

}
