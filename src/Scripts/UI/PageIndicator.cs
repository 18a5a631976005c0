/*
 * Shows a row of page dots built from a template sprite, reusing dots across calls and creating
 * more only when a count needs them. SetCount lays out and enables pageCount dots, hides any
 * extras and selects the first; SetPage marks one dot selected and the rest unselected.
 */
using UnityEngine;
using UnityExtensions;

public class PageIndicator : MonoBehaviour
{
    [SerializeField] private UISprite m_indicatorTemplate;
    
    private BetterList<UISprite> m_indicators = new BetterList<UISprite>();
    private int m_pageCount;

    void Awake()
    {
        m_indicators.Add(m_indicatorTemplate);
    }


    public void SetCount(int pageCount)
    {
        m_pageCount = pageCount;

        // The row width is every dot plus an 80-unit gap between neighbours: 3 dots of width 20
        // give 80*2 + 60 = 220.
        int width = 80 * (pageCount - 1) + m_indicatorTemplate.width * pageCount;
        
        for(int i = 0; i < pageCount; i++)
        {
            UISprite newIndicator = null;

            if(i > m_indicators.size - 1)
            {
                newIndicator = Instantiate(m_indicatorTemplate);
                newIndicator.transform.parent = transform;
                newIndicator.transform.localPosition = Vector3.zero;
                newIndicator.transform.localScale = Vector3.one;

                m_indicators.Add(newIndicator);
            }

            m_indicators[i].enabled = true;
            // With width 220 and integer division, dot i is placed at -110 + 100*i.
            m_indicators[i].transform.localPosition = new Vector3(-width / 2 + (80 + m_indicatorTemplate.width) * i, 0f, 0f);
        }

        for(int i = pageCount; i < m_indicators.size; i++)
        {
            m_indicators[i].enabled = false;
        }

        SetPage(0);
    }


    public void SetPage(int page)
    {
        for(int i = 0; i < m_pageCount; i ++)
        {
            if(page == i)
            {
                m_indicators[i].SetSprite("page_selected");
            }
            else
            {
                m_indicators[i].SetSprite("page_unselected");
            }
        }
    }

}
