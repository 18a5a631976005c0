/*
 * Popup that shows the player's current fury level and the next one, with the next level's coin
 * and in-app prices, and performs upgrades. Level 6 is treated as the top, and SetContent then
 * shows only the max panel. SetContent runs in Awake and again after each upgrade, reading
 * furyLevel and GameStatus.FuryMap. HandleOnStoreLoaded is subscribed only while the popup is
 * enabled and refreshes the in-app price once store prices arrive.
 */
using ArabicSupport;
using UnityEngine;
using UnityExtensions;

public class FuryController : PopupController
{
    [SerializeField] private GameObject m_currentFury;
    [SerializeField] private GameObject m_nextFury;
    [SerializeField] private GameObject m_noMoreUpgrades;
    [SerializeField] private UILabel m_currentLevel;
    [SerializeField] private UILabel m_currentKills;
    [SerializeField] private UISprite m_currentPic;
    [SerializeField] private UILabel m_currentDes;
    [SerializeField] private UILabel m_nextLevel;
    [SerializeField] private UILabel m_nextKills;
    [SerializeField] private UISprite m_nextPic;
    [SerializeField] private UILabel m_maxLevel;
    [SerializeField] private UILabel m_maxKills;
    [SerializeField] private UISprite m_maxPic;
    [SerializeField] private UILabel m_maxDes;
    [SerializeField] private UILabel m_coinPrice;
    [SerializeField] private UILabel m_iapPrice;
    [SerializeField] private UIButton m_upgradeByCoinButton;
    [SerializeField] private GameObject m_fx;

    /// <summary>
    /// Passed to CloseWithEvent on Close; it stays null unless SetCallback is called first.
    /// </summary>
    private MXAction m_callback;

    #region Event handler

    private void OnEnable()
    {
        ShopService.OnStoreLoaded += HandleOnStoreLoaded;
    }

    private void OnDisable()
    {
        ShopService.OnStoreLoaded -= HandleOnStoreLoaded;
    }

    #endregion

    #region Public methods

    private void Awake()
    {
        // Particles start off and are switched on only when an upgrade goes through.
        m_fx.SetParticleEnable(false, true);
        SetContent();
    }

    public void SetCallback(MXAction callback)
    {
        m_callback = callback;
    }

    #endregion

    #region Private methods

    private void SetContent()
    {
        UserProfile profile = Service.Get<ProfileService>().Self;
        int level = profile.furyLevel;

        // At level 6 no next entry is read. Below it, both level and level + 1 index FuryMap; for
        // example, at level 3 the current panel shows entry 3 and the next panel shows entry 4
        // with its coin price.
        if (level == 6)
        {
            m_currentFury.SetActive(false);
            m_nextFury.SetActive(false);
            m_noMoreUpgrades.SetActive(true);
            m_maxLevel.text = Text.Get("Fury_Misc_Level").FormatUsing(level);
            m_maxKills.text = Text.Get("Fury_Misc_Kills").FormatUsing(GameStatus.FuryMap[level].Kill);
            m_maxPic.spriteName = string.Format("fury{0:00}", level);
            m_maxDes.text = Text.Get(string.Format("Fury_{0}_Desc", level)).FixForArabic();
        }
        else
        {
            m_currentFury.SetActive(true);
            m_currentLevel.text = Text.Get("Fury_Misc_Level").FormatUsing(level);
            m_currentKills.text = Text.Get("Fury_Misc_Kills").FormatUsing(GameStatus.FuryMap[level].Kill);
            m_currentPic.spriteName = string.Format("fury{0:00}", level);
            m_currentDes.text = Text.Get(string.Format("Fury_{0}_Desc", level)).FixForArabic();
            m_nextFury.SetActive(true);

            m_nextLevel.text = Text.Get("Fury_Misc_Level").FormatUsing(level + 1);
            m_nextKills.text = Text.Get("Fury_Misc_Kills").FormatUsing(GameStatus.FuryMap[level + 1].Kill);
            m_nextPic.spriteName = string.Format("fury{0:00}", level + 1);
            m_coinPrice.text = GameStatus.FuryMap[level + 1].Coin.ToString();

            // With store data, the label shows the platform's localized price; otherwise it falls
            // back to the IAP value from FuryMap, written as US dollars.
            if (Service.Get<ShopService>().IsStoreLoaded())
            {
                SetLocalizedPrice(level + 1);
            }
            else
            {
                m_iapPrice.text = string.Format("${0} USD", GameStatus.FuryMap[level + 1].IAP);
            }

            // The coin button is enabled only when coins cover the next level's cost; otherwise
            // the price turns red.
            if (profile.coins >= GameStatus.FuryMap[profile.furyLevel + 1].Coin)
            {
                m_coinPrice.color = Color.white;
                m_upgradeByCoinButton.isEnabled = true;
            }
            else
            {
                m_coinPrice.color = Color.red;
                m_upgradeByCoinButton.isEnabled = false;
            }

            m_noMoreUpgrades.SetActive(false);
        }
    }

    /// <summary>
    /// Targets the next level and skips the update at level 6, since 7 is past the top.
    /// </summary>
    private void HandleOnStoreLoaded()
    {
        UserProfile profile = Service.Get<ProfileService>().Self;
        int furyLevel = profile.furyLevel + 1;

        if (furyLevel <= 6)
        {
            SetLocalizedPrice(furyLevel);
        }
    }

    /// <summary>
    /// The SKU ends in the target level, so the upgrade to level 4 uses furyupgrade4; the item
    /// comes from whatever ShopService loaded for that id.
    /// </summary>
    private void SetLocalizedPrice(int furyLevel)
    {
        string sku = string.Format("sg.lanmenix.rpsrunner.furyupgrade{0}", furyLevel);
        ADAppstoreItem localPriceItem = Service.Get<ShopService>().GetItem(sku);

        m_iapPrice.text = string.Format("{0} {1}", localPriceItem.formattedPrice, localPriceItem.currencyCode);
    }

    #endregion

    #region UI callback

    /// <summary>
    /// Checks affordability again at click time. It then deducts the next level's coin cost, raises
    /// furyLevel by one, animates the top bar, saves the profile locally and redraws.
    /// </summary>
    public void OnUpgradeByCoins()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton, 0.7f, SoundOpt.None, string.Empty, true, 1.0f);

        UserProfile profile = Service.Get<ProfileService>().Self;
        if (profile.coins >= GameStatus.FuryMap[profile.furyLevel + 1].Coin)
        {
            m_fx.SetParticleEnable(true, true);
            profile.coins -= GameStatus.FuryMap[profile.furyLevel + 1].Coin;
            profile.furyLevel++;
            Service.Get<PopupService>().Topbar.SetValueSmoothly();
            Service.Get<ProfileService>().SaveProfileLocally();
            SetContent();

            // Report Game Center Achievement
            foreach (var ev in GameStatus.FuryAchievements)
            {
                // Every achievement whose threshold is at or below the new level is reported as
                // fully complete, so earlier ones are sent again on each upgrade.
                if (profile.furyLevel >= ev.Key)
                {
                    GameCenterManager.ReportAchievement(ev.Value, 100);
                }
            }
        }
    }

    /// <summary>
    /// Buys the SKU for the next level. This method does not change the profile itself; in the
    /// purchase callback it redraws from whatever the profile then holds.
    /// </summary>
    public void OnUpgradeByIap()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton, 0.7f, SoundOpt.None, string.Empty, true, 1.0f);

        UserProfile profile = Service.Get<ProfileService>().Self;
        int furyLevel = profile.furyLevel + 1;
        string sku = string.Format("sg.lanmenix.rpsrunner.furyupgrade{0}", furyLevel);

        Service.Get<ShopService>().BuyItem(sku, new MXAction(p =>
        {
            m_fx.SetParticleEnable(true, true);
            SetContent();

            // Report Game Center Achievement
            foreach (var ev in GameStatus.FuryAchievements)
            {
                // Uses furyLevel captured before the purchase, which is the level being bought.
                if (furyLevel >= ev.Key)
                {
                    GameCenterManager.ReportAchievement(ev.Value, 100);
                }
            }
        }));
    }

    public override void Close()
    {
        CloseWithEvent(m_callback);
    }

    #endregion
}
