// Stand-in for DOTween's ShortcutExtensions (Demigiant's tween library, not available here): the DO... shortcuts the game calls on Transform, Camera, Material and Component.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            return DOTween.Add(new ValueTweener<T>(target, getter, setter, endValue, duration, lerp));
        }

        // Kills the tweens whose target is this object.
        public static void DOKill(this Component target, bool complete = false)
        {
            DOTween.Kill(target, complete);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, DOTween.LerpVector3);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration, DOTween.LerpFloat);
        }

        /// <summary>
        /// The snapping argument is ignored in this stub, unlike DOTween, which rounds the values
        /// to integers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position, v => target.position = v, endValue, duration, DOTween.LerpVector3);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration, DOTween.LerpFloat);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, DOTween.LerpVector3);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration, DOTween.LerpFloat);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration, DOTween.LerpFloat);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Make(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v.x, v.y, v.z), endValue, duration, RotateLerp(mode));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v.x, v.y, v.z), endValue, duration, RotateLerp(RotateMode.Fast));
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return target.DOLocalRotate(endValue.eulerAngles, duration);
        }

        // Moves along the waypoints at an even speed, starting from where the target is.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            Vector3[] points = (Vector3[])path.Clone();
            Vector3 end = points.Length > 0 ? points[points.Length - 1] : target.position;
            // pathType, pathMode, resolution and gizmoColor are ignored in this stub, unlike
            // DOTween, where they pick the kind of curve, the axes followed, the curve's sampling
            // and the editor gizmo colour.
            return Make(target, () => target.position, v => target.position = v, end, duration, (a, b, t) => PathPlugin.GetPoint(a, points, t));
        }

        // Moves to endValue while hopping numJumps times jumpPower high.
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            int jumps = Math.Max(1, numJumps);
            // DOTween returns a Sequence for this shortcut. Here it is a single tweener that adds
            // the hop height to a straight move.
            return Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, (a, b, t) =>
            {
                float f = t * jumps - (float)Math.Floor(t * jumps);
                if (t >= 1f)
                    f = 0f;
                Vector3 p = DOTween.LerpVector3(a, b, t);
                p.y += jumpPower * 4f * f * (1f - f);
                return p;
            });
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            // snapping is ignored here, unlike DOTween, which rounds the values to integers when
            // it is true.
            return Make(target, () => target.localPosition, v => target.localPosition = v, punch, duration, PunchLerp(vibrato, elasticity));
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, punch, duration, PunchLerp(vibrato, elasticity));
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Make(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v.x, v.y, v.z), punch, duration, PunchLerp(vibrato, elasticity));
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
        {
            // randomness is ignored here and in the camera shake below. DOTween uses it to vary
            // each shake's direction at random.
            return Make(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v.x, v.y, v.z), strength, duration, ShakeLerp(duration, vibrato));
        }

        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3f, int vibrato = 10, float randomness = 90f)
        {
            Transform tr = target.transform;
            return Make(target, () => tr.localPosition, v => tr.localPosition = v, new Vector3(strength, strength, 0f), duration, ShakeLerp(duration, vibrato));
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return Make(target, () => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration, DOTween.LerpFloat);
        }

        // Euler angles: Fast takes the short way round each axis, FastBeyond360 goes the whole way,
        // LocalAxisAdd adds the given angles to the start.
        static Func<Vector3, Vector3, float, Vector3> RotateLerp(RotateMode mode)
        {
            return (a, b, t) =>
            {
                Vector3 d = mode == RotateMode.LocalAxisAdd ? b : b - a;
                if (mode == RotateMode.Fast)
                    d = new Vector3(ShortAngle(d.x), ShortAngle(d.y), ShortAngle(d.z));
                return a + d * t;
            };
        }

        static float ShortAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
                angle -= 360f;
            else if (angle < -180f)
                angle += 360f;
            return angle;
        }

        // A fading swing around the start: out by punch, back past the start by elasticity, vibrato times.
        static Func<Vector3, Vector3, float, Vector3> PunchLerp(int vibrato, float elasticity)
        {
            return (a, punch, t) =>
            {
                float s = (float)Math.Sin(Math.PI * t * (2 * Math.Max(vibrato, 1) - 1));
                if (s < 0f)
                    s *= elasticity;
                return a + punch * (s * Math.Max(0f, 1f - t));
            };
        }

        // A steady (not random) shake around the start, vibrato swings a second, fading out.
        static Func<Vector3, Vector3, float, Vector3> ShakeLerp(float duration, int vibrato)
        {
            int swings = Math.Max(1, (int)Math.Round(vibrato * duration));
            return (a, strength, t) =>
            {
                float s = t >= 1f ? 0f : (float)Math.Sin(2 * Math.PI * swings * t);
                return a + strength * (s * Math.Max(0f, 1f - t));
            };
        }
    }
}
