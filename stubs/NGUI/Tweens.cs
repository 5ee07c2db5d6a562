// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition): Begin sets the target; a
// zero duration applies it at once, otherwise each Update moves on by the unscaled frame time.
using UnityEngine;

/// <summary>
/// Unlike NGUI's UITweener, this stub has no delay, looping styles or onFinished callbacks; a tween
/// plays once.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    private float mDuration;
    private float mFactor;

    internal void Play(float duration)
    {
        mDuration = duration;
        mFactor = 0f;
        enabled = true;
        if (duration <= 0f)
        {
            Finish();
        }
    }

    void Update()
    {
        mFactor += mDuration > 0f ? RealTime.deltaTime / mDuration : 1f;
        if (mFactor >= 1f)
        {
            Finish();
        }
        else
        {
            Sample(mFactor);
        }
    }

    private void Finish()
    {
        mFactor = 1f;
        Sample(1f);
        enabled = false;
    }

    internal abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
    private float mFrom;
    private float mTo;

    // The alpha of the widget or panel on this GameObject.
    private float value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                return widget.color.a;
            }
            UIPanel panel = GetComponent<UIPanel>();
            return panel != null ? panel.alpha : 1f;
        }
        set
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                Color c = widget.color;
                c.a = value;
                widget.color = c;
            }
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.alpha = value;
            }
        }
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = go.GetComponent<TweenAlpha>();
        if (comp == null)
        {
            comp = go.AddComponent<TweenAlpha>();
        }
        comp.mFrom = comp.value;
        comp.mTo = alpha;
        comp.Play(duration);
        return comp;
    }

    internal override void Sample(float factor)
    {
        value = NGUIMath.Lerp(mFrom, mTo, factor);
    }
}

public class TweenPosition : UITweener
{
    private Vector3 mFrom;
    private Vector3 mTo;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = go.GetComponent<TweenPosition>();
        if (comp == null)
        {
            comp = go.AddComponent<TweenPosition>();
        }
        comp.mFrom = go.transform.localPosition;
        comp.mTo = pos;
        comp.Play(duration);
        return comp;
    }

    internal override void Sample(float factor)
    {
        transform.localPosition = new Vector3(NGUIMath.Lerp(mFrom.x, mTo.x, factor),
            NGUIMath.Lerp(mFrom.y, mTo.y, factor), NGUIMath.Lerp(mFrom.z, mTo.z, factor));
    }
}
