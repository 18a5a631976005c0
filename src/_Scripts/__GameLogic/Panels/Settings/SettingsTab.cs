/*
 * Settings tab that restores toggle states, lays out the footer links, and handles taps for sound,
 * music, notifications, Facebook, legal pages, support mail, language, purchase restore and
 * credits. Sound and music flags are stored in PlayerPrefs as floats under "SFX" and "BGM", where
 * a missing key counts as on. Each toggle raises a static event with the new volume.
 * SetFacebookStatus swaps the Facebook button's press handler between login and logout according
 * to PlayerStatus. The list and credits views share the tab, and Credit and OnGoBack keep exactly
 * one of them active.
 */
using UnityEngine;
using UnityExtensions;

public class SettingsTab : TabController {

    /// <summary>
    /// Raised with 0f or 1f as its argument after the music setting flips.
    /// </summary>
    public static event MXAction OnMusicVolumeChanged;

    /// <summary>
    /// Raised with 0f or 1f as its argument after the sound-effects setting flips.
    /// </summary>
    public static event MXAction OnSFXVolumeChanged;

    [SerializeField]
    private MXSwitcher m_bgmSwither;

    [SerializeField]
    private MXSwitcher m_sfxSwither;

    [SerializeField]
    private MXSwitcher m_notificationGSwither;

    [SerializeField]
    private MXSwitcher m_notificationFSwither;

    [SerializeField]
    private UILabel m_facebookButtonName;

    [SerializeField]
    private UILabel m_loginFacebookText;

    [SerializeField]
    private GameObject m_facebookLikeButton;

    [SerializeField]
    private UIEventTrigger m_facebookActionButton;

    [SerializeField]
    private GameObject m_list;

    [SerializeField]
    private UILabel m_languageText;

    [SerializeField]
    private UILabel m_privacy;

    [SerializeField]
    private UILabel m_terms;

    [SerializeField]
    private UILabel m_feedback;

    [SerializeField]
    private UILabel m_restorePurchase;

    [SerializeField]
    private GameObject m_credits;

    static MXAction gs;
    bool m_loggingFacebook = false;

    private void Awake()
    {
        // A missing key counts as on. A stored value that rounds to 0, such as 0.4, counts as off,
        // while 0.6 counts as on.
        m_bgmSwither.Enabled = (!PlayerPrefs.HasKey("BGM") || PlayerPrefs.GetFloat("BGM").RoundToInt() != 0);
        m_sfxSwither.Enabled = (!PlayerPrefs.HasKey("SFX") || PlayerPrefs.GetFloat("SFX").RoundToInt() != 0);

        m_notificationGSwither.Enabled = PlayerStatus.GeneralNoti;
        m_notificationFSwither.Enabled = Service.Get<ProfileService>().Self.overtakenNoti;

        SetFacebookStatus();

        m_list.SetActive(true);
        m_credits.SetActive(false);
        m_languageText.text = Text.LanguageDisplay.FixForArabic();
    }

    

    /// <summary>
    /// Spreads the four footer labels across 1775 units at y = -702 with equal gaps, by moving
    /// their parents. With a total label width of 1175, each of the three gaps is (1775 - 1175) / 3
    /// = 200. The first label's left edge sits at -887.5. Each later center is the previous center
    /// plus half of both widths plus the gap.
    /// </summary>
    void Start()
    {
        var sum = 1775f;
        var width = m_privacy.width + m_terms.width + m_feedback.width + m_restorePurchase.width;
        var space = (sum - width) / 3;
        m_privacy.transform.parent.localPosition = new Vector3(-sum / 2 + m_privacy.width / 2, -702f, 0);
        m_terms.transform.parent.localPosition = m_privacy.transform.parent.localPosition + Vector3.right * (m_privacy.width / 2 + space + m_terms.width / 2);
        m_feedback.transform.parent.localPosition = m_terms.transform.parent.localPosition + Vector3.right * (m_terms.width / 2 + space + m_feedback.width / 2);
        m_restorePurchase.transform.parent.localPosition = m_feedback.transform.parent.localPosition + Vector3.right * (m_feedback.width / 2 + space + m_restorePurchase.width / 2);
    }

    /// <summary>
    /// Copies the player's own profile code to the clipboard.
    /// </summary>
    public void Copy()
    {
        UtilServiceBinding.CopyToPasteboard(Service.Get<ProfileService>().Self.code);
    }

    /// <summary>
    /// Flips the SFX flag. A stored value that rounds above 0 becomes 0, one that rounds to 0 or
    /// below becomes 1, and a missing key, which counts as on, becomes 0. The switcher and the
    /// OnSFXVolumeChanged listeners receive the same value, and PlayerPrefs.Save writes it out.
    /// </summary>
    public void SwitchSound()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);

        if (PlayerPrefs.HasKey("SFX"))
        {
            int val = PlayerPrefs.GetFloat("SFX").RoundToInt();

            if (val > 0)
            {
                PlayerPrefs.SetFloat("SFX", 0f);
                m_sfxSwither.Off();
                OnSFXVolumeChanged.InvokeEvent(0f);
            }
            else
            {
                PlayerPrefs.SetFloat("SFX", 1f);
                m_sfxSwither.On();
                OnSFXVolumeChanged.InvokeEvent(1f);
            }

        }
        else
        {
            PlayerPrefs.SetFloat("SFX", 0f);
            m_sfxSwither.Off();
            OnSFXVolumeChanged.InvokeEvent(0f);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Same flip as SwitchSound, but for "BGM", reported through OnMusicVolumeChanged.
    /// </summary>
    public void SwitchMusic()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);

        if (PlayerPrefs.HasKey("BGM"))
        {
            int val = PlayerPrefs.GetFloat("BGM").RoundToInt();

            if (val > 0)
            {
                PlayerPrefs.SetFloat("BGM", 0f);
                m_bgmSwither.Off();
                OnMusicVolumeChanged.InvokeEvent(0f);
            }
            else
            {
                PlayerPrefs.SetFloat("BGM", 1f);
                m_bgmSwither.On();
                OnMusicVolumeChanged.InvokeEvent(1f);
            }
        }
        else
        {
            PlayerPrefs.SetFloat("BGM", 0f);
            m_bgmSwither.Off();
            OnMusicVolumeChanged.InvokeEvent(0f);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads the general notification setting from PlayerStatus, stores the opposite value there,
    /// and mirrors it on the switcher.
    /// </summary>
    public void SwitchNotificationG()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        if(PlayerStatus.GeneralNoti)
        {
            m_notificationGSwither.Off();
            PlayerStatus.SetGeneralNotification(false);
        }
        else 
        {
            m_notificationGSwither.On();
            PlayerStatus.SetGeneralNotification(true);
        }
    }

    /// <summary>
    /// Flips overtakenNoti on the player's own profile and sets the switcher from the flipped
    /// value.
    /// </summary>
    public void SwitchNotificationF()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        Service.Get<ProfileService>().Self.overtakenNoti = !Service.Get<ProfileService>().Self.overtakenNoti;
        m_notificationFSwither.Enabled = Service.Get<ProfileService>().Self.overtakenNoti;
    }

    public void Like()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        Application.OpenURL(AppConstants.FacebookPageUrl); 
    }
    /// <summary>
    /// Logs out and clears the Facebook flag before showing a layout-two confirmation popup. That
    /// popup's one button tears down the top bar and reloads the current scene, so the UI is
    /// rebuilt for the logged-out state.
    /// </summary>
    public void OnFacebookLogout()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);

        D.Log("---> Try logout from settings");
        Service.Get<FacebookService>().Logout();
        PlayerStatus.SetAsFacebookUser(false);
        // The empty strings fill the title and the second button text, which layout two does not
        // use.
        Service.Get<PopupService>().ShowError(true).OpenWith(ErrorPopupType.Two, 
            ErrorIconType.General,
            Text.Get("FB_Logout_Confirm").FixForArabic(),
            "",
            Text.Get("FB_Override_Butt_01").FixForArabic(),
            "", 
            new MXAction((p) =>
        {
            Service.Get<PopupService>().Topbar.SelfDestroy();
            Service.Get<SceneService>().RefreshCurrentScene();
        }));
    }

    /// <summary>
    /// The login callback receives an argument array whose first element is the success flag. On
    /// success, SetFacebookStatus rewires the button for logout; on failure, a layout-one error
    /// popup is shown.
    /// </summary>
    public void OnFacebookLogin()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);

        D.Log("---> Try login from settings");
        Service.Get<FacebookService>().Login(new MXAction((s) =>
            {
                bool success = (bool)s[0];

                if (success)
                {
                    SetFacebookStatus();
                }
                else
                {
                    Service.Get<PopupService>().ShowError(true).OpenWith(ErrorPopupType.One, ErrorIconType.General, Text.Get("Err_Facebook_Error_01").FixForArabic());
                }
            }), true);
    }

    public void PrivacyPolicy()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);

        D.Log("try to open privacy policy");
        Service.Get<NetworkService>().LoadWebView(AppConstants.PolicyUrl);
    }

    public void Terms()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);

        D.Log("try to open terms and conditions");
        Service.Get<NetworkService>().LoadWebView(AppConstants.TermsUrl);
    }

    /// <summary>
    /// Builds a mailto link with a localized subject and body, where the body is formatted with
    /// PlayerStatus.UserId. EscapeURL encodes spaces as '+', which mail clients would show
    /// literally, so each '+' is replaced with %20. A literal '+' in the text is already escaped as
    /// %2B, so the replacement does not touch it.
    /// </summary>
    public void Help()
    {
        string email = "support@lanmenix.com";
        string subject = WWW.EscapeURL(Text.Get("Subject_Text").FixForArabic()).Replace("+", "%20");
        string body = WWW.EscapeURL(string.Format(Text.Get("Body_Text").FixForArabic(), PlayerStatus.UserId)).Replace("+", "%20");

        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }


    public void OnLanguageSelection()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        Service.Get<PopupService>().ShowLanguagePopup();
    }

    /// <summary>
    /// Shows a loading popup with empty text, then starts restoring purchases through ShopService.
    /// </summary>
    public void OnRestorePurchase()
    {
        Service.Get<PopupService>().ShowLoading("");
        Service.Get<ShopService>().RestorePurchases();
    }

    /// <summary>
    /// Hides the settings list and shows the credits view; OnGoBack reverses this.
    /// </summary>
    public void Credit()
    {
        m_list.SetActive(false);
        m_credits.SetActive(true);
    }

    public void OnGoBack()
    {
        m_list.SetActive(true);
        m_credits.SetActive(false);
    }

    public void HackAddInboxMessage()
    {
        if (Domain.ConnectServer == Domain.ServerType.Production)
        {
            return;
        }
    }

    /// <summary>
    /// Clears the button's onPress list before adding a handler, so calling this again after login
    /// does not leave both the login and logout handlers attached. EventDelegate refers to the
    /// method by name, so renaming OnFacebookLogin or OnFacebookLogout breaks the binding without a
    /// compile error.
    /// </summary>
    void SetFacebookStatus()
    {
        if (PlayerStatus.IsFacebookUser())
        {
            m_facebookButtonName.text = Text.Get("Set_FB_Logout").FixForArabic();

            m_loginFacebookText.enabled = false;

            m_facebookActionButton.onPress.Clear();
            m_facebookActionButton.onPress.Add(new EventDelegate(this, "OnFacebookLogout"));
        }
        else
        {
            m_facebookButtonName.text = Text.Get("Set_FB_Login").FixForArabic();

            m_loginFacebookText.enabled = true;

            m_facebookActionButton.onPress.Clear();
            m_facebookActionButton.onPress.Add(new EventDelegate(this, "OnFacebookLogin"));
        }
    }

    public void ResetGameStatus()
    {
        if (Domain.ConnectServer == Domain.ServerType.Production)
        {
            return;
        }

        Service.Get<SoundService>().Play(Sound.ClickButton);
    }
}
