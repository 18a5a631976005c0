/*
 * Runs the main menu's buttons: the ready button, the menu and its notification badges, the head
 * start and extra life boosters, and the Everyplay record, face cam and share buttons. Awake
 * positions elements from the screen size, picks a logo and subscribes to Everyplay events, which
 * OnDestroy removes. SetActive shows or hides the menu and refreshes the booster toggles through
 * SetReadyStatus, which prices them against the profile's coins. The recording events move the
 * buttons and toggle sharing.
 */
using UnityEngine;
using UnityExtensions;

public class MainMenuButtonsController : MonoBehaviour
{
    [SerializeField] private GameObject m_menuButton;
    [SerializeField] private GameObject m_menuFields;
    [SerializeField] private GameObject m_readyButton;
    [SerializeField] private GameObject m_settingsButton;
    [SerializeField] private UILabel    m_highestScore;
    [SerializeField] private PopupOptions m_options;
    [SerializeField] private UISprite   m_leaderboardNoti;
    [SerializeField] private UISprite   m_inboxNoti;
    [SerializeField] private UISprite   m_menuNoti;
    [SerializeField] private GameObject m_tapMe;
    [SerializeField] private Animator   m_animator;
    [SerializeField] private UITexture  m_logo;

    [SerializeField] private GameObject m_everyplayButtons;
    [SerializeField] private GameObject m_recordButton;
    [SerializeField] private GameObject m_faceCamButton;
    [SerializeField] private GameObject m_shareButton;
    [SerializeField] private UISprite   m_recordButtonSprite;
    [SerializeField] private UISprite   m_faceCamButtonSprite;

    // Head start
    [SerializeField] private GameObject m_headStartNotFree;
    [SerializeField] private GameObject m_headStartFree;
    [SerializeField] private GameObject m_headStartSelected;
    [SerializeField] private GameObject m_headStartUnSelected;
    [SerializeField] private UISprite   m_headStartUnSelectedBG;

    // Extra life
    [SerializeField] private GameObject m_extraLifeNotFree;
    [SerializeField] private GameObject m_extraLifeFree;
    [SerializeField] private GameObject m_extraLifeSelected;
    [SerializeField] private GameObject m_extraLifeUnSelected;
    [SerializeField] private UISprite   m_extraLifeUnSelectedBG;

    [SerializeField] private UILabel    m_headStartKills;

    /// <summary>
    /// Toggled by OnHeadStart and OnExtraLife, and cleared by SetReadyStatus when the player cannot
    /// afford the booster.
    /// </summary>
    private bool m_selectedHeadStart;
    private bool m_selectedExtraLife;
    /// <summary>
    /// Becomes true once a recording stops and false when one starts. SetEveryplayButtons lays out
    /// the buttons from this flag.
    /// </summary>
    private bool m_shareButtonAvailable;

    /// <summary>
    /// Remembers whether the menu is shown, so a late ReadyForRecording event does not reveal the
    /// Everyplay buttons on a hidden menu.
    /// </summary>
    private bool m_active;

    public bool SelectedHeadStart
    {
        // A free head start in stock counts as selected even if the player never toggled it.
        get { return m_selectedHeadStart || Service.Get<ProfileService>().Self.headStartCount >= 1; }
    }

    public bool SelectedExtraLife
    {
        get { return m_selectedExtraLife || Service.Get<ProfileService>().Self.lifeCount >= 1; }
    }

    private void Awake()
    {
        m_highestScore.text = string.Format("{0} {1}",
                                            "Main_Highest".Get().FixForArabic(),
                                            Service.Get<ProfileService>().Self.highestScore);

        // The menu button and its fields share one spot, 121 units right of the left edge and 101
        // above the bottom. At 1280×720 that is (-519, -259).
        m_menuButton.transform.localPosition = new Vector3((-AspectRatio.ScreenWidth / 2f) + 121f, (-AspectRatio.ScreenHeight / 2f) + 101f, 0f);
        m_menuFields.transform.localPosition = new Vector3((-AspectRatio.ScreenWidth / 2f) + 121f, (-AspectRatio.ScreenHeight / 2f) + 101f, 0f);

        m_everyplayButtons.transform.localPosition = new Vector3((AspectRatio.ScreenWidth / 2f) - 50f, (-AspectRatio.ScreenHeight / 2f) + 120f, 0f);

        // Only these language codes have a localized logo texture, loaded as "logo_" plus the
        // code, such as "logo_ja". All other languages use the default logo.
        if (Text.LanguageISOFormat == "ar" || Text.LanguageISOFormat == "zh-Hans" || Text.LanguageISOFormat == "zh-Hant" ||
            Text.LanguageISOFormat == "ja" || Text.LanguageISOFormat == "ko" || Text.LanguageISOFormat == "ru" ||
            Text.LanguageISOFormat == "th")
            m_logo.mainTexture = Service.Get<AssetService>().LoadTexture(string.Format("logo_{0}", Text.LanguageISOFormat));
        else
            m_logo.mainTexture = Service.Get<AssetService>().LoadTexture("logo");

        m_everyplayButtons.SetActive(false);
        SetEveryplayButtons();

        // These Everyplay events are static, so each handler added here must be removed in
        // OnDestroy. Otherwise the event keeps a reference to this destroyed component.
        Everyplay.FaceCamRecordingPermission += HandleFaceCamRecordingPermission;
        Everyplay.RecordingStopped           += HandleRecordingStopped;
        Everyplay.RecordingStarted           += HandleRecordingStarted;
        Everyplay.ReadyForRecording          += HandleReadyForRecording;
    }

    private void OnDestroy()
    {
        Everyplay.FaceCamRecordingPermission -= HandleFaceCamRecordingPermission;
        Everyplay.RecordingStopped           -= HandleRecordingStopped;
        Everyplay.RecordingStarted           -= HandleRecordingStarted;
        Everyplay.ReadyForRecording          -= HandleReadyForRecording;
    }

    public void SetActive(bool active)
    {
        m_active = active;

        if (active)
        {
            if (!gameObject.activeSelf)
                gameObject.SetActive(true);

            // Players who have not yet run once see no tap prompt, menu button, Everyplay buttons
            // or booster toggles. The menu button also stays hidden when offline.
            var hasRunned = Service.Get<ProfileService>().Self.hasRunned;
            m_tapMe.SetActive(hasRunned);
            m_menuButton.SetActive(hasRunned && !GameStatus.Offline);
            m_everyplayButtons.SetActive(hasRunned && Everyplay.IsRecordingSupported() && Everyplay.IsSupported());
            m_animator.SetBool("Appear", true);
            m_readyButton.GetComponent<Collider>().enabled = true;
            
            m_headStartFree.transform.parent.gameObject.SetActive(hasRunned);
            m_extraLifeFree.transform.parent.gameObject.SetActive(hasRunned);
            SetReadyStatus();

            // The tap prompt keeps its x position and is raised to the current costume's height.
            m_tapMe.transform.localPosition = new Vector3(m_tapMe.transform.localPosition.x, GameStatus.GetCostume(Service.Get<ProfileService>().Self.GetCostumeId()).Height, 0f);
        }
        else
        {
            m_tapMe.SetActive(false);

            m_everyplayButtons.SetActive(false);
            m_menuButton.SetActive(false);
            m_readyButton.GetComponent<Collider>().enabled = false;
            m_animator.SetBool("Appear", false);
        }
    }

    public void ToggleMenu()
    {
        m_options.Toggle();
    }

    public void SetNotificationIcons()
    {
        // The menu badge shows when either the leaderboard count or the message count is positive,
        // so it covers both sub-menu badges.
        m_menuNoti.enabled = GameStatus.LeaderboardNoti + GameStatus.MessageNoti > 0;
        m_leaderboardNoti.enabled = GameStatus.LeaderboardNoti > 0;
        m_inboxNoti.enabled = GameStatus.MessageNoti > 0;
    }

    public void SetEveryplayButtons()
    {
        // With sharing available, the face cam and record buttons move 300 units further left to
        // make room for the share button. Without it they shift right into its slot.
        if (m_shareButtonAvailable)
        {
            m_shareButton.SetActive(true);
            m_faceCamButton.transform.localPosition = -300f * Vector3.right;
            m_recordButton.transform.localPosition = -600f * Vector3.right;
        }
        else
        {
            m_shareButton.SetActive(false);
            m_faceCamButton.transform.localPosition = Vector3.zero;
            m_recordButton.transform.localPosition = -300f * Vector3.right;
        }
    }

    public void OnRecordButton()
    {
        // Only the record icon is swapped here. Share availability changes when the
        // RecordingStarted and RecordingStopped events arrive.
        if (Everyplay.IsRecording())
        {
            Everyplay.StopRecording();
            m_recordButtonSprite.spriteName = "icon_recordon";
        }
        else
        {
            m_recordButtonSprite.spriteName =  "icon_recordstop";
            Everyplay.StartRecording();
        }
    }

    public void OnFaceCam()
    {
        // A running face cam session is stopped. Otherwise an already granted permission starts
        // the session directly, and a missing one is requested, with the answer arriving in
        // HandleFaceCamRecordingPermission.
        if (Everyplay.FaceCamIsSessionRunning())
        {
            Everyplay.FaceCamStopSession();
            m_faceCamButtonSprite.spriteName = "icon_facecam";
        }
        else if (Everyplay.FaceCamIsRecordingPermissionGranted())
        {
            HandleFaceCamRecordingPermission(true);
        }
        else
        {
            Everyplay.FaceCamRequestRecordingPermission();
        }
    }

    public void OnShareEveryplay()
    {
        Everyplay.PlayLastRecording();
    }

    public void OnHeadStart()
    {
        m_selectedHeadStart = !m_selectedHeadStart;
        SetReadyStatus();
    }

    public void OnExtraLife()
    {
        m_selectedExtraLife = !m_selectedExtraLife;
        SetReadyStatus();
    }

    /// <summary>
    /// Recomputes both booster toggles from the profile, showing a booster as free when one is in
    /// stock. Otherwise extra life costs 150 coins and head start 50, checked against the coins
    /// left after any selected extra life. With 180 coins and extra life selected, 180 - 150 = 30
    /// is below 50, so head start is deselected and its collider is turned off.
    /// </summary>
    private void SetReadyStatus()
    {
        var coins = Service.Get<ProfileService>().Self.coins;
        var extraLifeFree = Service.Get<ProfileService>().Self.lifeCount >= 1;

        if (extraLifeFree)
        {
            m_extraLifeFree.SetActive(true);
            m_extraLifeNotFree.SetActive(false);
        }
        else
        {
            m_extraLifeFree.SetActive(false);
            m_extraLifeNotFree.SetActive(true);

            // Below 150 coins the extra life toggle is forced off, its background turns black and
            // its collider is disabled, so the player cannot select it.
            if (coins < 150)
            {
                m_selectedExtraLife = false;
                m_extraLifeUnSelectedBG.color = new Color(0f, 0f, 0f, 1f);
                m_extraLifeNotFree.GetComponent<BoxCollider>().enabled = false;
                m_extraLifeSelected.SetActive(false);
                m_extraLifeUnSelected.SetActive(true);
            }
            else
            {
                m_extraLifeUnSelectedBG.color = new Color(1f, 1f, 1f, 1f);
                // Here enabled is this component's own enabled flag, so the collider follows
                // whether the controller itself is enabled.
                m_extraLifeNotFree.GetComponent<BoxCollider>().enabled = enabled;
                if (m_selectedExtraLife)
                {
                    m_extraLifeSelected.SetActive(true);
                    m_extraLifeUnSelected.SetActive(false);
                }
                else
                {
                    m_extraLifeSelected.SetActive(false);
                    m_extraLifeUnSelected.SetActive(true);
                }
            }
        }

        var mustPayExtraLife = extraLifeFree == false && m_selectedExtraLife;
        var extraLifePrice = mustPayExtraLife ? 150 : 0;
        var headStartFree = Service.Get<ProfileService>().Self.headStartCount >= 1;

        if (headStartFree)
        {
            m_headStartFree.SetActive(true);
            m_headStartNotFree.SetActive(false);
        }
        else
        {
            m_headStartFree.SetActive(false);
            m_headStartNotFree.SetActive(true);

            // The head start budget subtracts the extra life price first, so buying both needs at
            // least 200 coins.
            if (coins - extraLifePrice < 50)
            {
                m_selectedHeadStart = false;
                m_headStartUnSelectedBG.color = new Color(0f, 0f, 0f, 1f);
                m_headStartNotFree.GetComponent<BoxCollider>().enabled = false;
                m_headStartSelected.SetActive(false);
                m_headStartUnSelected.SetActive(true);
            }
            else
            {
                m_headStartUnSelectedBG.color = new Color(1f, 1f, 1f, 1f);
                m_headStartNotFree.GetComponent<BoxCollider>().enabled = enabled;
                if (m_selectedHeadStart)
                {
                    m_headStartSelected.SetActive(true);
                    m_headStartUnSelected.SetActive(false);
                }
                else
                {
                    m_headStartSelected.SetActive(false);
                    m_headStartUnSelected.SetActive(true);
                }
            }
        }

        // The head start label shows, in brackets, the kill count that GameStatus derives from the
        // profile's highest wave.
        m_headStartKills.text = string.Format("({0})", GameStatus.GetHeadStartKills(Service.Get<ProfileService>().Self.highestWave));
    }

    private void HandleReadyForRecording(bool enabled)
    {
        if (enabled)
        {
            // The buttons appear only while the menu is active, and a disabled recorder hides them
            // either way.
            if (m_active)
                m_everyplayButtons.SetActive(true);
        }
        else
        {
            m_everyplayButtons.SetActive(false);
        }
    }

    private void HandleFaceCamRecordingPermission(bool granted)
    {
        if (granted)
        {
            Everyplay.FaceCamSetPreviewVisible(true);
            Everyplay.FaceCamStartSession();
            // The preview is pinned to the top-left corner and offset by a quarter of the screen
            // width. A denied permission changes nothing.
            Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopLeft);
            Everyplay.FaceCamSetPreviewPositionX(Screen.width/4);
            m_faceCamButtonSprite.spriteName = "icon_facecamoff";
        }
        else
        {           
        }
    }

    private void HandleRecordingStopped()
    {
        // Sharing is marked available before the relayout so the share button appears, and then
        // Everyplay's sharing dialog opens.
        m_shareButtonAvailable = true;
        SetEveryplayButtons();
        Everyplay.ShowSharingModal();
    }

    private void HandleRecordingStarted()
    {
        m_shareButtonAvailable = false;
        SetEveryplayButtons();
    }
}
