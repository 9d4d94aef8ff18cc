// Stand-in for DOTween's Sprite module (Demigiant's tween library, not available here): fade and colour shortcuts on SpriteRenderer.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, DOTween.LerpFloat);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ShortcutExtensions.Make(target, () => target.color, c => target.color = c, endValue, duration, DOTween.LerpColor);
        }
    }
}
