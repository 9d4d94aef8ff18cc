/*
 * Holds game-wide compile-time constants for hearts, coins, levels and cooldowns.
 */
using UnityEngine;

public class GlobalConstVariable : MonoBehaviour
{
    public const int Max_heartNum = 5;
    public const int Min_heartNum = 1;
    public const int initial_heartNum = 5;
    public const int initial_LastLevel = 1;
    public const int initial_LastChapter = 1;
    public const int initial_LevelStar = 0;
    /// <summary>
    /// Matches `MapSystem`'s layout of 30 levels in each of 5 chapters (5 × 30 = 150).
    /// </summary>
    public const int totalLevel = 150;
    public const int initial_CoinNum = 0;
    public const int Max_CoinNum = 10000;
    public const bool testModel = false;
    public const int countDownCD = 30;
    public const int countDownTouchCD = 30;
    public const bool tempProcess1 = false;
}
