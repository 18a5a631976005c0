// Stand-in for NGUI's TweenColor: changes the colour of the object's widget over frames.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tween = Begin<TweenColor>(go, duration);
        UIWidget widget = go.GetComponent<UIWidget>();
        tween.from = widget != null ? widget.color : tween.to;
        tween.to = color;
        tween.FinishIfInstant();
        return tween;
    }

    /// <summary>
    /// The factor is not clamped here; NGUI blends with Color.Lerp, which clamps it to 0..1.
    /// </summary>
    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
                from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
    }
}
