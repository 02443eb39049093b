// Stand-in for LeanTween: tweens on GameObjects that really run over game time with easing, loops, delays and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutCubic, easeInOutSine, easeInOutQuint, easeOutBounce, easeInOutBounce }

/// <summary>One running tween: the start value is read when it starts (after its delay).</summary>
public class LTDescr
{
    enum Loop { Once, Clamp, PingPong }

    internal GameObject obj;
    internal bool dead;
    readonly float m_Time;
    readonly Func<Action<float>> m_Setup; // reads the start value, returns the writer of an eased position
    readonly bool m_Additive;             // relative tweens (rotate around) keep turning on each loop
    readonly bool m_CallbackEachLoop;     // delayed calls fire their callback on every repeat
    Action<float> m_Apply;
    Action m_OnComplete;
    LeanTweenType m_Ease = LeanTweenType.linear;
    Loop m_Loop = Loop.Once;
    int m_Legs = 1, m_LegsDone; // legs to run (-1 = forever) and legs done; a ping-pong round trip is two legs
    float m_Delay, m_Passed;
    bool m_Started;

    internal LTDescr(GameObject obj, float time, Func<Action<float>> setup, bool additive = false, bool callbackEachLoop = false)
    {
        this.obj = obj;
        m_Time = Mathf.Max(0f, time);
        m_Setup = setup;
        m_Additive = additive;
        m_CallbackEachLoop = callbackEachLoop;
    }

    public LTDescr setOnComplete(Action onComplete) { m_OnComplete = onComplete; return this; }
    internal void CallOnComplete() => m_OnComplete?.Invoke();
    public LTDescr setEase(LeanTweenType easeType) { m_Ease = easeType; return this; }
    public LTDescr setDelay(float delay) { m_Delay = Mathf.Max(0f, delay); return this; }

    /// <summary>Goes to the value and back forever.</summary>
    public LTDescr setLoopPingPong() => setLoopPingPong(-1);

    /// <summary>Goes to the value and back the given number of times (-1 = forever).</summary>
    public LTDescr setLoopPingPong(int loops)
    {
        m_Loop = Loop.PingPong;
        m_Legs = loops < 0 ? -1 : Math.Max(1, loops) * 2;
        return this;
    }

    /// <summary>Runs the tween the given number of times from its start (-1 = forever).</summary>
    public LTDescr setLoopCount(int loops)
    {
        if (m_Loop == Loop.Once) m_Loop = Loop.Clamp;
        m_Legs = loops < 0 ? -1 : Math.Max(1, loops);
        return this;
    }

    public LTDescr setRepeat(int repeat) => setLoopCount(repeat);

    /// <summary>Advances by dt; true when the tween has finished.</summary>
    internal bool Advance(float dt)
    {
        if (!m_Started)
        {
            if (m_Delay > dt) { m_Delay -= dt; return false; }
            dt -= m_Delay;
            m_Delay = 0f;
            m_Started = true;
            m_Apply = m_Setup?.Invoke();
        }
        while (true)
        {
            m_Passed += dt;
            if (m_Passed < m_Time) { Render(m_Passed / m_Time); return false; }
            dt = m_Passed - m_Time;
            Render(1f);
            m_LegsDone++;
            if (m_Legs >= 0 && m_LegsDone >= m_Legs)
            {
                dead = true;
                m_OnComplete?.Invoke();
                return true;
            }
            if (m_CallbackEachLoop) m_OnComplete?.Invoke();
            if (dead) return true;
            m_Passed = 0f;
            if (m_Time <= 0f) return false;
        }
    }

    void Render(float t)
    {
        if (m_Apply == null) return;
        if (m_Loop == Loop.PingPong && m_LegsDone % 2 == 1) t = 1f - t;
        float p = LeanTween.Ease(m_Ease, t);
        if (m_Additive) p += m_LegsDone;
        m_Apply(p);
    }
}

/// <summary>The tween driver: runs the active tweens after Update, by game time.</summary>
public static class LeanTween
{
    static readonly List<LTDescr> s_Active = new List<LTDescr>();

    static LeanTween()
    {
        Host.AfterUpdate += Update;
        Host.Resetting += () =>
        {
            foreach (LTDescr d in s_Active) d.dead = true;
            s_Active.Clear();
        };
    }

    /// <summary>Stops every tween of the object; their completion callbacks run only when asked.</summary>
    public static void cancel(GameObject gameObject, bool callOnComplete = false)
    {
        List<LTDescr> stopped = s_Active.FindAll(d => ReferenceEquals(d.obj, gameObject) && !d.dead);
        foreach (LTDescr d in stopped) d.dead = true;
        s_Active.RemoveAll(d => d.dead);
        if (callOnComplete) foreach (LTDescr d in stopped) d.CallOnComplete();
    }

    /// <summary>Fades the alpha of the object's SpriteRenderer (or UI Graphic) color.</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
        => Add(new LTDescr(gameObject, time, () =>
        {
            var sprite = gameObject.GetComponent<SpriteRenderer>();
            var graphic = sprite == null ? gameObject.GetComponent<UnityEngine.UI.Graphic>() : null;
            if (sprite == null && graphic == null) return null;
            float from = sprite != null ? sprite.color.a : graphic.color.a;
            return p =>
            {
                Color c = sprite != null ? sprite.color : graphic.color;
                c.a = Mathf.LerpUnclamped(from, to, p);
                if (sprite != null) sprite.color = c; else graphic.color = c;
            };
        }));

    /// <summary>Turns the local z angle to the given degrees (the short way round).</summary>
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
        => Add(new LTDescr(gameObject, time, () =>
        {
            Transform t = gameObject.transform;
            Vector3 e = t.localEulerAngles;
            float from = to - Mathf.DeltaAngle(e.z, to);
            return p => t.localEulerAngles = new Vector3(e.x, e.y, Mathf.LerpUnclamped(from, to, p));
        }));

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
        => Add(new LTDescr(gameObject, time, () =>
        {
            Transform t = gameObject.transform;
            Vector3 from = t.localScale;
            return p => t.localScale = Vector3.LerpUnclamped(from, to, p);
        }));

    /// <summary>Calls back after the delay; with setRepeat it calls back after every period.</summary>
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
        => Add(new LTDescr(gameObject, delayTime, null, callbackEachLoop: true).setOnComplete(callback));

    internal static LTDescr move(GameObject gameObject, Vector3 to, float time)
        => Add(new LTDescr(gameObject, time, () =>
        {
            Transform t = gameObject.transform;
            Vector3 from = t.position;
            return p => t.position = Vector3.LerpUnclamped(from, to, p);
        }));

    /// <summary>Moves one local axis (0 = x, 1 = y).</summary>
    internal static LTDescr moveLocal(GameObject gameObject, int axis, float to, float time)
        => Add(new LTDescr(gameObject, time, () =>
        {
            Transform t = gameObject.transform;
            float from = t.localPosition[axis];
            return p =>
            {
                Vector3 v = t.localPosition;
                v[axis] = Mathf.LerpUnclamped(from, to, p);
                t.localPosition = v;
            };
        }));

    /// <summary>Turns by the degrees around a local axis, from the rotation at start; loops keep turning.</summary>
    internal static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float degrees, float time)
        => Add(new LTDescr(gameObject, time, () =>
        {
            Transform t = gameObject.transform;
            Quaternion from = t.localRotation;
            return p =>
            {
                float loops = Mathf.Floor(p);
                float angle = (degrees * loops) % 360f + degrees * (p - loops);
                t.localRotation = from * Quaternion.AngleAxis(angle, axis);
            };
        }, additive: true));

    static LTDescr Add(LTDescr d)
    {
        s_Active.Add(d);
        return d;
    }

    static void Update()
    {
        foreach (LTDescr d in s_Active.ToArray())
        {
            if (d.dead) continue;
            if (!d.obj) { d.dead = true; continue; }
            try { d.Advance(Time.deltaTime); }
            catch (Exception e) { Debug.LogException(e); d.dead = true; }
        }
        s_Active.RemoveAll(d => d.dead);
    }

    internal static float Ease(LeanTweenType ease, float t)
    {
        if (t <= 0f) return 0f;
        if (t >= 1f) return 1f;
        switch (ease)
        {
            case LeanTweenType.easeOutCubic: { float u = 1f - t; return 1f - u * u * u; }
            case LeanTweenType.easeInOutSine: return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
            case LeanTweenType.easeInOutQuint:
                return t < 0.5f ? 16f * t * t * t * t * t : 1f - MathF.Pow(-2f * t + 2f, 5f) / 2f;
            case LeanTweenType.easeOutBounce: return OutBounce(t);
            case LeanTweenType.easeInOutBounce:
                return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
            default: return t;
        }
    }

    static float OutBounce(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}

/// <summary>The Lean* shortcuts on GameObjects and Transforms.</summary>
public static class LeanTweenExt
{
    public static LTDescr LeanScale(this GameObject gameObject, Vector3 to, float time) => LeanTween.scale(gameObject, to, time);
    public static LTDescr LeanAlpha(this GameObject gameObject, float to, float time) => LeanTween.alpha(gameObject, to, time);
    public static LTDescr LeanMove(this GameObject gameObject, Vector3 to, float time) => LeanTween.move(gameObject, to, time);
    public static LTDescr LeanMoveLocalX(this GameObject gameObject, float to, float time) => LeanTween.moveLocal(gameObject, 0, to, time);
    public static LTDescr LeanMoveLocalY(this GameObject gameObject, float to, float time) => LeanTween.moveLocal(gameObject, 1, to, time);
    public static LTDescr LeanRotateAroundLocal(this GameObject gameObject, Vector3 axis, float add, float time) => LeanTween.rotateAroundLocal(gameObject, axis, add, time);
    public static void LeanCancel(this GameObject gameObject, bool callOnComplete = false) => LeanTween.cancel(gameObject, callOnComplete);

    public static LTDescr LeanScale(this Transform transform, Vector3 to, float time) => LeanTween.scale(transform.gameObject, to, time);
    public static LTDescr LeanMoveLocalX(this Transform transform, float to, float time) => LeanTween.moveLocal(transform.gameObject, 0, to, time);
    public static LTDescr LeanMoveLocalY(this Transform transform, float to, float time) => LeanTween.moveLocal(transform.gameObject, 1, to, time);
    public static LTDescr LeanRotateAroundLocal(this Transform transform, Vector3 axis, float add, float time) => LeanTween.rotateAroundLocal(transform.gameObject, axis, add, time);
}
