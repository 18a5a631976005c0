// Stand-in for NGUI's UITweener: animates a value from `from` to `to` over `duration` seconds of frames
// (Time.deltaTime, linear); Once disables itself at the end, Loop starts over.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop }

    public Style style = Style.Once;
    public float duration = 1f;

    private float m_factor;

    /// <summary>Shared part of the subclasses' Begin: adds or reuses the tweener and restarts it.</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (tween == null) tween = go.AddComponent<T>();
        tween.style = Style.Once;
        tween.duration = duration;
        tween.m_factor = 0f;
        tween.enabled = true;
        return tween;
    }

    /// <summary>Applies the value at this point of the way (0 = from, 1 = to).</summary>
    protected abstract void OnUpdate(float factor);

    /// <summary>Ends at once, on the target, when the duration is not positive (as NGUI does).</summary>
    protected void FinishIfInstant()
    {
        if (duration > 0f) return;
        OnUpdate(1f);
        enabled = false;
    }

    private void Update()
    {
        // Uses scaled time, so tweens stop at timeScale 0, unlike NGUI's tweeners, which ignore
        // time scale by default.
        m_factor += duration > 0f ? Time.deltaTime / duration : 1f;
        if (m_factor < 1f)
        {
            OnUpdate(m_factor);
        }
        else if (style == Style.Loop)
        {
            m_factor -= (float)System.Math.Floor(m_factor);
            OnUpdate(m_factor);
        }
        else
        {
            OnUpdate(1f);
            enabled = false;
        }
    }
}
