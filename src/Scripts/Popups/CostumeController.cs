using UnityEngine;
using System.Linq;
using UnityExtensions;


public class CostumeController : PopupController
{
    [SerializeField]
    private MXDynamicSizeList m_list;
    [SerializeField]
    private UICenterOnChild m_centerOnChild;

    [SerializeField]
    private UILabel m_pages;

    [SerializeField]
    private GameObject m_closeButton;

    [SerializeField]
    private UILabel m_currentName;
    [SerializeField]
    private UILabel m_currentDescription;

    [SerializeField]
    private UISprite m_button;
    [SerializeField]
    private BoxCollider m_buttonCollider;
    [SerializeField]
    private UILabel m_buttonText;

    [SerializeField]
    private UIScrollView m_scrollView;

    private int m_centeredId;
    private MXAction m_callback;
    /// <summary>
    /// Set when centering ends. It stops Update until a drag, a selection, a purchase or a debug
    /// action clears it.
    /// </summary>
    private bool m_finishMoving;

    private BetterList<int> m_costumeIds = new BetterList<int>();
    private BetterList<float> m_positions = new BetterList<float>();
    private BetterList<float> m_currentPositions = new BetterList<float>();

    private void Update()
    {
        if (m_finishMoving && m_scrollView.isDragging)
        {
            m_finishMoving = false;
        }

        if (m_finishMoving)
        {
            return;
        }

        int count = m_list.Count;
        GameObject goItem = null;

        // Find the centered item (X position is within the small threshold -> centered)
        for (int i = 0; i < count; ++i)
        {
            // Get the item
            goItem = m_list.GetItem(i);

            // Compute local x position + global x position of the item
            float gPositionX = goItem.transform.localPosition.x + m_list.transform.parent.localPosition.x;

            // Next is recording x position to find which direction this is moving to
            m_currentPositions[i] = gPositionX;
            // Centered means within ±200 of the middle, inclusive. Items are 400 wide, so two can
            // qualify only at exactly ±200, and then the later index wins.
            if (gPositionX <= 200f && gPositionX >= -200f)
            {
                // Sort list using a hundread of Ids
                // We don't have separate costumeId Class
                m_centeredId = m_costumeIds[i];

                // Displaying costume name and description
                m_currentName.text = Text.Get(string.Format("Minion_{0:000}", m_centeredId)).FixForArabic();
                m_currentDescription.text = string.Empty;

                // Scale up the item and check unlockable condition
                goItem.GetComponent<CostumeItem>().ScaleTo(1.8f);
                // The shop key ends in the id padded to three digits, so id 7 gives 007.
                string costumeNameKey = string.Format("sg.lanmenix.rpsrunner.costume{0:000}", m_centeredId);

                ADAppstoreItem adItem = Service.Get<ShopService>().GetItem(costumeNameKey);
                // Checked in order: owned, then sold by the shop, else locked with the button
                // disabled.
                if (Service.Get<ProfileService>().Self.unlockedCostumes.Contains(m_centeredId))
                {
                    // Unlocked:Change button color and find the description of Unlocked
                    m_button.color = Color.white;
                    m_buttonCollider.enabled = true;

                    // Set selected message
                    m_buttonText.text = Text.Get("Costumes_Select").FixForArabic();
                    if (Text.Has(string.Format("Minion_{0:000}_Desc_Unlocked", m_centeredId)))
                    {
                        m_currentDescription.text = Text.Get(string.Format("Minion_{0:000}_Desc_Unlocked", m_centeredId)).FixForArabic();
                    }
                }
                else if (adItem != null)
                {
                    // Can be purchased: change button color and find the description of unlocked
                    m_button.color = Color.white;
                    m_buttonCollider.enabled = true;

                    // Set selected message
                    m_buttonText.text = string.Format("{0} {1}", adItem.formattedPrice, adItem.currencyCode);
                    if (Text.Has(string.Format("Minion_{0:000}_Desc", m_centeredId)))
                    {
                        m_currentDescription.text = Text.Get(string.Format("Minion_{0:000}_Desc", m_centeredId)).FixForArabic();
                    }
                }
                else
                {
                    // Can't be purhcased: change button color, texts
                    // Notify unlockable conditions
                    m_button.color = Color.black;
                    m_buttonCollider.enabled = false;
                    m_buttonText.text = Text.Get("Minion_Butt_Locked").FixForArabic();
                    if (Text.Has(string.Format("Minion_{0:000}_Desc", m_centeredId)))
                    {
                        if (m_centeredId != 102)
                        {
                            m_currentDescription.text = Text.Get(string.Format("Minion_{0:000}_Desc", m_centeredId)).FixForArabic();
                        }
                        else
                        {
                            // Costume 102's description is formatted with the invited-friend count
                            // and 50.
                            m_currentDescription.text = Text.Get(string.Format("Minion_{0:000}_Desc", m_centeredId)).FormatUsing(Service.Get<ProfileService>().Self.friendInvited, 50).FixForArabic();
                        }
                    }
                }
            }
            else
            {
                // Otherwise scale down to the initial size
                goItem.GetComponent<CostumeItem>().ScaleTo(1f);
            }
        }

        // Check the item is changing
        for (int i = 0; i < m_positions.size; ++i)
        {
            // A product below zero means an item's x changed sign between frames, so it crossed
            // the middle. Exactly 0 does not count, and the sound plays at most once per frame.
            if (m_positions[i] * m_currentPositions[i] < 0f)
            {
                Service.Get<SoundService>().Play("CharSelect", 1.0f, SoundOpt.None);
                break;
            }
        }

        // Update current position to position list
        for (int i = 0; i < m_positions.size; ++i)
        {
            // Copied only after the check, so the next frame compares against this one.
            m_positions[i] = m_currentPositions[i];
        }
    }

    #region PopupController

    /// <summary>
    /// The lists are appended to and never cleared, so Init runs once per popup instance. Item
    /// index i shows m_costumeIds[i], in CostumeMap order.
    /// </summary>
    public void Init(MXAction callback, int costumeId = -1)
    {
        m_callback = callback;

        // Create Id list from the costume map
        foreach (var costume in GameStatus.CostumeMap)
        {
            m_costumeIds.Add(costume.Key);

            // Fill position list also
            m_positions.Add(0);
            m_currentPositions.Add(0);
        }

        // Display count
        m_pages.text = string.Format("{0}/{1}", Service.Get<ProfileService>().Self.unlockedCostumes.size, m_costumeIds.size);

        // MXDynamicSize need ids and create items
        m_list.Create(m_costumeIds.size, m_costumeIds, ListType.Horizontal);

        // Find index current costumeId
        int centeredIndex = 0;
        // The id must be in CostumeMap, or IndexOf gives -1.
        if (costumeId == -1)
        {
            centeredIndex = m_costumeIds.IndexOf(Service.Get<ProfileService>().Self.GetCostumeId());
        }
        else
        {
            centeredIndex = m_costumeIds.IndexOf(costumeId);
        }

        // Spring strength for immediate effect
        m_centerOnChild.springStrength = 100;
        // Strength 100 snaps to the item, and 10 is set afterwards for softer later centering.
        m_centerOnChild.CenterOn(m_list.GetItem(centeredIndex).transform);

        // Change spring strength again, so list can align nicely by centering
        m_centerOnChild.springStrength = 10;

        // Hooked only after the first CenterOn.
        m_centerOnChild.onFinished = () => m_finishMoving = true;
    }

    public override void Close()
    {
        CloseWithEvent(m_callback);
    }

    #endregion

    /// <summary>
    /// Called by item
    /// Center to the selected item
    /// </summary>
    public void OnSelected()
    {
        // Each item object's name must be its index as an integer.
        int index = int.Parse(UIEventTrigger.current.name);
        if (m_costumeIds[index] != m_centeredId)
        {
            // Spring strength for immediate effect
            m_centerOnChild.springStrength = 100;
            m_centerOnChild.CenterOn(m_list.GetItem(index).transform);

            // Change spring strength again, so list can align nicely by centering
            m_centerOnChild.springStrength = 10;

            // Force-recenter
            m_finishMoving = false;
        }
    }

    #region Event

    /// <summary>
    /// Called by buy button
    /// Check the item is eqiuped already
    /// </summary>
    public void OnButtonClicked()
    {
        // The costume already worn just closes the popup.
        if (m_centeredId != Service.Get<ProfileService>().Self.GetCostumeId())
        {
            if (Service.Get<ProfileService>().Self.unlockedCostumes.Contains(m_centeredId))
            {
                // Equip costume
                Service.Get<SoundService>().Play(string.Format(Sound.MyMoveVo, 7), 0.7f, SoundOpt.None);
                // The costume is selected and InvalidTrial is called before the local save, so the
                // save holds both changes.
                Service.Get<ProfileService>().Self.selectedCostumeId = m_centeredId;
                Service.Get<ProfileService>().Self.InvalidTrial();
                Service.Get<ProfileService>().SaveProfileLocally();
                CloseWithEvent(m_callback);
            }
            else
            {
                // Buy costume
                string key = string.Format("sg.lanmenix.rpsrunner.costume{0:000}", m_centeredId);
                // On purchase, the item's tint and the page count are refreshed, and Update
                // re-runs to switch the button to Select.
                Service.Get<ShopService>().BuyItem(key, (p) =>
                {
                    m_list.UpdateItem(m_costumeIds.IndexOf(m_centeredId));
                    // The page label shows unlocked count / total, for example 3/12.
                    m_pages.text = string.Format("{0}/{1}", Service.Get<ProfileService>().Self.unlockedCostumes.size, m_costumeIds.size);

                    // Force-recenter
                    m_finishMoving = false;
                });
            }
        }
        else
        {
            // Equip costume
            CloseWithEvent(m_callback);
        }

    }
    #endregion

    #region Debugging Per Costume

    public void OnResetCostumes()
    {
        // Debug actions do nothing on the production server.
        if (Domain.ConnectServer != Domain.ServerType.Production)
        {
            // Delete all unlocked items
            Service.Get<ProfileService>().Self.unlockedCostumes.Clear();
            // A reset still leaves costume 1 unlocked.
            Service.Get<ProfileService>().Self.unlockedCostumes.Add(1);

            // Reset
            m_list.Create(m_costumeIds.size, m_costumeIds, ListType.Horizontal);
            m_pages.text = string.Format("{0}/{1}", Service.Get<ProfileService>().Self.unlockedCostumes.size, m_costumeIds.size);
            m_finishMoving = false;
        }
    }

    public void OnUnlockCostumes()
    {
        if (Domain.ConnectServer != Domain.ServerType.Production)
        {
            if (!Service.Get<ProfileService>().Self.unlockedCostumes.Contains(m_centeredId))
            {
                Service.Get<ProfileService>().Self.unlockedCostumes.Add(m_centeredId);

                // Update
                m_list.UpdateItem(m_costumeIds.IndexOf(m_centeredId));
                m_pages.text = string.Format("{0}/{1}", Service.Get<ProfileService>().Self.unlockedCostumes.size, m_costumeIds.size);
                m_finishMoving = false;
            }
        }
    }

    #endregion
}
