// Stand-in for NGUI's tweeners (UITweener, TweenPosition/Alpha/Scale/Rotation) and TypewriterEffect: they run on engine frames.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float delay, duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float m_factor, m_wait;
    bool m_started;

    protected abstract void Sample(float factor);

    // Waits out the delay, then moves the factor by real frame time over the duration; at its end it stops and calls onFinished
    void Update()
    {
        float dt = Time.unscaledDeltaTime;
        if (!m_started)
        {
            m_started = true;
            m_wait = delay;
        }
        if (m_wait > 0f)
        {
            m_wait -= dt;
            return;
        }
        // NGUI's tweener can also loop or ping-pong and ease along an animation curve, but this
        // stub always plays once, in a straight line, on unscaled time.
        m_factor = Mathf.Clamp01(m_factor + (duration > 0f ? dt / duration : 1f));
        Sample(m_factor);
        if (m_factor >= 1f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    public void PlayForward() { enabled = true; }

    public void ResetToBeginning()
    {
        m_started = false;
        m_factor = 0f;
        Sample(0f);
    }

    public void SetOnFinished(EventDelegate.Callback call) { EventDelegate.Set(onFinished, call); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void Sample(float f) { transform.localPosition = Vector3.LerpUnclamped(from, to, f); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void Sample(float f) { transform.localScale = Vector3.LerpUnclamped(from, to, f); }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;

    protected override void Sample(float f) { transform.localRotation = Quaternion.Euler(Vector3.LerpUnclamped(from, to, f)); }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void Sample(float f)
    {
        UIRect r = GetComponent<UIRect>();
        if (r != null)
            r.alpha = from + (to - from) * f;
    }
}

// Shows the label's text a character at a time, charsPerSecond in real time; new text on the label starts it again
public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;

    string m_full, m_shown;
    float m_time;

    public void ResetToBeginning() { m_full = null; }

    void Update()
    {
        UILabel label = GetComponent<UILabel>();
        if (m_full == null || label.text != m_shown)
        {
            m_full = label.text;
            m_time = 0f;
        }
        m_time += Time.unscaledDeltaTime;
        int n = Mathf.Min(m_full.Length, (int)(m_time * charsPerSecond));
        label.text = m_shown = m_full.Substring(0, n);
    }
}
