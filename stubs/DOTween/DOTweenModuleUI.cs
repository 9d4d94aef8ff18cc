// Stand-in for DOTween's UI module (Demigiant's tween library, not available here): shortcuts on Graphic, Image, CanvasGroup and RectTransform.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        // Image and Text fade through their Graphic colour.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, DOTween.LerpFloat);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.alpha, a => target.alpha = a, endValue, duration, DOTween.LerpFloat);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = System.Math.Min(1f, System.Math.Max(0f, endValue));
            return ShortcutExtensions.Make(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration, DOTween.LerpFloat);
        }

        /// <summary>
        /// The snapping argument is ignored in this stub, here and in DOAnchorPosY, so positions
        /// stay fractional, unlike DOTween, which rounds the animated value to whole numbers when
        /// snapping is true.
        /// </summary>
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, DOTween.LerpFloat);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Make(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, DOTween.LerpFloat);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, DOTween.LerpVector2);
        }

        public static Tweener DOPivotY(this RectTransform target, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.pivot.y, y => target.pivot = new Vector2(target.pivot.x, y), endValue, duration, DOTween.LerpFloat);
        }
    }
}
