/*
 * Process-wide static flags shared by the map scene's managers, coroutines and popups. Each one is
 * a plain get/set pair with no events, so readers poll them every frame. Being static, the values
 * outlast scene loads until someone sets them; MapSceneManager.ResetStatus clears most of them on
 * each map start.
 */
using UnityEngine;

public class MapSceneStatus : MonoBehaviour
{
    private static bool finishTaskProgressAnimation = false;
    /// <summary>
    /// Read as "the mascot has arrived at its target point"; new-level and auto-open sequences wait
    /// on it.
    /// </summary>
    private static bool aFengInPoint = false;
    /// <summary>
    /// Together with aFengInPoint, it releases AutoOpenLevel to open the last level.
    /// </summary>
    private static bool autoOpenGame = false;
    private static bool finishTaskPointAnimation = false;
    private static bool finishOtherCharacterEnteranceAnimation = false;
    private static bool finishConversationAnimation = false;
    private static bool finishTaskIntrodution = false;
    /// <summary>
    /// The master gate: map buttons respond and scrolling is enabled only while it is true.
    /// </summary>
    private static bool finishAllEvents = false;
    private static bool finishUnlockAnimation = false;
    /// <summary>
    /// The only non-bool value here; it is stored and returned unchanged.
    /// </summary>
    private static int unlockToolNum = 0;
    /// <summary>
    /// Not cleared by ResetStatus; ProcessDailyCheck sets it on each map start.
    /// </summary>
    private static bool finishDailyCheck = false;
    private static bool finishTaskListShow = false;

    public static void SetFinishTaskProgressAnimation(bool b)
    {
        finishTaskProgressAnimation = b;
    }

    public static bool GetFinishTaskProgressAnimation()
    {
        return finishTaskProgressAnimation;
    }

    public static void SetAFengInPoint(bool b)
    {
        aFengInPoint = b;
    }

    public static bool GetAFengInPoint()
    {
        return aFengInPoint;
    }

    public static void SetAutoOpenGame(bool b)
    {
        autoOpenGame = b;
    }

    public static bool GetAutoOpenGame()
    {
        return autoOpenGame;
    }

    public static void SetFinishTaskPointAnimation(bool b)
    {
        finishTaskPointAnimation = b;
    }

    public static bool GetFinishTaskPointAnimation()
    {
        return finishTaskPointAnimation;
    }

    public static void SetFinishOtherCharacterEnteranceAnimation(bool b)
    {
        finishOtherCharacterEnteranceAnimation = b;
    }

    public static bool GetFinishOtherCharacterEnteranceAnimation()
    {
        return finishOtherCharacterEnteranceAnimation;
    }

    public static void SetFinishConversationAnimation(bool b)
    {
        finishConversationAnimation = b;
    }

    public static bool GetFinishConversationAnimation()
    {
        return finishConversationAnimation;
    }

    public static void SetFinishTaskIntroduction(bool b)
    {
        finishTaskIntrodution = b;
    }

    public static bool GetFinishTaskIntroduction()
    {
        return finishTaskIntrodution;
    }

    public static void SetFinishAllEvents(bool b)
    {
        finishAllEvents = b;
    }

    public static bool GetFinishAllEvents()
    {
        return finishAllEvents;
    }

    public static void SetFinishUnlockAnimation(bool b)
    {
        finishUnlockAnimation = b;
    }

    public static bool GetFinishUnlockAnimation()
    {
        return finishUnlockAnimation;
    }

    public static void SetUnlockToolNum(int n)
    {
        unlockToolNum = n;
    }

    public static int GetUnlockToolNum()
    {
        return unlockToolNum;
    }

    public static void SetFinishDailyCheck(bool b)
    {
        finishDailyCheck = b;
    }

    public static bool GetFinishDailyCheck()
    {
        return finishDailyCheck;
    }

    public static void SetFinishTaskListShow(bool b)
    {
        finishTaskListShow = b;
    }

    public static bool GetFinishTaskListShow()
    {
        return finishTaskListShow;
    }
}
