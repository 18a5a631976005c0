using UnityEngine;

public class LanguagePanel : PopupController
{

    BetterList<GameObject> m_languageObjs = new BetterList<GameObject>();

    [SerializeField]
    GameObject m_template;

    void Awake()
    {
        m_template.SetActive(false);

        int z = 0;
        foreach (var itemPair in Text.LanguageDisplayMap)
        {
            GameObject mobj = null;
            if (z <= m_languageObjs.size - 1)
            {
                mobj = m_languageObjs[z];
            }
            else
            {
                mobj = (GameObject)GameObject.Instantiate(m_template);
                mobj.transform.parent = m_template.transform.parent;
                mobj.transform.localScale = Vector3.one;
                m_languageObjs.Add(mobj);
            }

            mobj.SetActive(true);

            mobj.name = itemPair.Key;
            mobj.transform.localPosition = new Vector3(-500 + 500 * (z % 3), 40 - 160 * (z / 3), 0);
            mobj.GetComponent<LanguageItem>().SetLanuauge(itemPair.Key);

            z++;
        }
    }

    public void OnSelect()
    {
        var languageName = UIEventTrigger.current.gameObject.name;
        Text.SetLanguage(languageName);
        Service.Get<PopupService>().Topbar.SelfDestroy();
        Service.Get<SceneService>().RefreshCurrentScene();
    }
}
