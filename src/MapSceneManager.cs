/*
 * Drives the map scene. On Start it sets up music, map and task systems, resets the shared
 * MapSceneStatus flags and refreshes the coin, heart and task-list HUD. Then, depending on
 * M_GameData.GetBackMode(), it scrolls to a level point and starts the mascot and story
 * coroutines. Those coroutines coordinate with MapSystem, TaskCanvasManager and popups only by
 * polling MapSceneStatus static flags once per frame, each waiting for a flag that another step
 * sets. FinishAllEvents is the gate: until it is true, vertical scrolling is off and the click
 * handlers do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Spine.Unity;
using DG.Tweening;

public class MapSceneManager : MonoBehaviour
{
    /// <summary>
    /// Its height is copied onto scrollView by ScreenFit.
    /// </summary>
    [SerializeField]
    private RectTransform mapCanvas;
    [SerializeField]
    private RectTransform scrollView;
    /// <summary>
    /// The scrolled content; RedirectScrollView rewrites only its anchoredPosition.y.
    /// </summary>
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private GameObject taskCanvas;
    [SerializeField]
    private GameObject taskListButton;
    [SerializeField]
    private GameObject purchaseCoinCanvas;
    /// <summary>
    /// Its first child Text is set at start; ChangeCoinNumberText writes child 1's Text directly.
    /// </summary>
    [SerializeField]
    private GameObject purchaseCoinButton;
    [SerializeField]
    private GameObject purchaseHealthCanvas;
    /// <summary>
    /// Child 0 holds the heart image, which has an unlimited icon at child 0 and a limited icon
    /// with count at child 1. Child 1 is the countdown Text and child 2 is what OpenCountDownText
    /// shows in its place.
    /// </summary>
    [SerializeField]
    private GameObject purchaseHealthButton;
    [SerializeField]
    private GameObject dailyCheckCanvas;
    [SerializeField]
    private GameObject plateCanvas;
    /// <summary>
    /// Vertical scrolling is switched off by ResetStatus and switched back on wherever
    /// FinishAllEvents becomes true.
    /// </summary>
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private GameObject settingCanvas;
    [SerializeField]
    private GameObject adsButton;

    private MapSystem mapSystem;
    private TaskSystem taskSystem;
    /// <summary>
    /// Kept so CountDown can stop itself through StopCoroutine with this same enumerator.
    /// </summary>
    private IEnumerator countDownIEnumerator;
    /// <summary>
    /// Kept so CountDownUnlimitedLife can stop itself through StopCoroutine with this same
    /// enumerator.
    /// </summary>
    private IEnumerator countDownUnlimitedLife;
    static System.Action abb;

    private void Awake()
    {
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Initialize must run first: PlayGame uses mapSystem, which Initialize assigns, and relies on
    /// the flags that ResetStatus clears.
    /// </summary>
    void Start()
    {
        Initialize();
        PlayGame();

        Input.multiTouchEnabled = false;
    }

    /// <summary>
    /// The three BackMode checks are independent ifs, so only the matching branch runs. A mode
    /// matching none leaves FinishAllEvents false and scrolling off.
    /// </summary>
    void PlayGame()
    {
        if (M_GameData.GetBackMode() == BackMode.AppMode)
        {
            // EnterMapScene hides the mascot until the daily check finishes, then walks it in.
            RedirectScrollView(mapSystem.GetLevelPoint(M_GameData.getLastLevel()));
            StartCoroutine(EnterMapScene());
        }
        if (M_GameData.GetBackMode() == BackMode.ChapterMode)
        {
            Common_Expand.delayCall(this, () =>
            {
                return;
            }, 0);
            // With the mascot shown and a new level opened, the door-jump animation and the
            // new-level chain run, and that chain sets FinishAllEvents later. Otherwise the map is
            // unlocked at once.
            if (mapSystem.GetAFeng().activeSelf == true)
            {
                RedirectScrollView(mapSystem.GetLevelPoint(M_GameData.getLastLevel()));
                if (M_GameData.getIsOpenNewLevel() == true)
                {
                    mapSystem.PlayAFengAnimation(AFengAnimationIndex.DoorJumpToNewLevel);
                    ProcessNewLevelEvent();
                }
                else
                {
                    MapSceneStatus.SetFinishAllEvents(true);
                    scrollRect.vertical = true;
                    mapSystem.AFengMoveToLevelPoint(M_GameData.getLastLevel());
                    mapSystem.PlayAFengAnimation(AFengAnimationIndex.Normal);
                }
            }
            else
            {
                // With the mascot hidden, no events play and only the scroll target depends on the
                // door mode.
                MapSceneStatus.SetFinishAllEvents(true);
                scrollRect.vertical = true;
                if (M_GameData.GetDoorMode() == DoorMode.inDoor)
                {
                    // Back through an in door the mascot comes out at this chapter's out door, at
                    // its last level (chapters hold 30 levels), for example chapter 2 gives level 60.
                    RedirectScrollView(mapSystem.GetLevelPoint(M_GameData.GetCurrentChapter() * 30));
                }
                else
                {
                    // On through an out door it comes in at the in door, at the chapter's first
                    // level, for example chapter 2 gives (2 - 1) * 30 + 1 = 31.
                    RedirectScrollView(mapSystem.GetLevelPoint((M_GameData.GetCurrentChapter() - 1) * 30 + 1));
                }
            }
        }
        if (M_GameData.GetBackMode() == BackMode.GameMode)
        {
            if (mapSystem.GetAFeng().activeSelf == true)
            {
                // The task progress animation runs alongside whichever branch follows.
                StartCoroutine(taskCanvas.GetComponent<TaskCanvasManager>().ShowProgressAnimation());
                mapSystem.PlayAFengAnimation(AFengAnimationIndex.Normal);
                // Puts the mascot one level back, e.g. level 11 when getLastLevel() is 12. The
                // JumpNewLevelPoint branch starts from there, and the no-new-level branch moves it
                // onto level 12.
                mapSystem.AFengMoveToLevelPoint(M_GameData.getLastLevel() - 1);
                if (M_GameData.getIsOpenNewLevel() == true)
                {
                    // For a new chapter, the view goes to the out door unless every level is
                    // complete. ShowNewChapterAniamtion then waits for FinishTaskListShow before
                    // its story plays.
                    if (M_GameData.getIsOpenNewChapter() == true)
                    {
                        if (M_GameData.IsCompleteAllLevel() == false)
                        {
                            RedirectScrollView(mapSystem.GetOutDoor());
                        }
                        else
                        {
                            RedirectScrollView(mapSystem.GetLevelPoint(M_GameData.GetCurrentLevel()));
                        }
                        StartCoroutine(ShowNewChapterAniamtion());
                    }
                    else
                    {
                        RedirectScrollView(mapSystem.GetLevelPoint(M_GameData.getLastLevel()));
                        Debug.Log("播放任务");
                        mapSystem.PlayAFengAnimation(AFengAnimationIndex.JumpNewLevelPoint);
                        ProcessNewLevelEvent();
                    }
                }
                else
                {
                    MapSceneStatus.SetFinishAllEvents(true);
                    scrollRect.vertical = true;
                    mapSystem.AFengMoveToLevelPoint(M_GameData.getLastLevel());
                    mapSystem.PlayAFengAnimation(AFengAnimationIndex.Normal);
                    RedirectScrollView(mapSystem.GetLevelPoint(M_GameData.GetCurrentLevel()));
                }
            }
            else
            {
                MapSceneStatus.SetFinishAllEvents(true);
                scrollRect.vertical = true;
                RedirectScrollView(mapSystem.GetLevelPoint(M_GameData.GetCurrentLevel()));
            }
        }
    }

    /// <summary>
    /// The order matters: ResetStatus clears the flags before mapSystem.Initialize and the popups
    /// that may set them.
    /// </summary>
    void Initialize()
    {
        if (M_GameData.getIsMusicOpen())
        {
            Glb<CommonCode.SndMgr>.Inst.changeBgm("map", true, true, false);
        }
        mapSystem = this.gameObject.GetComponent<MapSystem>();
        taskSystem = TaskSystem.GetInstance();

        ScreenFit();
        ResetStatus();
        mapSystem.Initialize();     //Level PreLoad for UI

        //Task List
        if (taskSystem.CheckIsClaimedInList() == true)
        {
            // "after" is shown when CheckIsClaimedInList is true; otherwise "loop" plays.
            // ChangeTaskListState only ever switches back to "loop".
            taskListButton.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "after", true);
        }
        else
        {
            taskListButton.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "loop", true);
        }
        taskCanvas.SetActive(false);
        // The task canvas is hidden and its data buffer cleared on every scene start.
        taskSystem.ClearTaskDataBuffer();

        //Coin Ui
        purchaseCoinButton.GetComponentInChildren<Text>().text = M_GameData.GetPlayerGold().ToString();

        //Health Ui
        if (M_GameData.CheckFinishCountDownUnlimitedHealth() == true)
        {
            // The unlimited-health flag is recomputed on each scene start from whether its
            // countdown has finished.
            M_GameData.SetUnlimitedHealth(false);
        }
        else
        {
            M_GameData.SetUnlimitedHealth(true);
        }

        if (M_GameData.GetUnlimitedHealth() == true)
        {
            // Unlimited health shows its own countdown; the heart-recovery countdown is not
            // started in that case.
            UnlimitedHealthCountDown();
        }
        else
        {
            ChangeHeartStatus("limited");
            CheckCountDownRecover();
        }

        //DailyCheck
        ProcessDailyCheck();


        // The idle-reminder loop runs for the life of this component but acts only once
        // FinishAllEvents is true.
        StartCoroutine(NoTouch());
        //Ads Button
        SetAdsButtonStatus();
    }

    /// <summary>
    /// Keeps the scroll view's width and gives it the canvas height.
    /// </summary>
    void ScreenFit()                                    //Make Map Content Can Fill The Screen
    {
        Vector2 tempSize = scrollView.sizeDelta;
        scrollView.sizeDelta = new Vector2(tempSize.x, mapCanvas.sizeDelta.y);
    }

    /// <summary>
    /// Example: a view 1920 high (half 960) and a point at y 3000 give content y -(3000 - 960) =
    /// -2040. A point at y 500, not above 960, gives content y 0. The top end is not clamped.
    /// </summary>
    void RedirectScrollView(GameObject Point)           //Redirect The ScrollRect Content anchoredPosition For Target Point
    {
        float height = scrollView.rect.height;
        float halfPoint = scrollView.rect.height / 2;
        float contentX = content.anchoredPosition.x;
        float pointY = Point.GetComponent<RectTransform>().anchoredPosition.y;

        if (pointY > halfPoint)
        {
            content.anchoredPosition = new Vector2(contentX, -(pointY - height / 2));
        }
        else
        {
            content.anchoredPosition = new Vector2(contentX, 0);
        }
        return;
    }

    /// <summary>
    /// A new popup instance is created on each click; the popup's own manager handles it from then
    /// on.
    /// </summary>
    public void ClickHealthButton()
    {
        if (MapSceneStatus.GetFinishAllEvents() == true)
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
            GameObject purchaseHealthCanvasInstance = Instantiate(purchaseHealthCanvas, Vector2.zero, Quaternion.identity);
            purchaseHealthCanvasInstance.GetComponent<PurchaseHealthCanvasManager>().Initialize();
        }
    }

    public void ClickPlateButton()
    {
        if (MapSceneStatus.GetFinishAllEvents() == true)
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
            GameObject plateCanvasInstance = Instantiate(plateCanvas, Vector2.zero, Quaternion.identity);
            plateCanvasInstance.GetComponent<PlateCanvasManager>().Initialize();
        }
    }

    /// <summary>
    /// "unlimited" shows icon child 0, and "limited" shows icon child 1 with the current heart
    /// count. Any other string changes nothing.
    /// </summary>
    void ChangeHeartStatus(string status)
    {
        GameObject heartImage = purchaseHealthButton.transform.GetChild(0).gameObject;
        if (status.Equals("unlimited"))
        {
            heartImage.transform.GetChild(0).gameObject.SetActive(true);
            heartImage.transform.GetChild(1).gameObject.SetActive(false);
        }
        if (status.Equals("limited"))
        {
            heartImage.transform.GetChild(0).gameObject.SetActive(false);
            heartImage.transform.GetChild(1).gameObject.SetActive(true);
            heartImage.transform.GetChild(1).GetComponentInChildren<Text>().text = M_GameData.getHeart().ToString();
        }
    }

    public void ChangeCoinNumberText()
    {
        purchaseCoinButton.transform.GetChild(1).GetComponent<Text>().text = M_GameData.GetPlayerGold().ToString();
    }

    public void ChangeHeartNumberText()
    {
        purchaseHealthButton.transform.GetChild(0).GetComponentInChildren<Text>().text = M_GameData.getHeart().ToString();
    }

    public void ClickCoinButton()
    {
        if (MapSceneStatus.GetFinishAllEvents() == true)
        {
        }
    }

    public void ClickTaskList()
    {
        if (MapSceneStatus.GetFinishAllEvents() == true)
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
            taskCanvas.GetComponent<TaskCanvasManager>().ShowTaskList();
        }
    }

    public void ClickSetting()
    {
        if (MapSceneStatus.GetFinishAllEvents() == true)
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
            GameObject settingCanvasInstance = Instantiate(settingCanvas, Vector2.zero, Quaternion.identity);
            settingCanvasInstance.GetComponent<SettingCanvasManager>().Initilization();
        }
    }

    /// <summary>
    /// With a pending task or story, the animation chain and AutoOpenLevel run together, and the
    /// chain sets AutoOpenGame at its end when no other character is involved. Without one,
    /// AutoOpenGame is set now, so AutoOpenLevel waits only for the mascot to arrive.
    /// </summary>
    public void ProcessNewLevelEvent()
    {
        if (taskSystem.GetLastTaskOrStory() != null)
        {
            StartCoroutine(ShowNewLevelAllAnimation(taskSystem.GetLastTaskOrStory()));
            StartCoroutine(AutoOpenLevel());
            // Clearing the pending entry makes it play once; the coroutine already holds its own
            // reference in task.
            taskSystem.SetLastTaksOrStory(null);
        }
        else
        {
            MapSceneStatus.SetAutoOpenGame(true);
            StartCoroutine(AutoOpenLevel());
        }
    }

    /// <summary>
    /// Each stage either starts an animation whose owner sets the matching flag, or sets that flag
    /// itself when the stage is skipped. It then polls once per frame. The flags are cleared only
    /// by ResetStatus, so each stage runs at most once per scene load.
    /// </summary>
    IEnumerator ShowNewLevelAllAnimation(TaskControl task)
    {
        while (MapSceneStatus.GetAFengInPoint() == false)           //Check A-Feng Arrived
        {
            yield return null;
        }

        if (task.GetShow().CheckIsTaskAnimation() == true)          //Start New Task Animation
        {
            mapSystem.PlayTaskPointAnimation(task.GetCorrespondingLevel());
        }
        else
        {
            MapSceneStatus.SetFinishTaskPointAnimation(true);
        }

        while(MapSceneStatus.GetFinishTaskPointAnimation() == false)//End Task Point Animation
        {
            yield return null;
        }
        
        if(task.GetShow().CheckIsConversationAnimation() == true)   //Start Other Character Entering Animation
        {
            mapSystem.PlayOtherCharacterEnteranceAnimation(task.GetCorrespondingLevel());
        }
        else
        {
            MapSceneStatus.SetFinishOtherCharacterEnteranceAnimation(true);
        }

        while(MapSceneStatus.GetFinishOtherCharacterEnteranceAnimation() == false)  //End Other Character Entering Animation
        {
            yield return null;
        }

        mapSystem.PlayAFengAnimation(AFengAnimationIndex.ShakeHand);
        yield return new WaitForSeconds(1f);
        // The conversation runs as its own coroutine; this one waits for
        // FinishConversationAnimation to be set.
        StartCoroutine(taskCanvas.GetComponent<TaskCanvasManager>().ShowConversationAnimation(task));

        while(MapSceneStatus.GetFinishConversationAnimation() == false)   //End Conversation
        {
            yield return null;
        }

        // Only tasks get an introduction; stories skip it by setting the flag directly.
        if(task.CheckIsTask() == true)                              //Start Task Introudction
        {
            taskCanvas.GetComponent<TaskCanvasManager>().ShowTaskIntroduction(task);
        }
        else
        {
            MapSceneStatus.SetFinishTaskIntroduction(true);
        }
        while (MapSceneStatus.GetFinishTaskIntroduction() == false) //End Task Introducion
        {
            yield return null;
        }

        // When another character took part, this coroutine starts the exit animation and does not
        // set AutoOpenGame. AutoOpenLevel then keeps waiting until other code sets it.
        if (task.GetShow().CheckIsConversationAnimation() == true)  //Other Character Exit Or Auto Open
        {
            mapSystem.PlayOtherCharacterExitAnimation();
        }
        else
        {
            yield return new WaitForSeconds(1f);
            MapSceneStatus.SetAutoOpenGame(true);
        }
    }

    /// <summary>
    /// The chapter-door story runs after the task list has been shown. It clears the new-chapter
    /// flag once the entrance is done, so the sequence does not repeat on the next return.
    /// </summary>
    IEnumerator ShowNewChapterAniamtion()
    {
        while (MapSceneStatus.GetFinishTaskListShow() == false)
        {
            yield return null;
        }
        TaskControl story = taskSystem.GetDoorStory();

        if (story.GetShow().CheckIsConversationAnimation() == true)
        {
            mapSystem.PlayOtherCharacterEnteranceAnimation(story.GetCorrespondingLevel());
        }
        else
        {
            MapSceneStatus.SetFinishOtherCharacterEnteranceAnimation(true);
        }

        while (MapSceneStatus.GetFinishOtherCharacterEnteranceAnimation() == false)
        {
            yield return null;
        }
        M_GameData.setIsOpenNewChapter(false);
        Debug.Log("其他动物出现动画结束");
        mapSystem.PlayAFengAnimation(AFengAnimationIndex.ShakeHand);
        yield return new WaitForSeconds(1f);
        StartCoroutine(taskCanvas.GetComponent<TaskCanvasManager>().ShowConversationAnimation(story));

        while (MapSceneStatus.GetFinishConversationAnimation() == false)
        {
            yield return null;
        }
        // If levels remain, the mascot jumps to the door and this coroutine leaves the map locked.
        // Only when all levels are complete does it clear the new-level flag and unlock the map
        // here.
        if (M_GameData.IsCompleteAllLevel() == false)
        {
            mapSystem.PlayAFengAnimation(AFengAnimationIndex.LevelJumpToDoor);
        }
        else
        {
            M_GameData.setIsOpenNewLevel(false);
            scrollRect.vertical = true;
            MapSceneStatus.SetFinishAllEvents(true);
        }
        
    }

    /// <summary>
    /// Both conditions must hold. The map is unlocked first, then the last level point is clicked
    /// as if by the player.
    /// </summary>
    IEnumerator AutoOpenLevel()
    {
        while(MapSceneStatus.GetAFengInPoint() == false || MapSceneStatus.GetAutoOpenGame() == false)
        {
            yield return null;
        }
        MapSceneStatus.SetFinishAllEvents(true);
        scrollRect.vertical = true;
        GameObject levelPoint = mapSystem.GetLevelPoint(M_GameData.getLastLevel());
        levelPoint.GetComponent<LevelPointControl>().ClickSelf();
    }
    /// <summary>
    /// The MapSceneStatus fields are static and keep their values across scene loads, so they are
    /// cleared here on every start. FinishDailyCheck is set separately by ProcessDailyCheck, and
    /// the new-chapter and new-level flags are cleared only when coming back in AppMode.
    /// </summary>
    void ResetStatus()
    {
        if (M_GameData.GetBackMode() == BackMode.AppMode)
        {
            M_GameData.setIsOpenNewChapter(false);
            M_GameData.setIsOpenNewLevel(false);
        }
        MapSceneStatus.SetFinishTaskProgressAnimation(false);
        MapSceneStatus.SetAFengInPoint(false);
        MapSceneStatus.SetFinishTaskPointAnimation(false);
        MapSceneStatus.SetFinishOtherCharacterEnteranceAnimation(false);
        MapSceneStatus.SetFinishConversationAnimation(false);
        MapSceneStatus.SetFinishTaskIntroduction(false);
        MapSceneStatus.SetAutoOpenGame(false);
        MapSceneStatus.SetFinishAllEvents(false);
        MapSceneStatus.SetFinishTaskListShow(false);
        scrollRect.vertical = false;
    }

    /// <summary>
    /// When a heart was used, the game start time becomes the countdown start.
    /// ProcessHealthCountDown then runs before the heart count is compared with the maximum.
    /// </summary>
    void CheckCountDownRecover()
    {
        if (M_GameData.getHeartUse() == true)
        {
            M_GameData.TransferGameStarTimeToCountDown();
        }
        M_GameData.ProcessHealthCountDown();

        if (M_GameData.getHeart() < GlobalConstVariable.Max_heartNum)
        {
            
            OpenCountDownText(true);
            StartCoroutine(countDownIEnumerator = CountDown(purchaseHealthButton.transform.GetChild(1).GetComponent<Text>()));
        }
        else
        {
            OpenCountDownText(false);
        }
    }

    /// <summary>
    /// Example with a 30-minute limit and 4:20 elapsed: second = 60 - 20 = 40 and minute = 30 - 4 -
    /// 1 = 25, so the text shows "25:40". At exactly 5:00 elapsed, the seconds are 0 and the text
    /// shows "25:00".
    /// </summary>
    IEnumerator CountDownUnlimitedLife(Text countDown)
    {
        long temp = Convert.ToInt64(PlayerPrefs.GetString("countDownTimeUnlimitedHealth"));
        DateTime oldDate = DateTime.FromBinary(temp);

        while (true)
        {
            TimeSpan difference = DateTime.Now.Subtract(oldDate);
            int second = difference.Seconds == 0 ? 0 : 60 - difference.Seconds;
            int minute = PlayerPrefs.GetInt("countDownCDUnlimiteHealth") - (int)difference.TotalMinutes - (difference.Seconds > 0 ? 1 : 0);
            if (minute >= 0 && second >= 0)
            {
                countDown.text = string.Format("{0:D2}:{1:D2}", minute, second);
            }
            yield return new WaitForSeconds(1f);
            if ((minute == 0 && second == 0) || minute < 0)
            {
                // StopCoroutine on its own stored enumerator ends this coroutine at its next
                // yield, so the lines below still run first.
                StopCoroutine(countDownUnlimitedLife);
                string content = LanguageManager.GetInstance().GetGameText((int)UITextIndex.Full);
                countDown.text = content;
                ChangeHeartStatus("limited");
                M_GameData.SetUnlimitedHealth(false);
                yield return null;
            }
        }
    }



    /// <summary>
    /// The outer loop covers one recovery cycle per heart. It re-reads the start time each cycle,
    /// because ProcessHealthCountDown is called whenever a cycle reaches zero.
    /// </summary>
    IEnumerator CountDown(Text countDown)
    {
        while (M_GameData.getHeart() < GlobalConstVariable.Max_heartNum)
        {
            long temp = Convert.ToInt64(PlayerPrefs.GetString("countDownTime"));
            DateTime oldDate = DateTime.FromBinary(temp);
            Debug.Log(oldDate);
            while (true)
            {
                TimeSpan difference = DateTime.Now.Subtract(oldDate);
                int second = difference.Seconds == 0 ? 0 : 60 - difference.Seconds;
                int minute = GlobalConstVariable.countDownCD - (int)difference.TotalMinutes - (difference.Seconds > 0 ? 1 : 0);
                // Time is shown as minutes and seconds left of GlobalConstVariable.countDownCD,
                // with the same arithmetic as CountDownUnlimitedLife. Once minute goes negative,
                // no wait happens and the cycle ends on this pass.
                if (minute >= 0 && second >= 0)
                {
                    countDown.text = string.Format("{0:D2}:{1:D2}", minute, second);
                    yield return new WaitForSeconds(1f);
                }

                if ((minute == 0 && second == 0) || minute < 0)
                {
                    M_GameData.ProcessHealthCountDown();
                    if (M_GameData.getHeart() >= GlobalConstVariable.Max_heartNum)
                    {
                        if (countDownIEnumerator != null)
                        {
                            StopCoroutine(countDownIEnumerator);
                        }
                        string content = LanguageManager.GetInstance().GetGameText((int)UITextIndex.Full);
                        countDown.text = content;
                        yield return null;
                    }
                    // Breaking out makes the outer loop reload "countDownTime" for the next heart,
                    // or end once the hearts are full.
                    break;
                }
                // Catches hearts reaching the maximum through other code during a cycle, not only
                // at a cycle's end.
                if (M_GameData.getHeart() >= GlobalConstVariable.Max_heartNum)
                {
                    if (countDownIEnumerator != null)
                    {
                        StopCoroutine(countDownIEnumerator);
                    }
                    string content = LanguageManager.GetInstance().GetGameText((int)UITextIndex.Full);
                    countDown.text = content;
                    yield return null;
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// True only when strictly more than countDownTouchCD seconds have passed since the last stored
    /// touch time.
    /// </summary>
    public bool CheckFinishCountDownTouch()
    {
        long temp = Convert.ToInt64(PlayerPrefs.GetString("countDownTouchTime"));
        DateTime oldDate = DateTime.FromBinary(temp);
        TimeSpan difference = DateTime.Now.Subtract(oldDate);
        if (difference.TotalSeconds > GlobalConstVariable.countDownTouchCD)
            return true;
        else
            return false;
    }



    /// <summary>
    /// The mascot stays hidden until the daily check is finished. It is then placed at totalLevel
    /// when every level is complete, or at the last level otherwise.
    /// </summary>
    IEnumerator EnterMapScene()
    {
        mapSystem.GetAFeng().SetActive(false);

        while (MapSceneStatus.GetFinishDailyCheck() == false)
        {
            yield return null;
        }

        mapSystem.GetAFeng().SetActive(true);
        if (M_GameData.IsCompleteAllLevel() == true)
        {
            mapSystem.AFengMoveToLevelPoint(GlobalConstVariable.totalLevel);
        }
        else
        {
            mapSystem.AFengMoveToLevelPoint(M_GameData.getLastLevel());
        }
        mapSystem.PlayAFengAnimation(AFengAnimationIndex.EnterScene);
        // On a first run, with the level-1 task not started and the last level at 1, the level-1
        // story starts and plays the full new-level chain. Every other case just waits for the
        // mascot and auto-opens the last level.
        if (taskSystem.GetCertainTaskByLevel(1).GetIsStart() == false && M_GameData.getLastLevel() == 1)
        {
            taskSystem.StartNewTaskOrStory(1);
            ProcessNewLevelEvent();
        }
        else
        {
            while (MapSceneStatus.GetAFengInPoint() == false)
            {
                yield return null;
            }
            MapSceneStatus.SetAutoOpenGame(true);
            StartCoroutine(AutoOpenLevel());
        }
    }


    /// <summary>
    /// While the daily check popup is open, FinishDailyCheck stays false, and EnterMapScene waits
    /// for something to set it true.
    /// </summary>
    void ProcessDailyCheck()
    {
        if(M_GameData.CheckFreeTurnReward() == true)
        {
            MapSceneStatus.SetFinishDailyCheck(false);
            GameObject dailyCheckCanvasInstance = Instantiate(dailyCheckCanvas, Vector2.zero, Quaternion.identity);
            dailyCheckCanvasInstance.GetComponent<DailyCheckCanvasManager>().initilization();
        }
        else
        {
            MapSceneStatus.SetFinishDailyCheck(true);
        }
    }

    /// <summary>
    /// Every pointer over a UI object resets the idle timestamp. Once the idle time passes, the
    /// reminder shows, the loop waits 2 seconds and the timer restarts. yield return 0 waits one
    /// frame, like null.
    /// </summary>
    IEnumerator NoTouch()
    {
        PlayerPrefs.SetString("countDownTouchTime", DateTime.Now.ToBinary().ToString());
        while(true)
        {
            if (MapSceneStatus.GetFinishAllEvents() == true)
            {
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    PlayerPrefs.SetString("countDownTouchTime", DateTime.Now.ToBinary().ToString());
                }
                if (CheckFinishCountDownTouch() == true && EventSystem.current.IsPointerOverGameObject() == false)
                {
                    mapSystem.OpenAFengReminder();
                    yield return new WaitForSeconds(2f);
                    PlayerPrefs.SetString("countDownTouchTime", DateTime.Now.ToBinary().ToString());
                }
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Shows either the countdown Text (child 1) or child 2; both hold opposite states at all
    /// times.
    /// </summary>
    void OpenCountDownText(bool open)
    {
        if (open == true)
        {
            purchaseHealthButton.transform.GetChild(1).gameObject.SetActive(true);
            purchaseHealthButton.transform.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            purchaseHealthButton.transform.GetChild(1).gameObject.SetActive(false);
            purchaseHealthButton.transform.GetChild(2).gameObject.SetActive(true);
        }
    }

    public void ChangeTaskListState()
    {
        if (taskSystem.CheckIsClaimedInList() == false)
        {
            taskListButton.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "loop", true);
        }
    }


    /// <summary>
    /// Uses the same child 1 Text as the heart-recovery countdown.
    /// </summary>
    public void UnlimitedHealthCountDown()
    {
        ChangeHeartStatus("unlimited");
        OpenCountDownText(true);
        StartCoroutine(countDownUnlimitedLife = CountDownUnlimitedLife(purchaseHealthButton.transform.GetChild(1).GetComponent<Text>()));
    }

    public void SetAdsButtonStatus()
    {
        if (AdsManager.GetInstance().CheckFinishAdsCD(AdsID.ads1) == true)
        {
            if (AdsManager.GetInstance().HasAds("Reward") == true)
            {
                adsButton.SetActive(false);
            }
            else
            {
                adsButton.SetActive(false);
            }
        }
        else
        {
            adsButton.SetActive(false);
        }
    }
    

    /// <summary>
    /// The ad cooldown starts before the ad is shown. The reward callback adds 50 gold, e.g. 120
    /// becomes 170, and refreshes the ads button.
    /// </summary>
    public void ClickAdsButton()
    {
        if(MapSceneStatus.GetFinishAllEvents() == true)
        {
            AdsManager.GetInstance().SetAdsCD(AdsID.ads1);
            AdsManager.GetInstance().ShowRewardAds(() =>
            {
                int playerGold = M_GameData.GetPlayerGold() + 50;
                M_GameData.SetPlayerGold(playerGold);
                SetAdsButtonStatus();
            }, null);
        }
    }
}
