/*
 * Runs the gacha popup. OnGacha charges GachaCost, draws a costume, records it as owned and
 * selected, saves, and loads the matching minion model. ShowGachaResultCoroutine then plays the
 * reveal animation and swaps to the result page. The result page offers a screenshot saved to the
 * gallery, a share popup and, while coins still cover a pull, another try. Init must run first to
 * reset the pages and store the close callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityExtensions;

public class GachaController : PopupController
{
    [SerializeField] private GameObject m_gachaPage;
    [SerializeField] private GameObject m_resultPage;
    [SerializeField] private GameObject m_shareButton;
    [SerializeField] private GameObject m_againButton;
    [SerializeField] private GameObject m_closeButon;
    [SerializeField] private GameObject m_gachaButton;
    [SerializeField] private Transform m_minionParent;
    [SerializeField] private GameObject m_buttons;
    [SerializeField] private UILabel m_name;
    [SerializeField] private Animation m_animation;
    [SerializeField] private GameObject m_fx;
    [SerializeField] private UILabel m_new;
    [SerializeField] private UITexture m_whiteOverlay;
    [SerializeField] private UISprite m_preview;

    private MXAction m_callback;
    private GameObject m_minion;
    /// <summary>
    /// The first pull skips the idle animation; later pulls replay it before the reveal.
    /// </summary>
    private bool m_firstGacha = true;

    #region Public Method

    /// <summary>
    /// Leaves the close button at x -200 until SetButtons repositions it after a result.
    /// </summary>
    public void Init(MXAction callback)
    {
        m_preview.alpha = 0;
        m_gachaPage.SetActive(true);
        m_resultPage.SetActive(false);
        m_callback = callback;
        m_name.text = string.Empty;
        m_fx.SetParticleEnable(false, true);
        m_closeButon.SetPositionX(-200);
    }

    public void OnGacha()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton, 0.7f, SoundOpt.None, string.Empty, true, 1.0f);

        UnityEngine.Object.FindObjectOfType<AdsController>().GA.LogEvent(new EventHitBuilder().SetEventCategory("GamePlay")
          .SetEventAction("Gacha"));

        m_gachaPage.SetActive(true);
        m_resultPage.SetActive(false);
        m_gachaButton.SetActive(false);
        m_closeButon.SetActive(false);

        if (m_firstGacha)
        {
            m_firstGacha = false;
        }
        else
        {
            m_animation.Play("gacha_idle");
        }
        
        // Coins are charged here; SetButtons later shows the again button only when the remaining
        // coins cover another pull.
        Service.Get<ProfileService>().Self.coins -= GameStatus.GachaCost;
        Service.Get<PopupService>().Topbar.SetValue();
        int costumeId = GameStatus.GetGachaCostume(Service.Get<ProfileService>().Self.unlockedCostumes);
        m_name.text = Text.Get(string.Format("Minion_{0:000}", costumeId)).FixForArabic();

        // A repeat draw is only labelled as old. A new one is added to unlockedCostumes and
        // counted toward collection achievements, and each threshold at or below the new count is
        // reported complete.
        if (Service.Get<ProfileService>().Self.unlockedCostumes.Contains(costumeId))
        {
            m_new.text = Text.Get("Gacha_Result_Old").FixForArabic();
        }
        else
        {
            m_new.text = Text.Get("Gacha_Result_New").FixForArabic();
            Service.Get<ProfileService>().Self.unlockedCostumes.Add(costumeId);

            // Report Game Center Achievement
            int collectCount = Service.Get<ProfileService>().Self.unlockedCostumes.size;

            foreach (var ev in GameStatus.CollectAchievements)
            {
                if (collectCount >= ev.Key)
                {
                    GameCenterManager.ReportAchievement(ev.Value, 100);
                }
            }
        }

        // The drawn costume becomes the selected one even when it was already owned, and the
        // profile is saved before the model loads.
        Service.Get<ProfileService>().Self.selectedCostumeId = costumeId;
        Service.Get<ProfileService>().SaveProfileLocally();

        if (Everyplay.IsRecording())
        {
            Everyplay.SetMetadata("costume", Text.Get(string.Format("Minion_{0:000}", costumeId)).FixForArabic());
        }

        // Only one minion model exists at a time; the previous pull's model is destroyed first.
        if (m_minion != null)
        {
            Destroy(m_minion);
            m_minion = null;
        }

        m_minion = Service.Get<AssetService>().LoadPrefab("Popups", string.Format("Minion{0:000}", costumeId));
        m_minion.transform.parent = m_minionParent.transform;
        m_minion.transform.localPosition = Vector3.zero;
        m_minion.transform.localScale = Vector3.one;
        m_minion.SetActive(true);
        Transform[] minionChildren = m_minion.GetComponentsInChildren<Transform>(true);

        // Every child, inactive ones included, is moved to the popup's layer so the whole model is
        // drawn with the popup.
        foreach (Transform child in minionChildren)
        {
            child.gameObject.layer = gameObject.layer;
        }

        this.StartTask(ShowGachaResultCoroutine());
    }

    /// <summary>
    /// Hides the buttons so they stay out of the capture and restores them in the callback. It then
    /// sizes the preview sprite to the screen for the flash.
    /// </summary>
    public void ScreenShot()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton, 0.7f, SoundOpt.None, string.Empty, true, 1.0f);

        m_buttons.SetActive(false);
        m_closeButon.SetActive(false);
        Service.Get<PopupService>().ShowLoading(string.Empty);
        Service.Get<ImageService>().GetScreenshot(new MXAction<Texture2D>(texture =>
        {
            m_buttons.SetActive(true);
            m_closeButon.SetActive(true);
            m_preview.width = (int)AspectRatio.ScreenWidth;
            m_preview.height = (int)AspectRatio.ScreenHeight;
            this.StartTask(SaveScreenshotCoroutine(texture));
        }));
    }

    /// <summary>
    /// Captures the current screen and opens the share popup with the costume name as its text.
    /// </summary>
    public void Share()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton, 0.7f, SoundOpt.None, string.Empty, true, 1.0f);
        Service.Get<ImageService>().GetScreenshot(new MXAction<Texture2D>(texture =>
        {
            Service.Get<PopupService>().ShowSharePopup().Init(m_name.text, string.Empty, texture, null);
        }));
    }

    #endregion

    #region Private Method

    public override void Close()
    {
        CloseWithEvent(m_callback);
    }

    /// <summary>
    /// When another pull is affordable, three buttons are spread out with close and share at ±385.
    /// Otherwise the again button is hidden and close and share sit at ±180.
    /// </summary>
    private void SetButtons()
    {
        m_closeButon.SetActive(true);
        if (Service.Get<ProfileService>().Self.coins >= GameStatus.GachaCost)
        {
            m_againButton.SetActive(true);
            m_closeButon.SetPositionX(-385);
            m_shareButton.SetPositionX(385);
        }
        else
        {
            m_againButton.SetActive(false);
            m_closeButon.SetPositionX(-180);
            m_shareButton.SetPositionX(180);
        }
    }

    /// <summary>
    /// Tweens the preview to full alpha and back over 0.15 s each, then saves the PNG to the
    /// gallery as a Base64 string.
    /// </summary>
    private IEnumerator SaveScreenshotCoroutine(Texture2D texture)
    {
        TweenColor.Begin(m_preview.gameObject, 0.15f, new Color(1, 1, 1, 1));
        yield return new WaitForSeconds(0.15f);
        TweenColor.Begin(m_preview.gameObject, 0.15f, new Color(1, 1, 1, 0));
        yield return new WaitForSeconds(0.15f);
        UtilServiceBinding.SaveImageToGallary(Convert.ToBase64String(texture.EncodeToPNG()));
    }

    /// <summary>
    /// Stops any running clip, turns on particles and plays Gacha_click under the white overlay.
    /// Only when that clip ends does the result page appear, the minion take its Paper idle pose
    /// and the buttons get laid out.
    /// </summary>
    private IEnumerator ShowGachaResultCoroutine()
    {
        m_animation.Stop();
        m_fx.SetParticleEnable(true, true);
        m_animation.Play("Gacha_click");
        m_whiteOverlay.enabled = true;

        yield return m_animation.PlayAnimationToEnd();

        m_resultPage.SetActive(true);
        m_gachaPage.SetActive(false);
        m_whiteOverlay.enabled = false;
        m_minion.GetComponent<Minion>().Idle(RPS.Paper);
        SetButtons();
    }

    #endregion
}
