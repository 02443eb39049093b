// Stand-in for DOTween (DG.Tweening): tweens and sequences that really run over game time with easing, loops, delays and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four eases exist in this stub; the DOTween library also defines many more, such as
    /// InQuad and OutBounce.
    /// </summary>
    public enum Ease { Linear, OutQuad, InOutSine, OutBack }

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>
    /// Only two modes exist here; the DOTween library also has FastBeyond360 and WorldAxisAdd.
    /// </summary>
    public enum RotateMode { Fast, LocalAxisAdd }

    /// <summary>Base of tweens and sequences: delay, loops, callbacks and the play state.</summary>
    public abstract class Tween
    {
        internal object target, id;
        internal float delay, delayElapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, isPlaying = true, delayDone, complete, killed;
        internal Sequence parent;
        internal TweenCallback onComplete;

        /// <summary>Length of one loop, delay left out.</summary>
        internal abstract float LoopDuration { get; }
        /// <summary>Delay plus all loops (infinite for endless loops).</summary>
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + LoopDuration * loops;

        /// <summary>Runs the current loop for dt seconds; returns the time left over when the loop ended, else -1.</summary>
        internal abstract float StepLoop(float dt);
        /// <summary>Goes back to the start of a loop (sequence children are rewound).</summary>
        internal abstract void RestartLoop();
        /// <summary>Jumps to the end of the last loop.</summary>
        internal abstract void JumpToEnd();
        internal virtual void Begin() { }
        internal virtual bool TargetGone() => target is UnityEngine.Object o && !o;

        /// <summary>Advances by dt; returns the time left over once the tween completed, else -1.</summary>
        internal float Advance(float dt)
        {
            if (complete) return dt;
            if (!delayDone)
            {
                if (delayElapsed + dt < delay) { delayElapsed += dt; return -1f; }
                dt -= delay - delayElapsed;
                delayElapsed = delay;
                delayDone = true;
                Begin();
            }
            while (true)
            {
                float left = StepLoop(dt);
                if (left < 0f) return -1f;
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops) { Finish(); return left; }
                RestartLoop();
                if (LoopDuration <= 0f) return -1f; // an endless zero-length loop runs once per frame
                dt = left;
            }
        }

        internal void Finish()
        {
            complete = true;
            onComplete?.Invoke();
        }

        /// <summary>Jumps to the end and fires OnComplete (Kill with complete).</summary>
        internal void CompleteNow()
        {
            if (complete) return;
            if (!delayDone) { delayDone = true; Begin(); }
            if (loops < 0 || loops == int.MaxValue) loops = completedLoops + 1;
            completedLoops = loops - 1;
            JumpToEnd();
            completedLoops = loops;
            Finish();
        }

        internal virtual void Rewind()
        {
            delayElapsed = 0f;
            delayDone = false;
            completedLoops = 0;
            complete = false;
        }

        internal virtual void MarkKilled() => killed = true;

        public CustomYieldInstruction WaitForCompletion() => new WaitForTween(this);

        sealed class WaitForTween : CustomYieldInstruction
        {
            readonly Tween m_Tween;
            public WaitForTween(Tween tween) => m_Tween = tween;
            public override bool keepWaiting => !m_Tween.killed && !m_Tween.complete;
        }
    }

    /// <summary>A tween of one value: the start is read when it starts, then eased towards the end.</summary>
    public sealed class Tweener : Tween
    {
        readonly float m_Duration;
        readonly Func<Action<float>> m_Setup; // reads the start value, returns the writer of an eased position
        Action<float> m_Apply;
        float m_Elapsed;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            m_Duration = Mathf.Max(0f, duration);
            m_Setup = setup;
        }

        internal override float LoopDuration => m_Duration;

        internal override void Begin()
        {
            if (m_Apply == null) m_Apply = m_Setup();
        }

        internal override float StepLoop(float dt)
        {
            m_Elapsed += dt;
            if (m_Elapsed >= m_Duration)
            {
                float left = m_Elapsed - m_Duration;
                Render(1f, completedLoops);
                return left;
            }
            Render(m_Elapsed / m_Duration, completedLoops);
            return -1f;
        }

        internal override void RestartLoop() => m_Elapsed = 0f;

        internal override void JumpToEnd() => Render(1f, loops - 1);

        internal override void Rewind()
        {
            base.Rewind();
            m_Elapsed = 0f;
            m_Apply?.Invoke(0f);
        }

        void Render(float t, int loop)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            float p = Easing.Evaluate(ease, t);
            if (loopType == LoopType.Incremental) p += loop;
            m_Apply(p);
        }
    }

    /// <summary>Tweens played one after another (Append) with waits between them (AppendInterval).</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item { public Tween tween; public float start, fed; }

        readonly List<Item> m_Items = new List<Item>();
        float m_End, m_Clock;

        internal Sequence() { }

        internal override float LoopDuration
        {
            get
            {
                float d = m_End;
                foreach (Item i in m_Items) d = Mathf.Max(d, i.start + i.tween.FullDuration);
                return d;
            }
        }

        public Sequence Append(Tween t)
        {
            if (t == null || t.parent != null) return this;
            DOTween.Remove(t);
            t.parent = this;
            float start = LoopDuration;
            m_Items.Add(new Item { tween = t, start = start });
            m_End = start + t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_End = LoopDuration + interval;
            return this;
        }

        internal override bool TargetGone()
        {
            foreach (Item i in m_Items) if (i.tween.TargetGone()) return true;
            return false;
        }

        internal override float StepLoop(float dt)
        {
            m_Clock += dt;
            bool running = false;
            foreach (Item i in m_Items)
            {
                if (i.tween.complete) continue;
                if (m_Clock < i.start) { running = true; continue; }
                float step = m_Clock - i.start - i.fed;
                i.fed += step;
                if (i.tween.Advance(step) < 0f) running = true;
            }
            float length = LoopDuration;
            if (running || m_Clock < length) return -1f;
            return m_Clock - length;
        }

        internal override void RestartLoop()
        {
            m_Clock = 0f;
            for (int k = m_Items.Count - 1; k >= 0; k--) { m_Items[k].tween.Rewind(); m_Items[k].fed = 0f; }
        }

        internal override void JumpToEnd()
        {
            foreach (Item i in m_Items) i.tween.CompleteNow();
        }

        internal override void Rewind()
        {
            base.Rewind();
            RestartLoop();
        }

        internal override void MarkKilled()
        {
            base.MarkKilled();
            foreach (Item i in m_Items) i.tween.MarkKilled();
        }
    }

    /// <summary>The tween driver: runs the active tweens after Update, by game time.</summary>
    public static class DOTween
    {
        static readonly List<Tween> s_Active = new List<Tween>();

        static DOTween()
        {
            Host.AfterUpdate += Update;
            Host.Resetting += () =>
            {
                foreach (Tween t in s_Active) t.MarkKilled();
                s_Active.Clear();
            };
        }

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>Kills the running tweens whose id or target is the given object; complete jumps them to the end first.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in s_Active.ToArray())
                if (!t.killed && (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId)))
                {
                    t.Kill(complete);
                    n++;
                }
            return n;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            s_Active.Add(t);
            return t;
        }

        internal static void Remove(Tween t) => s_Active.Remove(t);

        static void Update()
        {
            foreach (Tween t in s_Active.ToArray())
            {
                if (t.killed || !t.isPlaying || t.complete) continue;
                if (t.TargetGone()) { t.MarkKilled(); s_Active.Remove(t); continue; }
                try
                {
                    if (t.Advance(Time.deltaTime) >= 0f && t.autoKill) { t.MarkKilled(); s_Active.Remove(t); }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.MarkKilled();
                    s_Active.Remove(t);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = Mathf.Max(0f, delay); return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween => t.SetLoops(loops, LoopType.Restart);
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.isPlaying = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.isPlaying = false; return t; }

        /// <summary>Stops the tween; with complete it first jumps to the end and fires OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.killed) return;
            if (complete && !t.TargetGone()) t.CompleteNow();
            t.MarkKilled();
            DOTween.Remove(t);
        }
    }

    /// <summary>The shortcuts on engine objects; the tween's target is the object it was called on.</summary>
    public static class ShortcutExtensions
    {
        static Tweener Make(object target, float duration, Func<Action<float>> setup)
            => DOTween.Add(new Tweener(target, duration, setup));

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Make(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = Vector3.LerpUnclamped(from, endValue, p);
            });

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => Make(target, duration, () =>
            {
                Vector3 from = target.position;
                return p => target.position = Vector3.LerpUnclamped(from, endValue, p);
            });

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
            => Make(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return p => target.anchoredPosition = Vector2.LerpUnclamped(from, endValue, p);
            });

        /// <summary>LocalAxisAdd turns by the given Euler angles from the rotation at start; other modes turn to them.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Make(target, duration, () =>
            {
                Quaternion from = target.localRotation;
                if (mode == RotateMode.LocalAxisAdd)
                    return p => target.localRotation = from * Quaternion.Euler(endValue * p);
                Quaternion to = Quaternion.Euler(endValue);
                return p => target.localRotation = Quaternion.SlerpUnclamped(from, to, p);
            });

        /// <summary>Shakes the local scale around its start value with vibrato random kicks that fade to the start value.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f)
        {
            // This stub's DOShakeScale has no fadeOut parameter, so its kicks always fade out,
            // which is the library's default behaviour.
            int n = Math.Max(2, vibrato);
            Tweener tween = Make(target, duration, () =>
            {
                Vector3 from = target.localScale;
                var points = new Vector3[n + 1];
                float spread = Mathf.Clamp(randomness, 0f, 180f) / 180f;
                for (int i = 1; i < n; i++)
                {
                    float sign = i % 2 == 1 ? 1f : -1f;
                    Vector3 dir = Vector3.one * sign + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)) * spread;
                    points[i] = dir * (strength * (1f - (float)i / n));
                }
                return p =>
                {
                    float x = Mathf.Clamp(p, 0f, 1f) * n;
                    int k = Math.Min((int)x, n - 1);
                    target.localScale = from + Vector3.LerpUnclamped(points[k], points[k + 1], x - k);
                };
            });
            return tween.SetEase(Ease.Linear);
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }

    static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
                case Ease.OutBack:
                    const float c1 = 1.70158f, c3 = c1 + 1f;
                    float u = t - 1f;
                    return 1f + c3 * u * u * u + c1 * u * u;
                default: return 1f - (1f - t) * (1f - t); // OutQuad, the default ease
            }
        }
    }
}
