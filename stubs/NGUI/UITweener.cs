// Stand-in for NGUI (Tasharen's UI package): UITweener and the tweens the scripts use (TweenAlpha,
// TweenPosition, TweenScale). Nothing animates over frames: a playing tween jumps to its end, then,
// as NGUI does when a tween ends, it disables itself and runs onFinished. A looping tween (style
// Loop or PingPong) never ends: it stays enabled at its end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    /// <summary>The tween whose onFinished is running.</summary>
    public static UITweener current;

    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mForward = true;

    /// <summary>Plays to the end of the current direction: forward ends at 'to', reverse at 'from'.</summary>
    void Update()
    {
        Sample(mForward ? 1f : 0f, true);
        if (style != Style.Once) return;
        enabled = false;
        UITweener before = current;
        current = this;
        EventDelegate.Execute(onFinished);
        current = before;
    }

    /// <summary>Plays forward or in reverse, straight to that end.</summary>
    public void Play(bool forward)
    {
        mForward = forward;
        if (!enabled) enabled = true;
        Update();
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    /// <summary>Back to the start of the current direction; an enabled tween then plays straight
    /// through to its end, as it would over the next frames.</summary>
    public void ResetToBeginning()
    {
        Sample(mForward ? 0f : 1f, false);
        if (enabled) Update();
    }

    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>The tween of that type on the object (added if missing), set to play once, forward,
    /// over the duration; the caller sets its ends and calls Play.</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.mForward = true;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }
}

/// <summary>Fades the widget or panel on the object.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIRect mRect;

    public float value
    {
        get
        {
            if (mRect == null) mRect = GetComponent<UIRect>();
            return mRect != null ? mRect.alpha : 1f;
        }
        set
        {
            if (mRect == null) mRect = GetComponent<UIRect>();
            if (mRect != null) mRect.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        comp.Play(true);
        return comp;
    }
}

/// <summary>Moves the object's local position.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get => transform.localPosition;
        set => transform.localPosition = value;
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        comp.Play(true);
        return comp;
    }
}

/// <summary>Scales the object.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get => transform.localScale;
        set => transform.localScale = value;
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}
