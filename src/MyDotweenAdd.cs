using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// DOTween helpers over every UI graphic and sprite renderer of a GameObject and its active children.
/// </summary>
public static class MyDotweenAdd
{
    /// <summary>
    /// Each part starts at alpha from and fades back to the alpha it has now.
    /// </summary>
    public static void FadeFrom(GameObject go, float from, float duration, Ease ease)
    {
        foreach (Graphic g in go.GetComponentsInChildren<Graphic>())
        {
            g.DOFade(from, duration).SetEase(ease).From();
        }
        foreach (SpriteRenderer sr in go.GetComponentsInChildren<SpriteRenderer>())
        {
            sr.DOFade(from, duration).SetEase(ease).From();
        }
    }

    public static void FadeTo(GameObject go, float to, float duration, Ease ease)
    {
        foreach (Graphic g in go.GetComponentsInChildren<Graphic>())
        {
            g.DOFade(to, duration).SetEase(ease);
        }
        FadeSpriteTo(go, to, duration, ease);
    }

    /// <summary>
    /// Sprite renderers only.
    /// </summary>
    public static void FadeSpriteTo(GameObject go, float to, float duration, Ease ease)
    {
        foreach (SpriteRenderer sr in go.GetComponentsInChildren<SpriteRenderer>())
        {
            sr.DOFade(to, duration).SetEase(ease);
        }
    }

    public static void DoColor(GameObject go, Color color, float duration)
    {
        foreach (Graphic g in go.GetComponentsInChildren<Graphic>())
        {
            Graphic target = g;
            Color start = g.color;
            DOTween.To(() => 0f, k =>
            {
                if (target != null)
                {
                    target.color = new Color(start.r + (color.r - start.r) * k, start.g + (color.g - start.g) * k,
                        start.b + (color.b - start.b) * k, start.a + (color.a - start.a) * k);
                }
            }, 1f, duration);
        }
        foreach (SpriteRenderer sr in go.GetComponentsInChildren<SpriteRenderer>())
        {
            sr.DOColor(color, duration);
        }
    }
}
