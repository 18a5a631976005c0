/*
 * Fills one of three popup layouts with error text, an icon and button labels, and stores the
 * callbacks that the layout's buttons will run. Each setup method turns on exactly one of the
 * three layout roots, turns off the other two, and then writes into that layout's labels and
 * sprites. Icon names come from IconNameMap, keyed by ErrorIconType. OnActionOne and OnActionTwo
 * later read the stored m_actionOne and m_actionTwo, so a setup method must run before a button is
 * pressed. m_dontDestroy is set only by OpenWith. It decides whether a button press closes the
 * popup through the base class's CloseWithEvent, or runs the callback and leaves the popup open.
 */
using System.Collections.Generic;
using UnityExtensions;
using UnityEngine;

public class ErrorPopupController : PopupController
{
    [SerializeField]
    GameObject m_typeOne;

    [SerializeField]
    GameObject m_typeTwo;

    [SerializeField]
    GameObject m_typeThree;

    [SerializeField]
    UILabel m_descTypeOne;

    [SerializeField]
    UISprite m_iconTypeOne;

    [SerializeField]
    UILabel m_titleTypeTwo;

    [SerializeField]
    UILabel m_descTypeTwo;

    [SerializeField]
    UISprite m_iconTypeTwo;

    [SerializeField]
    UISprite m_actionOneIconTwo;

    [SerializeField]
    UILabel m_actionOneTextTwo;

    [SerializeField]
    UILabel m_titleTypeThree;

    [SerializeField]
    UILabel m_descTypeThree;

    [SerializeField]
    UISprite m_iconTypeThree;

    [SerializeField]
    UILabel m_actionOneTextThree;

    [SerializeField]
    UISprite m_actionOneIconThree;

    [SerializeField]
    UILabel m_actionTwoTextThree;

    [SerializeField]
    UISprite m_actionTwoIconThree;

    [SerializeField]
    GameObject m_closeButton;

    /// <summary>
    /// Maps each ErrorIconType to the sprite name that all three layouts use. An icon type not
    /// listed here makes the indexer throw KeyNotFoundException.
    /// </summary>
    Dictionary<ErrorIconType, string> IconNameMap = new Dictionary<ErrorIconType, string>()
    {
    { ErrorIconType.General, "error_1" },
    { ErrorIconType.NoGame, "error_3" },
    { ErrorIconType.NoMoxiToFight, "error_7" },
    { ErrorIconType.NoEnoughGold, "error_5" },
    { ErrorIconType.NoEnoughGem, "error_4" },
    { ErrorIconType.NoEnoughSp, "error_6" },
    { ErrorIconType.NoQuest, "error_8" },
    { ErrorIconType.Connecting, "error_9" },
    { ErrorIconType.Fatal, "error_10" },
    { ErrorIconType.FreePower, "error_11" },
    { ErrorIconType.NoEnoughGoldSp, "error_12" },
    };

    /// <summary>
    /// Callback for the first button. It keeps the value from the last setup call that assigned it
    /// until another setup call replaces it.
    /// </summary>
    MXAction m_actionOne;

    MXAction m_actionTwo;

    /// <summary>
    /// When true, a button press runs its callback without closing the popup.
    /// </summary>
    bool m_dontDestroy;

    /// <summary>
    /// Shows layout two for a shortfall. The description is formatted with brgrrNeeded / 10 and
    /// brgrrNeeded, and the button shows the same quotient. Integer division truncates, so 25 gives
    /// 2 and any value under 10 gives 0.
    /// </summary>
    public void NotEnoughBrgrr(int brgrrNeeded, MXAction action)
    {
        m_typeOne.SetActive(false);
        m_typeTwo.SetActive(true);
        m_typeThree.SetActive(false);

        m_titleTypeTwo.text = Text.Get("Err_No_BrGrrs_Title").FixForArabic();
        m_descTypeTwo.text = Text.Get("Err_No_BrGrrs").FormatUsing(new object[] { brgrrNeeded / 10, brgrrNeeded });
        m_iconTypeTwo.SetSprite(IconNameMap[ErrorIconType.NoEnoughGold]);
        m_actionOneIconTwo.enabled = true;
        // The overflow mode is set before the text so the label's width follows the new number,
        // and the centering below reads that width.
        m_actionOneTextTwo.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_actionOneTextTwo.text = (brgrrNeeded / 10).ToString();
        // Centers the icon and text as one group around x = 0, with a 10-unit gap between them.
        // For a 40-wide icon and 60-wide text, width is 110. The icon's center lands at -55 + 20 =
        // -35 and the text's at -55 + 40 + 10 + 30 = 25.
        float width = m_actionOneIconTwo.width + 10 + m_actionOneTextTwo.width;
        m_actionOneIconTwo.gameObject.SetPositionX(-width / 2 + m_actionOneIconTwo.width / 2f);
        m_actionOneTextTwo.gameObject.SetPositionX(-width / 2 + m_actionOneIconTwo.width + 10 + m_actionOneTextTwo.width / 2f);

        m_actionOne = action;
        m_closeButton.SetActive(true);
    }


    /// <summary>
    /// Shows layout three. The second button shows moxNeeded / 2 next to its icon, centered the
    /// same way as in NotEnoughBrgrr. The first button shows only a text label with its icon
    /// hidden. A moxNeeded of 7 gives 3.
    /// </summary>
    public void NotEnoughMox(int moxNeeded, MXAction actionOne, MXAction actionTwo)
    {
        m_typeOne.SetActive(false);
        m_typeTwo.SetActive(false);
        m_typeThree.SetActive(true);

        m_titleTypeThree.text = Text.Get("Err_No_Mox_Title").FixForArabic();
        m_descTypeThree.text = Text.Get("Err_No_Mox").FormatUsing(new object[] { moxNeeded / 2, moxNeeded });
        m_iconTypeThree.SetSprite(IconNameMap[ErrorIconType.NoEnoughSp]);
        m_actionOneTextThree.text = Text.Get("Err_Button_Ask").FixForArabic();
        m_actionOneIconThree.enabled = false;
        m_actionTwoTextThree.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_actionTwoTextThree.text = (moxNeeded / 2).ToString();
        m_actionTwoIconThree.enabled = true;
        float width = m_actionTwoIconThree.width + 10 + m_actionTwoTextThree.width;
        m_actionTwoIconThree.gameObject.SetPositionX(-width / 2 + m_actionTwoIconThree.width / 2f);
        m_actionTwoTextThree.gameObject.SetPositionX(-width / 2 + m_actionTwoIconThree.width + 10 + m_actionTwoTextThree.width / 2f);

        m_actionOne = actionOne;
        m_actionTwo = actionTwo;
        m_closeButton.SetActive(true);
    }

    /// <summary>
    /// Reuses layout two with a combined cost, brgrrNeeded / 10 + moxNeeded / 2, where each part is
    /// truncated on its own: 25 and 7 give 2 + 3 = 5. The description receives that total plus both
    /// raw amounts.
    /// </summary>
    public void NotEnoughBrgrrAndMox(int brgrrNeeded, int moxNeeded, MXAction action)
    {
        m_typeOne.SetActive(false);
        m_typeTwo.SetActive(true);
        m_typeThree.SetActive(false);

        m_titleTypeTwo.text = Text.Get("Err_No_BrGrrsMox_Title").FixForArabic();
        m_descTypeTwo.text = Text.Get("Err_No_BrGrrs_Mox").FormatUsing(new object[] { brgrrNeeded / 10 + moxNeeded / 2, brgrrNeeded, moxNeeded });
        m_iconTypeTwo.SetSprite(IconNameMap[ErrorIconType.NoEnoughGoldSp]);
        m_actionOneIconTwo.enabled = true;
        m_actionOneTextTwo.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_actionOneTextTwo.text = (brgrrNeeded / 10 + moxNeeded / 2).ToString();
        float width = m_actionOneIconTwo.width + 10 + m_actionOneTextTwo.width;
        m_actionOneIconTwo.gameObject.SetPositionX(-width / 2 + m_actionOneIconTwo.width / 2f);
        m_actionOneTextTwo.gameObject.SetPositionX(-width / 2 + m_actionOneIconTwo.width + 10 + m_actionOneTextTwo.width / 2f);

        m_actionOne = action;
        m_closeButton.SetActive(true);
    }

    /// <summary>
    /// For popupType One, fills layout one with only desc and the icon, ignores title and both
    /// button texts, and always hides the close button. Two adds a title and one text-only button.
    /// Any other value falls through to layout three with two text-only buttons. In layouts two and
    /// three, showClose controls the close button. forceThere is stored for the button handlers.
    /// </summary>
    public void OpenWith(ErrorPopupType popupType, ErrorIconType iconType, string desc, string title = "", string actionOneText = "CANCEL", string actionTwoText = "OK", MXAction actionOne = null, MXAction actionTwo = null, bool showClose = false, bool forceThere = false)
    {
        if (popupType == ErrorPopupType.One)
        {
            m_typeOne.SetActive(true);
            m_typeTwo.SetActive(false);
            m_typeThree.SetActive(false);
            m_descTypeOne.text = desc;
            m_iconTypeOne.spriteName = IconNameMap[iconType];

            m_actionOne = actionOne;
            m_closeButton.SetActive(false);
        }
        else if (popupType == ErrorPopupType.Two)
        {
            m_typeOne.SetActive(false);
            m_typeTwo.SetActive(true);
            m_typeThree.SetActive(false);

            m_titleTypeTwo.text = title;
            m_descTypeTwo.text = desc;
            m_iconTypeTwo.spriteName = IconNameMap[iconType];
            m_actionOneTextTwo.text = actionOneText;
            m_actionOneIconTwo.enabled = false;
            m_actionOne = actionOne;
            m_closeButton.SetActive(showClose);
        }
        else
        {
            m_typeOne.SetActive(false);
            m_typeTwo.SetActive(false);
            m_typeThree.SetActive(true);

            m_titleTypeThree.text = title;
            m_descTypeThree.text = desc;
            m_iconTypeThree.SetSprite(IconNameMap[iconType]);
            m_actionOneTextThree.text = actionOneText;
            m_actionTwoTextThree.text = actionTwoText;
            m_actionOneIconThree.enabled = false;
            m_actionTwoIconThree.enabled = false;

            m_actionOne = actionOne;
            m_actionTwo = actionTwo;
            m_closeButton.SetActive(showClose);
        }

        m_dontDestroy = forceThere;
    }

    /// <summary>
    /// With m_dontDestroy set, plays the click sound itself and runs m_actionOne while the popup
    /// stays open. Otherwise CloseWithEvent plays the sound, runs the close transition and only
    /// then invokes the callback.
    /// </summary>
    public void OnActionOne()
    {
        if (m_dontDestroy)
        {
            Service.Get<SoundService>().Play(Sound.ClickButton);
            DelegateExtensions.InvokeEvent(m_actionOne);
        }
        else
        {
            CloseWithEvent(m_actionOne);
        }
    }

    /// <summary>
    /// Same as OnActionOne but for m_actionTwo, which only NotEnoughMox and the layout-three branch
    /// of OpenWith assign.
    /// </summary>
    public void OnActionTwo()
    {
        if (m_dontDestroy)
        {
            Service.Get<SoundService>().Play(Sound.ClickButton);
            DelegateExtensions.InvokeEvent(m_actionTwo);
        }
        else
        {
            CloseWithEvent(m_actionTwo);
        }
    }
}
