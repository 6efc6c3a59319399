// Stand-in for the NGUI interface library: tweens that move a value from `from` to `to` over the engine's Time.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tweens. While enabled, Update advances the factor by deltaTime / duration (after delay) and
/// samples the value; Once stops at the end, disables itself and runs onFinished; Loop and PingPong repeat.
/// </summary>
public abstract partial class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;
    public int tweenGroup = 0;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mTime;
    float mStartTime;
    float mDuration = -1f;
    float mAmountPerDelta = 1000f;
    float mFactor;
    bool mValuesTaken;

    /// <summary>Change of the factor per second; negative while playing in reverse.</summary>
    public float amountPerDelta
    {
        get
        {
            if (duration == 0f) return 1000f * Mathf.Sign(mAmountPerDelta);
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(1f / duration) * Mathf.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }

    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    public bool isPlayingForward { get { return amountPerDelta >= 0f; } }

    protected void Update()
    {
        Advance(ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
    }

    /// <summary>One step of deltaTime seconds.</summary>
    public void Advance(float delta)
    {
        if (!enabled) return;
        TakeValues();
        mTime += delta;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = mTime + delay;
        }
        if (mTime < mStartTime) return;
        float step = amountPerDelta * delta;
        mFactor += step;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            else if (mFactor < 0f) mFactor += 1f - Mathf.Floor(mFactor + 1f);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
        }
        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            UITweener before = current;
            current = this;
            try { EventDelegate.Execute(onFinished); }
            finally { current = before; }
        }
        else Sample(mFactor, false);
    }

    /// <summary>Applies the value at a factor 0..1 through the easing method.</summary>
    public void Sample(float factor, bool isFinished)
    {
        TakeValues();
        float val = Mathf.Clamp01(factor);
        // Unlike NGUI, no animationCurve is applied and there are no bounce methods, so only these
        // three curves reshape the factor.
        switch (method)
        {
            case Method.EaseIn: val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val)); break;
            case Method.EaseOut: val = Mathf.Sin(0.5f * Mathf.PI * val); break;
            case Method.EaseInOut: val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI); break;
        }
        OnUpdate(val, isFinished);
    }

    public void Play() { Play(true); }
    public void PlayForward() { Play(true); }

    /// <summary>Plays towards `to` (forward) or back towards `from`, from the current factor.</summary>
    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        // NGUI steps the tween once right after enabling it. Here nothing moves until the next
        // Update or Advance.
        enabled = true;
    }

    /// <summary>Back to the start of the current direction (factor 0 forward, 1 reverse), sampled at once.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>A tween whose from and to were never set (both at their default) takes the object's current value for both.</summary>
    void TakeValues()
    {
        if (mValuesTaken) return;
        mValuesTaken = true;
        if (IsUnset()) { SetStartToCurrentValue(); SetEndToCurrentValue(); }
    }

    protected abstract bool IsUnset();
    public abstract void SetStartToCurrentValue();
    public abstract void SetEndToCurrentValue();
    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>Adds (or reuses) a tween on the object, set to run from its current state over duration.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        // NGUI passes over a tween whose tweenGroup is not zero and adds a fresh one. This stub
        // reuses the first tween of the type whatever its group.
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mValuesTaken = true;
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
        comp.style = Style.Once;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }
}

/// <summary>Fades the alpha of the widget or panel on its object.</summary>
public partial class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIRect mRect;

    UIRect rect { get { if (mRect == null) mRect = GetComponent<UIRect>(); return mRect; } }

    public float value
    {
        get { return rect != null ? rect.alpha : 1f; }
        set { if (rect != null) rect.alpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
    protected override bool IsUnset() { return from == 1f && to == 1f; }
    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

/// <summary>Moves the object's local position.</summary>
public partial class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace = false;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
    protected override bool IsUnset() { return from == Vector3.zero && to == Vector3.zero; }
    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

/// <summary>Scales the object's local scale.</summary>
public partial class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
    protected override bool IsUnset() { return from == Vector3.one && to == Vector3.one; }
    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

/// <summary>Turns the object's local rotation between two sets of Euler angles.</summary>
public partial class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value
    {
        get { return transform.localRotation; }
        set { transform.localRotation = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Quaternion.Euler(new Vector3(
            Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
    }
    protected override bool IsUnset() { return from == Vector3.zero && to == Vector3.zero; }
    public override void SetStartToCurrentValue() { from = value.eulerAngles; }
    public override void SetEndToCurrentValue() { to = value.eulerAngles; }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = Begin<TweenRotation>(go, duration);
        comp.from = comp.value.eulerAngles;
        comp.to = rot.eulerAngles;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

/// <summary>Tints the widget on its object.</summary>
public partial class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    UIWidget mWidget;

    UIWidget widget { get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget; } }

    public Color value
    {
        get { return widget != null ? widget.color : Color.white; }
        set { if (widget != null) widget.color = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }
    protected override bool IsUnset() { return from == Color.white && to == Color.white; }
    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}
