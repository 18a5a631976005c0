/*
 * Panel that shows one of several tabs at a time and closes itself as a popup. m_currentTab
 * selects the tab. SetTab activates and refreshes only that tab, and SetTabButton makes its button
 * look pressed and unclickable. Switches started by SelectTab or SetTabTo run SetTabCoroutine, and
 * m_switching rejects new requests until that coroutine finishes. m_tabButtons needs at least as
 * many entries as m_tabs, since SetTabButton indexes it up to the tab count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityExtensions;
using UnityEngine;


public class TabPanelController : MonoBehaviour
{
    protected int m_currentTab;

    [SerializeField]
    protected GameObject[] m_tabButtons;

    [SerializeField]
    protected TabController[] m_tabs;

    [SerializeField]
    protected Animation m_tabTransition;

    [SerializeField]
    protected Animation m_transition;

    protected MXAction m_setTabCallback;

    /// <summary>
    /// Static callback shared by all panels, raised only when a panel closes through
    /// CloseWithEvent.
    /// </summary>
    public static MXAction OnClosed;

    protected MXAction m_onTransitionIn;

    protected MXAction m_onTransitionOut;

    protected virtual void Start()
    {
        Service.Get<SoundService>().Play(Sound.ChainDown);
    }

    public virtual void Init(int tabIndex = 0)
    {
    }

    /// <summary>
    /// A value of -1 keeps the current tab; any other value switches to that tab immediately
    /// without a transition. m_setTabCallback runs afterwards in both cases.
    /// </summary>
    public virtual void Refresh(int tab = -1)
    {
        if (tab != -1)
        {
            m_currentTab = tab;
        }
        SetTab();
        SetTabButton();
        m_setTabCallback.InvokeEvent();
    }

    public void Close()
    {
        CloseWithEvent();
    }

    public void CloseWithEvent(MXAction callback = null)
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        this.StartTask(CloseCoroutine(true, callback));
    }

    public void CloseWithoutEvent()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        this.StartTask(CloseCoroutine());
    }

    /// <summary>
    /// The tab index comes from the name of the clicked trigger's GameObject, so each tab button
    /// must be named with its index, such as "2"; int.Parse throws on any other name. The click
    /// sound plays even when a switch is already running and the request is dropped.
    /// </summary>
    public virtual void SelectTab()
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        if (m_switching)
        {
            return;
        }

        D.Log("Try to switch tab!");

        m_currentTab = int.Parse(UIEventTrigger.current.name);
        m_switching = true;
        this.StartTask(SetTabCoroutine());
    }

    /// <summary>
    /// Set when a switch starts and cleared at the end of SetTabCoroutine. While it is true,
    /// SelectTab and SetTabTo do nothing.
    /// </summary>
    protected bool m_switching;

    public void SetTabTo(int tab)
    {
        if (m_switching)
        {
            return;
        }
        m_currentTab = tab;
        m_switching = true;
        this.StartTask(SetTabCoroutine());
    }

    protected void SetTab()
    {
        for (int i = 0, l = m_tabs.Length; i < l; ++i)
        {
            m_tabs[i].gameObject.SetActive(i == m_currentTab);
            if (i == m_currentTab)
            {
                m_tabs[i].Refresh();
            }
        }
    }

    protected void SetTabButton()
    {
        for (int i = 0, l = m_tabs.Length; i < l; ++i)
        {
            m_tabButtons[i].GetComponentInChildren<UISprite>().depth = i == m_currentTab ? 2 : 0;
            m_tabButtons[i].GetComponent<BoxCollider>().enabled = !(i == m_currentTab);
            m_tabButtons[i].GetComponent<UIButton>().SetState(i == m_currentTab ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal, true);
        }
    }

    /// <summary>
    /// The buttons update first so the new tab looks selected during the outgoing animation. The
    /// old content plays the tab transition in reverse, the tabs swap, and after a 0.01-second wait
    /// the transition is reset and played forward. Without a tab transition, only the swap and the
    /// wait happen.
    /// </summary>
    IEnumerator SetTabCoroutine()
    {
        SetTabButton();
        if (m_tabTransition != null)
        {
            m_onTransitionIn.InvokeEvent();
            m_tabTransition.Reverse();
            yield return m_tabTransition.PlayAnimationToEnd();
        }
        SetTab();
        yield return new WaitForSeconds(0.01f);
        if (m_tabTransition != null)
        {
            m_onTransitionOut.InvokeEvent();
            m_tabTransition.Reset();
            m_tabTransition.Play();
            yield return m_tabTransition.PlayAnimationToEnd();
        }
        m_setTabCallback.InvokeEvent();
        m_switching = false;
    }

    /// <summary>
    /// OnClosed runs only on the CloseWithEvent path, after the popup is removed, and the per-call
    /// callback runs after it.
    /// </summary>
    IEnumerator CloseCoroutine(bool withCalback = false, MXAction callbackAction = null)
    {
        Service.Get<SoundService>().Play(Sound.ChainUp);
        if (m_transition != null)
        {
            m_transition.Reverse();
            yield return m_transition.PlayAnimationToEnd();
        }

        Service.Get<PopupService>().CloseTopestPopup(false);

        if (withCalback)
        {
            OnClosed.InvokeEvent();
        }

        callbackAction.InvokeEvent();
    }
}
