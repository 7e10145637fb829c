// Stand-in for the NGUI UI kit's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale, TweenRotation) and EventDelegate: a working replacement that moves each value over frames and calls the finished handlers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;
    MonoBehaviour mTarget;
    string mMethodName;

    EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    // A handler wired as in the inspector: a public method without parameters, called by name.
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }

    public void Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return;
        }
        if (mTarget == null) return;
        // Only a method with no parameters is found; a method that takes parameters, which NGUI's
        // EventDelegate can also call, leaves method null and the delegate creation throws.
        MethodInfo method = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        ((Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, method))();
    }

    public static void Execute(List<EventDelegate> list)
    {
        // Every entry runs and stays in the list, and a null entry throws; NGUI's Execute skips
        // null entries and removes one-shot delegates after calling them.
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }
}

public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;
    int mDirection = 1;
    bool mStarted;
    float mDelayLeft;

    public float tweenFactor
    {
        get { return mFactor; }
        set { mFactor = Mathf.Clamp01(value); }
    }

    protected virtual void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            return;
        }
        mFactor = duration > 0f ? mFactor + delta / duration * mDirection : (mDirection > 0 ? 1f : 0f);
        if ((mDirection > 0 && mFactor >= 1f) || (mDirection < 0 && mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else
        {
            OnUpdate(mFactor);
        }
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1 : -1;
        if (!enabled)
        {
            enabled = true;
            mStarted = false;
        }
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    // Back to the start of the current direction: factor 0 going forward, 1 going in reverse.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0 ? 1f : 0f;
        OnUpdate(mFactor);
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        onFinished.Add(new EventDelegate(del));
    }

    public void AddOnFinished(EventDelegate del)
    {
        onFinished.Add(del);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    float mAlpha = 1f;

    // The alpha of the widget or panel on this object, or the tween's own when it has none.
    public float value
    {
        get
        {
            UIRect rect = GetComponent<UIRect>();
            return rect != null ? rect.alpha : mAlpha;
        }
        set
        {
            UIRect rect = GetComponent<UIRect>();
            if (rect != null) rect.alpha = value;
            else mAlpha = value;
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor)
    {
        value = Vector3.Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor)
    {
        value = Vector3.Lerp(from, to, factor);
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value
    {
        get { return transform.localRotation; }
        set { transform.localRotation = value; }
    }

    // Each Euler angle moves on its own, so a turn from 0 to 180 passes through 90.
    protected override void OnUpdate(float factor)
    {
        value = Quaternion.Euler(Vector3.Lerp(from, to, factor));
    }
}
