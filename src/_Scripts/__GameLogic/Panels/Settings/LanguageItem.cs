/*
 * Shows one language entry: an icon whose sprite name is "icon_" plus the language code, the
 * display name from Text.LanguageDisplayMap, and a selection mark that SetSelected turns on or
 * off.
 */
using UnityEngine;
using ArabicSupport;

public class LanguageItem : MonoBehaviour {

    [SerializeField]
    UISprite m_languageIcon;

    [SerializeField]
    UILabel m_languageText;
    [SerializeField]
    UISprite m_languageSelection;

    public void SetLanuauge(string languageFormat)
    {
        m_languageIcon.spriteName = string.Format("icon_{0}", languageFormat);

        // Only the "ar" entry is passed through ArabicFixer.Fix before display; every other code
        // shows its display name unchanged.
        if (languageFormat == "ar")
        {
            m_languageText.text = ArabicFixer .Fix( Text.LanguageDisplayMap[languageFormat] ,false,false );
        }
        else
        {
            m_languageText.text = Text.LanguageDisplayMap[languageFormat];
        }
    }

    public void SetSelected(bool select)
    {
        m_languageSelection.enabled = select;
    }

	
}
