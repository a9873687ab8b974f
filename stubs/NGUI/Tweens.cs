// Stand-in for the NGUI widget kit: tweens that move, scale, colour and fade objects on the engine's simulated clock.
using UnityEngine;

// onFinishAction is this program's own: called once when a Once tween ends; Begin keeps it, method and style.
public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float duration = 1f;
    public float tweenFactor;
    public System.Action onFinishAction;
    float dir = 1f;

    // Restarts the tween of that type already on the object, or adds one.
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T t = go.GetComponent<T>();
        if (t == null) t = go.AddComponent<T>();
        // NGUI's own Begin also sets style back to Once and clears its finish callbacks.
        t.duration = duration;
        t.tweenFactor = 0f;
        t.dir = 1f;
        t.enabled = true;
        return t;
    }

    // With no duration the end value is set at once and the tween stays off, with no callback.
    protected static T Settle<T>(T t) where T : UITweener
    {
        if (t.duration <= 0f)
        {
            t.tweenFactor = 1f;
            t.Apply(1f);
            t.enabled = false;
        }
        return t;
    }

    protected abstract void Apply(float factor);

    void Update()
    {
        // This steps by Time.deltaTime, so the time scale slows or stops these tweens; NGUI tweens
        // ignore the time scale by default.
        tweenFactor += dir * (duration > 0f ? Time.deltaTime / duration : 1f);
        if (style == Style.Loop)
        {
            if (tweenFactor > 1f) tweenFactor -= (int)tweenFactor;
        }
        else if (style == Style.PingPong)
        {
            if (tweenFactor > 1f) { tweenFactor = Mathf.Clamp01(2f - tweenFactor); dir = -1f; }
            else if (tweenFactor < 0f) { tweenFactor = Mathf.Clamp01(-tweenFactor); dir = 1f; }
        }
        else if (tweenFactor >= 1f)
        {
            tweenFactor = 1f;
            Apply(1f);
            enabled = false;
            onFinishAction?.Invoke();
            return;
        }
        Apply(Ease(tweenFactor));
    }

    float Ease(float f)
    {
        const float quarter = Mathf.PI * 0.5f;
        switch (method)
        {
            case Method.EaseIn: return 1f - Mathf.Cos(f * quarter);
            case Method.EaseOut: return Mathf.Sin(f * quarter);
            case Method.EaseInOut: return 0.5f - 0.5f * Mathf.Cos(f * Mathf.PI);
            case Method.BounceIn: return 1f - Bounce(1f - f);
            case Method.BounceOut: return Bounce(f);
            default: return f;
        }
    }

    // Four falling hops, each lower than the one before.
    static float Bounce(float f)
    {
        const float k = 7.5625f, s = 2.75f;
        if (f < 1f / s) return k * f * f;
        if (f < 2f / s) { f -= 1.5f / s; return k * f * f + 0.75f; }
        if (f < 2.5f / s) { f -= 2.25f / s; return k * f * f + 0.9375f; }
        f -= 2.625f / s;
        return k * f * f + 0.984375f;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition t = Begin<TweenPosition>(go, duration);
        t.from = t.transform.localPosition;
        t.to = pos;
        return Settle(t);
    }

    protected override void Apply(float f) => transform.localPosition = from + (to - from) * f;
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale t = Begin<TweenScale>(go, duration);
        t.from = t.transform.localScale;
        t.to = scale;
        return Settle(t);
    }

    protected override void Apply(float f) => transform.localScale = from + (to - from) * f;
}

// Colours the widget on the object, else its SpriteRenderer.
public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;

    public Color value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.color;
            SpriteRenderer s = GetComponent<SpriteRenderer>();
            return s != null ? s.color : Color.white;
        }
        set
        {
            // Only a widget or a SpriteRenderer takes the colour; NGUI's TweenColor also colours a
            // Light or a renderer's material.
            UIWidget w = GetComponent<UIWidget>();
            SpriteRenderer s = GetComponent<SpriteRenderer>();
            if (w != null) w.color = value;
            else if (s != null) s.color = value;
        }
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor t = Begin<TweenColor>(go, duration);
        t.from = t.value;
        t.to = color;
        return Settle(t);
    }

    protected override void Apply(float f) => value = Color.Lerp(from, to, f);
}

// Fades the widget or panel on the object, else the active widgets below it, else its SpriteRenderer.
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    public float value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            UIPanel p = GetComponent<UIPanel>();
            if (p != null) return p.alpha;
            UIWidget[] all = GetComponentsInChildren<UIWidget>();
            if (all.Length > 0) return all[0].alpha;
            SpriteRenderer s = GetComponent<SpriteRenderer>();
            return s != null ? s.color.a : 1f;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            UIPanel p = GetComponent<UIPanel>();
            UIWidget[] all = GetComponentsInChildren<UIWidget>();
            SpriteRenderer s = GetComponent<SpriteRenderer>();
            if (w != null) w.alpha = value;
            else if (p != null) p.alpha = value;
            else if (all.Length > 0) foreach (UIWidget c in all) c.alpha = value;
            else if (s != null) { Color c = s.color; c.a = value; s.color = c; }
        }
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha t = Begin<TweenAlpha>(go, duration);
        t.from = t.value;
        t.to = alpha;
        return Settle(t);
    }

    protected override void Apply(float f) => value = from + (to - from) * f;
}
