// Stand-in for DOTween's Tween and Tweener (Demigiant's tween library, not available here): timing, delay, ease, loops and callbacks.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal TweenCallback onComplete;
        internal bool active = true;

        bool m_started;
        float m_waited;
        float m_position;
        int m_loopsDone;

        // Reads the start value when the tween starts (after its delay).
        internal abstract void Startup();

        // Sets the target to the value at the eased fraction (0 = start, 1 = end).
        internal abstract void Apply(float eased);

        // Runs one frame of dt seconds.
        internal void Update(float dt)
        {
            UnityEngine.Object obj = target as UnityEngine.Object;
            if ((object)obj != null && obj == null)
            {
                // Safe mode: a destroyed target ends the tween quietly.
                active = false;
                return;
            }
            if (!m_started)
            {
                m_waited += dt;
                if (m_waited < delay)
                    return;
                dt = m_waited - delay;
                m_started = true;
                Startup();
            }
            m_position += dt;
            if (duration <= 0f)
            {
                Finish();
                return;
            }
            while (m_position >= duration)
            {
                m_loopsDone++;
                if (loops >= 0 && m_loopsDone >= loops)
                {
                    Finish();
                    return;
                }
                m_position -= duration;
            }
            Apply(Eased(m_position / duration, IsBackward(m_loopsDone)));
        }

        internal void Kill(bool complete)
        {
            if (!active)
                return;
            if (!complete)
            {
                active = false;
                return;
            }
            if (!m_started)
            {
                m_started = true;
                Startup();
            }
            Finish();
        }

        // The last loop's end value, then OnComplete.
        void Finish()
        {
            Apply(Eased(1f, IsBackward(Math.Max(loops, 1) - 1)));
            active = false;
            if (onComplete != null)
            {
                try
                {
                    onComplete();
                }
                catch (Exception e)
                {
                    Debug.LogError("DOTween OnComplete callback failed: " + e);
                }
            }
        }

        bool IsBackward(int loop)
        {
            return loopType == LoopType.Yoyo && loop % 2 == 1;
        }

        float Eased(float t, bool backward)
        {
            if (backward)
                t = 1f - t;
            if (easeCurve == null)
                return Evaluate(ease, t);
            // A curve is read over its own length, up to its last key.
            Keyframe[] keys = easeCurve.keys;
            return easeCurve.Evaluate(keys != null && keys.Length > 0 ? t * keys[keys.Length - 1].time : t);
        }

        // The standard easing formulas (Robert Penner's), t in 0..1.
        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            const float halfPi = (float)(Math.PI / 2);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * halfPi);
                case Ease.OutSine: return (float)Math.Sin(t * halfPi);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f + (t - 1f) * (t - 1f) * (t - 1f);
                case Ease.OutQuart: return 1f - (float)Math.Pow(1f - t, 4);
                case Ease.InOutQuint: return t < 0.5f ? 16f * (float)Math.Pow(t, 5) : 1f - (float)Math.Pow(2f - 2f * t, 5) / 2f;
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10f * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10f * t);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: return 1f + (t - 1f) * (t - 1f) * ((s + 1f) * (t - 1f) + s);
                case Ease.InOutBack:
                    {
                        const float s2 = s * 1.525f;
                        float u = 2f * t;
                        if (u < 1f)
                            return 0.5f * u * u * ((s2 + 1f) * u - s2);
                        u -= 2f;
                        return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f);
                    }
                default: return t;
            }
        }
    }

    public abstract class Tweener : Tween
    {
        // Turns a TO tween into a FROM tween (see From()).
        internal abstract void SetFrom();
    }

    // A tweener over one value of type T, read and written through a getter and setter.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> m_getter;
        readonly DOSetter<T> m_setter;
        readonly Func<T, T, float, T> m_lerp;
        T m_start;
        T m_end;
        bool m_fromSet;

        internal ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.duration = duration;
            m_getter = getter;
            m_setter = setter;
            m_end = endValue;
            m_lerp = lerp;
        }

        internal override void Startup()
        {
            if (!m_fromSet)
                m_start = m_getter();
        }

        internal override void Apply(float eased)
        {
            m_setter(m_lerp(m_start, m_end, eased));
        }

        // The current value becomes the end; the target jumps to the given value at once.
        internal override void SetFrom()
        {
            T current = m_getter();
            m_start = m_end;
            m_end = current;
            m_fromSet = true;
            m_setter(m_start);
        }
    }
}
