/*
 * Language picker popup that builds one cloned item per entry of Text.LanguageDisplayMap, names
 * each clone after its language code, and lays the clones out in a three-column grid. Selecting an
 * item reads that name back, sets the language, tears down the top bar and reloads the scene so
 * text appears in the new language.
 */
using UnityEngine;

public class LanguagePanel : PopupController
{

    BetterList<GameObject> m_languageObjs = new BetterList<GameObject>();

    [SerializeField]
    GameObject m_template;

    void Awake()
    {
        m_template.SetActive(false);

        // A clone is reused when m_languageObjs already holds one for this index; otherwise a new
        // one is made from the hidden template. In Awake the list starts empty, so every entry is
        // cloned.
        int index = 0;
        foreach (var itemPair in Text.LanguageDisplayMap)
        {
            GameObject languageObj = null;
            if (index <= m_languageObjs.size - 1)
            {
                languageObj = m_languageObjs[index];
            }
            else
            {
                languageObj = GameObject.Instantiate(m_template);
                languageObj.transform.parent = m_template.transform.parent;
                languageObj.transform.localScale = Vector3.one;
                m_languageObjs.Add(languageObj);
            }

            languageObj.SetActive(true);

            languageObj.name = itemPair.Key;
            // Columns sit at x = -500, 0 and 500, and rows step down 160 from y = 40. Index 4 goes
            // to column 1, row 1, at (0, -120).
            languageObj.transform.localPosition = new Vector3(-500 + 500 * (index % 3), 40 - 160 * (index / 3), 0);
            languageObj.GetComponent<LanguageItem>().SetLanuauge(itemPair.Key);

            index++;
        }
    }

    public void OnSelect()
    {
        // The clicked object's name is the language code assigned in Awake, so renaming the clones
        // changes what is passed to Text.SetLanguage.
        var languageName = UIEventTrigger.current.gameObject.name;
        Text.SetLanguage(languageName);
        Service.Get<PopupService>().Topbar.SelfDestroy();
        Service.Get<SceneService>().RefreshCurrentScene();
    }
}
