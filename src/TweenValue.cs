using System;
using UnityEngine;

/// <summary>
/// Tweens a plain number from `from` to `to`, handing each value to OnValueChange and, when begun
/// with BeginLabel, writing it into the label through the format.
/// </summary>
public class TweenValue : UITweener
{
    public float from;
    public float to;
    public float value;
    public Action<float> OnValueChange;

    UILabel label;
    string format;

    public static TweenValue Begin(GameObject go, float duration, float from, float to)
    {
        return Make(go, duration, from, to, null, null);
    }

    public static TweenValue BeginLabel(UILabel label, float duration, float from, float to, string format)
    {
        return Make(label.gameObject, duration, from, to, label, format);
    }

    static TweenValue Make(GameObject go, float duration, float from, float to, UILabel label, string format)
    {
        // Reuses the tween already on the object; onFinishAction, method and style stay as they were.
        TweenValue tv = Begin<TweenValue>(go, duration);
        tv.from = from;
        tv.to = to;
        tv.value = from;
        tv.label = label;
        tv.format = format;
        return Settle(tv);
    }

    protected override void Apply(float factor)
    {
        value = from + (to - from) * factor;
        if (OnValueChange != null)
            OnValueChange(value);
        if (label != null)
            label.text = string.Format(format, value);
    }
}
