using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The colour-bomb cake over a 2x2 block. Each of its six colour slots (ColorBombItem.ColorLefts) is
/// cleared by a match of that colour beside it; when all are cleared M_GamePlay queues it, and
/// BombStart sets it off: it bursts and clears the board (M_GamePlay.ColorBombStart).
/// </summary>
public class ColorBombManager : MonoBehaviour
{
    const float BurstTime = 0.8f;

    ColorBombItem m_bomb;
    Vector3 m_scale = Vector3.one;
    bool isStarted;

    public void InitBomb(ColorBombItem bomb)
    {
        m_bomb = bomb;
        m_scale = transform.localScale;
    }

    /// <summary>
    /// Colour slot color is cleared; b: it was the last one, and the cake is ready to go off.
    /// </summary>
    public void CleanColor(int color, bool b)
    {
        transform.DOKill();
        transform.localScale = m_scale;
        transform.DOPunchScale(m_scale * (b ? 0.3f : 0.1f), 0.4f, 2, 0.5f);
    }

    public void BombStart()
    {
        if (isStarted)
        {
            return;
        }
        isStarted = true;
        StartCoroutine(CoBurst());
    }

    IEnumerator CoBurst()
    {
        transform.DOKill();
        transform.DOScale(m_scale * 1.3f, BurstTime).SetEase(Ease.InBack);
        M_Functions.ShakeCamera(1);
        yield return new WaitForSeconds(BurstTime);
        M_GamePlay.Instance.ColorBombStart(m_bomb.Bomb_Pos);
        // The cake counts for the colour-bomb goal.
        int slot = LevelManager.Instance.checkCollectionColor(M_ItemColor.Color_ColorBomb);
        if (slot > 0)
        {
            LevelManager.Instance.AddCollection(slot, 1);
        }
        Destroy(gameObject);
    }
}
