/*
 * Base for popups that handles closing them. Both close paths play a click sound and start
 * CloseCoroutine, which plays the closing animation, removes the top popup through PopupService
 * and then optionally runs a callback. Close is virtual and by default closes without any
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityExtensions;
using UnityEngine;

public class PopupController : MonoBehaviour
{
    public virtual void Close()
    {
        CloseWithoutEvent();
    }

    public virtual void CloseWithEvent(MXAction closeCallback, string animationName = "")
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        this.StartTask(CloseCoroutine(true, closeCallback, animationName));
    }

    public void CloseWithoutEvent(string animationName = "")
    {
        Service.Get<SoundService>().Play(Sound.ClickButton);
        this.StartTask(CloseCoroutine(false, null, animationName));
    }

    /// <summary>
    /// The animation runs only if one is assigned and not already playing; otherwise the popup is
    /// removed at once without waiting. An empty animationName plays the current clip in reverse;
    /// any other value plays the named clip. The callback runs after the popup is removed, and only
    /// when withCalback is true.
    /// </summary>
    protected IEnumerator CloseCoroutine(bool withCalback = false, MXAction callbackAction = null, string animationName = "")
    {
        if (m_transition != null && !m_transition.isPlaying)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                m_transition.Reverse();
            }
            else
            {
                m_transition.Play(animationName);
            }
            yield return m_transition.PlayAnimationToEnd();
        }

        Service.Get<PopupService>().CloseTopestPopup(false);

        if (withCalback)
        {
            callbackAction.InvokeEvent();
        }
    }

    [SerializeField]
    protected Animation m_transition;
}
