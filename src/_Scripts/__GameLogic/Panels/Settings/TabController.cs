/*
 * Base for a tab's content: Init records the tab's index, and Refresh, empty here, is called by
 * the owning panel when the tab is shown.
 */
using UnityExtensions;
using UnityEngine;

public class TabController : MonoBehaviour
{
    protected int m_tabIndex;

    public virtual void Init(object dataList, int tabIndex)
    {
        m_tabIndex = tabIndex;
    }

    public virtual void Refresh()
    {
    }
}
