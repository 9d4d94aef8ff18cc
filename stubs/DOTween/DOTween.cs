// Stand-in for DOTween's DOTween class (Demigiant's tween library, not available here): the running tweens, updated on the engine's frames.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> s_tweens = new List<Tween>();
        static int s_lastFrame;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(null, getter, setter, endValue, duration, LerpFloat));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new ValueTweener<int>(null, getter, setter, endValue, duration,
                (a, b, t) => (int)Math.Round(a + (b - a) * t)));
        }

        public static void KillAll(bool complete = false)
        {
            foreach (Tween t in s_tweens.ToArray())
                t.Kill(complete);
            s_tweens.RemoveAll(t => !t.active);
        }

        // Kills the tweens whose target is the given object (DOKill).
        internal static void Kill(object target, bool complete)
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.target == target)
                    t.Kill(complete);
            }
            s_tweens.RemoveAll(t => !t.active);
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            // Re-subscribing keeps exactly one handler on the engine's frame event.
            Engine.FrameUpdate -= Update;
            Engine.FrameUpdate += Update;
            CheckWorld();
            s_tweens.Add(tween);
            return tween;
        }

        // One frame: tweens made during it wait for the next one.
        static void Update()
        {
            CheckWorld();
            float dt = Time.deltaTime;
            foreach (Tween t in s_tweens.ToArray())
            {
                if (!t.active)
                    continue;
                try
                {
                    t.Update(dt);
                }
                catch (Exception e)
                {
                    // Safe mode: a tween whose getter or setter fails is dropped.
                    t.active = false;
                    Debug.LogWarning("DOTween: tween killed after an error: " + e.Message);
                }
            }
            s_tweens.RemoveAll(t => !t.active);
        }

        // Engine.Reset puts the frame count back to 0: the old world's tweens are dropped.
        static void CheckWorld()
        {
            if (Engine.s_frame < s_lastFrame)
                s_tweens.Clear();
            s_lastFrame = Engine.s_frame;
        }

        internal static float LerpFloat(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 LerpVector2(Vector2 a, Vector2 b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector3 LerpVector3(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }
}
