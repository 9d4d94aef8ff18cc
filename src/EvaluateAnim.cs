using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Animates a star made by ScoreManager: the HUD's shine or the victory popup's star.
/// </summary>
public class EvaluateAnim : MonoBehaviour
{
    // The shine flares over the HUD star, which shows its lit sprite under it, and goes.
    public void setShiningStar()
    {
        transform.DOScale(transform.localScale * 1.5f, 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    // The victory star lands on its slot from twice its size and stays.
    public void setVictoryStar()
    {
        StartCoroutine(CoVictoryStar());
    }

    IEnumerator CoVictoryStar()
    {
        // The caller sets the star's slot and scale after this call, in the same frame.
        yield return null;
        Vector3 scale = transform.localScale;
        transform.localScale = scale * 2f;
        transform.DOScale(scale, 0.3f).SetEase(Ease.OutBack);
    }
}
