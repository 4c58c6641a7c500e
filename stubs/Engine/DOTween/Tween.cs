// Stand-in for DOTween's core (DG.Tweening; the DOTween DLL is not here): tweens, sequences and the per-frame manager.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween's Ease has many more members; this stub keeps only these seven.
    /// </summary>
    public enum Ease { Linear, OutQuad, InQuart, OutQuint, InCirc, OutCirc, OutBack }
    /// <summary>
    /// DOTween also has an Incremental loop type, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// DOTween's RotateMode also has FastBeyond360 and WorldAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, LocalAxisAdd }

    public abstract class Tween
    {
        public object target;
        public TweenCallback onComplete, onUpdate;
        internal float duration, delay, delayLeft, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, isPlaying = true, autoKill = true, isSequenced, started, isComplete;
        internal int createdFrame = EngineLoop.FrameCount;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        // Goes to a position (delay excluded) inside the loops, applying the values.
        internal void Goto(float p)
        {
            if (!started) { started = true; Startup(); }
            if (p > FullDuration) p = FullDuration;
            position = p;
            int loop = duration > 0 ? (int)(p / duration) : 0;
            if (loops > 0 && loop >= loops) loop = loops - 1;
            float t = duration > 0 && p < FullDuration ? Mathf.Clamp01((p - loop * duration) / duration) : 1f;
            Render(t, loop);
            DOTween.Call(onUpdate);
        }

        // The target is an engine object that has been destroyed.
        internal virtual bool HasGoneTarget() { return target is UnityEngine.Object o && o == null; }

        internal virtual void Startup() { }
        internal abstract void Render(float t, int loop);
    }

    public abstract class Tweener : Tween
    {
        internal abstract void ChangeToFrom();
    }

    // A tweener over one value of type T read and written through a getter and a setter.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> m_Get;
        readonly Action<T> m_Set;
        readonly Func<T, T, float, T> m_Lerp; // unclamped
        T m_Start, m_End;
        bool m_From;

        public ValueTweener(object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T end, float duration)
        {
            this.target = target; m_Get = get; m_Set = set; m_Lerp = lerp; m_End = end; this.duration = duration;
            DOTween.Add(this);
        }

        internal override void Startup() { if (!m_From) m_Start = m_Get(); }

        internal override void ChangeToFrom()
        {
            m_From = true; m_Start = m_End; m_End = m_Get();
            m_Set(m_Start);
        }

        internal override void Render(float t, int loop)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            float e = DOTween.Evaluate(ease, t);
            m_Set(m_Lerp(m_Start, m_End, e));
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        internal readonly List<float> starts = new List<float>();
        internal float lastInsertTime;
        int m_Loop = -1;

        internal Sequence() { ease = Ease.Linear; DOTween.Add(this); }

        internal void Insert(float at, Tween t)
        {
            at += t.delay;
            lastInsertTime = at;
            t.isSequenced = true;
            if (t.loops < 0) t.loops = 1;
            t.delay = t.delayLeft = 0;
            items.Add(t); starts.Add(at);
            duration = Mathf.Max(duration, at + t.FullDuration);
        }

        internal override void Render(float t, int loop)
        {
            float local = t * duration;
            if (loop != m_Loop) { m_Loop = loop; foreach (Tween c in items) c.isComplete = false; }
            for (int i = 0; i < items.Count; i++)
            {
                Tween c = items[i];
                float p = t >= 1f ? c.FullDuration : local - starts[i];
                if (p < 0 || c.isComplete || !c.active) continue;
                c.Goto(p);
                if (p >= c.FullDuration) { c.isComplete = true; DOTween.Call(c.onComplete); }
            }
        }

        internal override bool HasGoneTarget()
        {
            if (base.HasGoneTarget()) return true;
            foreach (Tween c in items) if (c.HasGoneTarget()) return true;
            return false;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();

        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(DG.Tweening.Core.DOGetter<float> getter, DG.Tweening.Core.DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(null, () => getter(), x => setter(x), ShortcutExtensions.Lerp1, endValue, duration);
        }

        internal static void Add(Tween t)
        {
            EngineLoop.Ticking -= Tick;
            EngineLoop.Ticking += Tick;
            s_Tweens.Add(t);
        }

        static void Tick()
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.active || t.isSequenced || !t.isPlaying || t.isComplete || t.createdFrame == EngineLoop.FrameCount) continue;
                if (t.HasGoneTarget()) { Kill(t); continue; } // target destroyed: stops silently
                float dt = Time.deltaTime;
                if (t.delayLeft > 0)
                {
                    t.delayLeft -= dt;
                    if (t.delayLeft > 0) continue;
                    dt = -t.delayLeft; t.delayLeft = 0;
                }
                t.Goto(t.position + dt);
                if (t.active && t.position >= t.FullDuration) Finish(t);
            }
            s_Tweens.RemoveAll(t => !t.active || t.isSequenced);
        }

        internal static void Finish(Tween t)
        {
            t.isComplete = true; t.isPlaying = false;
            Call(t.onComplete);
            if (t.autoKill) Kill(t);
        }

        internal static void Kill(Tween t)
        {
            t.active = false; t.isPlaying = false;
            if (t is Sequence s) foreach (Tween c in s.items) c.active = false;
        }

        // Like DOTween's safe mode, an error inside a tween callback is logged, not thrown.
        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogWarning("An error inside a tween callback was taken care of > " + e); }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuint: { float u = t - 1; return u * u * u * u * u + 1; }
                case Ease.InCirc: return 1 - Mathf.Sqrt(1 - t * t);
                case Ease.OutCirc: { float u = t - 1; return Mathf.Sqrt(1 - u * u); }
                case Ease.OutBack: { float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                default: return t * (2 - t); // OutQuad, DOTween's default
            }
        }
    }
}
