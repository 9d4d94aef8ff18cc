/*
 * Picks the background sprite by chapter number, so chapter 1 uses element 0 and the array needs
 * one sprite per chapter.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameBackgroundChange : MonoBehaviour
{
    [SerializeField] private Image backgorund;
    [SerializeField] private Sprite[] backgroundResource;
    void Start()
    {
        backgorund.sprite = backgroundResource[M_GameData.GetCurrentChapter() - 1];
    }
}
