/*
 * Builds the map for the current chapter from the prefab "MapRes/Chapter{n}". It sets background
 * sprites and spawns clouds, 30-per-chapter level points, entrance and exit doors, and Spine
 * task-point and character animations. After setup it drives the mascot `aFengObject` through
 * coroutines. These wait on `MapSceneStatus` flags, play shakes and jumps on fixed timers, and set
 * further flags when done. Global level numbers are mapped onto the current chapter's point list
 * by taking the level modulo 30. `Initialize` must run first, because every other method reads the
 * lists and door fields it fills.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using static M_Functions;
using Spine;

public class MapSystem : MonoBehaviour
{
    private bool openNewLevel = true;
    [SerializeField] private GameObject aFengObject;
    [SerializeField] private GameObject levelPointPrefab;
    [SerializeField] private Transform levelPointsParent;
    [SerializeField] private GameObject doorPrefab;
    [SerializeField] private Image[] closeShot;
    [SerializeField] private Image[] longShot;
    [SerializeField] private Transform mediumShot;
    [SerializeField] private GameObject cloudPrefab;
    [SerializeField] private Transform taskPointAnimationParent;
    [SerializeField] private GameObject taskPointAnimationPrefab;
    [SerializeField] private Transform characterAnimationParent;
    [SerializeField] private GameObject characterAnimationPrefab;
    [SerializeField] private GameObject comingSoon;
    /// <summary>
    /// Holds only the current chapter's points, in position-data order, so index 0 is the chapter's
    /// first level.
    /// </summary>
    private List<GameObject> levelPointList = new List<GameObject>();
    private GameObject inDoorObject;
    private GameObject outDoorObject;
    /// <summary>
    /// Keyed by global level number taken from `TaskSystem`'s index lists, not by the loop index.
    /// Adding a duplicate level throws.
    /// </summary>
    private Dictionary<int, GameObject> taskPointAnimationList = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> characterAnimationList = new Dictionary<int, GameObject>();
    /// <summary>
    /// Set by `PlayOtherCharacterEnteranceAnimation`. `PlayOtherCharacterExitAnimation` uses it, so
    /// the entrance must be played first.
    /// </summary>
    private SkeletonAnimation lastCharacterAnimation;
    private const string taskPoint = "_TaskPoint";

    public void Initialize()
    {
        string resource = "MapRes/Chapter" + M_GameData.GetCurrentChapter();
        GameObject mapObject = Resources.Load<GameObject>(resource);
        // The prefab's `MapData` component supplies both the position data and every sprite and
        // Spine array used below.
        MapScriptableObject positionData = mapObject.GetComponent<MapData>().GetPositionData();

        Sprite[] longShotResource = mapObject.GetComponent<MapData>().GetLongShotResource();
        // The loop count comes from the resource array, so `longShot` must have at least that many
        // images.
        for (int i = 0; i < longShotResource.Length; i++)
        {
            longShot[i].sprite = longShotResource[i];
        }
        Sprite[] closeShotResource = mapObject.GetComponent<MapData>().GetCloseShotResource();
        for (int i = 0; i < closeShotResource.Length; i++)
        {
            closeShot[i].sprite = closeShotResource[i];
        }
        Sprite[] mediumShotResource = mapObject.GetComponent<MapData>().GetMediumShotResource();
        // The count comes from `cloudPointPositions`. The medium-shot sprites, scales and offsets
        // are read with the same index and must be at least as long.
        for (int i = 0; i < positionData.cloudPointPositions.Count; i++)
        {
            GameObject cloudPointObject = Instantiate(cloudPrefab, mediumShot);
            cloudPointObject.transform.localPosition = positionData.cloudPointPositions[i];
            cloudPointObject.GetComponent<Image>().sprite = mediumShotResource[i];
            cloudPointObject.GetComponent<Image>().SetNativeSize();
            cloudPointObject.transform.localScale = positionData.cloudPointScales[i];
            cloudPointObject.GetComponent<CloudControl>().MoveAnimation(positionData.cloudPointOffsets[i]);
        }

        for (int i = 0; i < positionData.levelPointPositions.Count; i++)
        {
            GameObject levelObject = Instantiate(levelPointPrefab, levelPointsParent);
            levelObject.transform.localPosition = positionData.levelPointPositions[i];
            levelObject.transform.localScale = new Vector3(1, 1, 1);
            // Converts the chapter-local index to a global level number. For example, chapter 3
            // gives `i = 0` → 61 and `i = 29` → 90.
            int levelNum = (M_GameData.GetCurrentChapter() - 1) * 30 + (i + 1);
            levelObject.GetComponent<LevelPointControl>().Initialize(levelNum);
            AddToList(levelObject);
        }

        // Chapter 1 gets no entrance door and chapter 5 gets no exit door. `GetInDoor` and
        // `GetOutDoor` return null in those chapters.
        if (M_GameData.GetCurrentChapter() != 1)
        {
            inDoorObject = Instantiate(doorPrefab, levelPointsParent);
            inDoorObject.transform.localPosition = positionData.inDoor;
            inDoorObject.transform.localScale = new Vector3(1, 1, 1);

            inDoorObject.GetComponent<DoorControl>().Initialize("in");
        }

        if (M_GameData.GetCurrentChapter() != 5)
        {
            outDoorObject = Instantiate(doorPrefab, levelPointsParent);
            outDoorObject.transform.localPosition = positionData.outDoor;
            outDoorObject.transform.localScale = new Vector3(1, 1, 1);

            outDoorObject.GetComponent<DoorControl>().Initialize("out");
        }

        SetAFeng(aFengObject);
        // The mascot is set up and shown only on a newly opened chapter or when viewing the
        // chapter that holds the last level. In any other chapter it is hidden.
        if (M_GameData.getIsOpenNewChapter() || M_GameData.GetCurrentChapter() == M_GameData.getLastChapter())
        {
            aFengObject.GetComponent<AFengControl>().Initialize();
            ChangeAFengDirection();
        }
        else
        {
            aFengObject.SetActive(false);
        }

        //點圖片動畫
        TaskSystem.GetInstance().SetAnimationIndex();
        // `SetAnimationIndex` is called just before this line, so the index lists read in the
        // loops below are already built.
        SkeletonDataAsset[] taskAnimationResource = mapObject.GetComponent<MapData>().GetTaskAnimationResource();
        for (int i = 0; i < positionData.taskPointPositions.Count; i++)
        {
            GameObject animationObject = Instantiate(taskPointAnimationPrefab, taskPointAnimationParent);
            animationObject.transform.localPosition = positionData.taskPointPositions[i];
            animationObject.transform.localScale = positionData.taskPointScales[i];

            SkeletonAnimation skeletonAnimation = animationObject.GetComponent<SkeletonAnimation>();
            skeletonAnimation.skeletonDataAsset = taskAnimationResource[i];
            skeletonAnimation.Initialize(true);
            // The track is cleared so that only the state chosen below plays.
            skeletonAnimation.state.ClearTrack(0);
            // Task points flagged in `elementIndex` show an item-base sprite (child 0) and a cover
            // image (child 1). Other points hide both children.
            if (positionData.elementIndex[i])
            {
                animationObject.transform.GetChild(0).GetComponent<Image>().sprite = mapObject.GetComponent<MapData>().GetItemBase();
                animationObject.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
                animationObject.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
            }
            else
            {
                animationObject.transform.GetChild(0).gameObject.SetActive(false);
                animationObject.transform.GetChild(1).gameObject.SetActive(false);
            }
            // A task point counts as pending when its level is at or beyond the last level and
            // that level point is `PLAYABLE`. Pending points loop "loop". All others show "after"
            // with the cover hidden, and `PlayTaskPointAnimation` checks that hidden cover later.
            if (TaskSystem.GetInstance().GetMapPointAnimationIndex()[i] >= M_GameData.getLastLevel() &&
                GetLevelPoint(TaskSystem.GetInstance().GetMapPointAnimationIndex()[i]).GetComponent<LevelPointControl>().GetStatus() == LevelStatus.PLAYABLE)
            {
                skeletonAnimation.state.SetAnimation(0, "loop", true);
            }
            else
            {
                skeletonAnimation.state.SetAnimation(0, "after", true);
                animationObject.transform.GetChild(1).gameObject.SetActive(false);
            }
            taskPointAnimationList.Add(TaskSystem.GetInstance().GetMapPointAnimationIndex()[i], animationObject);
        }

        SkeletonDataAsset[] characterAnimationResource = mapObject.GetComponent<MapData>().GetCharacterAnimationResource();
        for (int i = 0; i < positionData.characterPointPositions.Count; i++)
        {
            GameObject animationObject = Instantiate(characterAnimationPrefab, characterAnimationParent);
            animationObject.transform.localPosition = positionData.characterPointPositions[i];
            animationObject.transform.localScale = new Vector3(1, 1, 1);

            SkeletonAnimation skeletonAnimation = animationObject.GetComponent<SkeletonAnimation>();
            skeletonAnimation.skeletonDataAsset = characterAnimationResource[i];
            skeletonAnimation.Initialize(true);
            skeletonAnimation.state.ClearTrack(0);

            // Characters placed left of the parent's origin are mirrored.
            if (animationObject.transform.localPosition.x < 0)
            {
                skeletonAnimation.skeleton.FlipX = true;
            }
            // Hidden until `PlayOtherCharacterEnteranceAnimation` activates it for its level.
            animationObject.SetActive(false);
            characterAnimationList.Add(TaskSystem.GetInstance().GetCharacterAnimationIndex()[i], animationObject);
        }
        
        if (M_GameData.GetCurrentChapter() == 5)
        {
            comingSoon.SetActive(true);
        }
        else
        {
            comingSoon.SetActive(false);
        }
    }

    //取得關卡號碼的關卡
    public GameObject GetLevelPoint(int level)
    {
        // Once every level is complete, numbers past 150 clamp to the final point. Without the
        // clamp, 151 would wrap to index 0.
        if (M_GameData.IsCompleteAllLevel() && level > GlobalConstVariable.totalLevel)
        {
            return levelPointList[ConvertLevelNumToIndex(GlobalConstVariable.totalLevel)];
        }
        // Only the position within the chapter is used. Level 35 and level 5 both give index 4 of
        // the current chapter's list.
        return levelPointList[ConvertLevelNumToIndex(level)];
    }
    private void AddToList(GameObject LevelPoint)
    {
        levelPointList.Add(LevelPoint);
    }
    private void SetAFeng(GameObject gb)
    {
        aFengObject = gb;
    }
    public GameObject GetAFeng()
    {
        return aFengObject;
    }

    /// <summary>
    /// Moves the mascot instantly, with no animation, and applies the same clamp past 150 as
    /// `GetLevelPoint`.
    /// </summary>
    public void AFengMoveToLevelPoint(int level)
    {
        if (M_GameData.IsCompleteAllLevel() && level > GlobalConstVariable.totalLevel)
        {
            level = GlobalConstVariable.totalLevel;
        }
        aFengObject.transform.localPosition = GetLevelPoint(level).transform.localPosition;
    }

    public GameObject GetOutDoor()
    {
        return outDoorObject;
    }

    public GameObject GetInDoor()
    {
        return inDoorObject;
    }

    /// <summary>
    /// Chooses the two objects passed to `ChangeDirection` from the new-level, new-chapter and
    /// back-mode flags. For a new level inside a chapter it passes the last point and the one
    /// before it. With no new level in chapter mode it passes the last point and the entrance door.
    /// Otherwise it passes the next point and the last point, or the exit door at a chapter's end.
    /// </summary>
    private void ChangeAFengDirection()
    {
        AFengControl aFengScript = aFengObject.GetComponent<AFengControl>();
        if (M_GameData.getIsOpenNewLevel())
        {
            if(M_GameData.getIsOpenNewChapter())
            {
                // On a new chapter the last level is the chapter's first, so last-1 maps to index
                // 29 via ConvertLevelNumToIndex, the last point of this chapter's list. After level
                // 150 there is no exit door, and the mascot keeps its facing.
                if (!M_GameData.IsCompleteAllLevel())
                {
                    aFengScript.ChangeDirection(GetOutDoor(), GetLevelPoint(M_GameData.getLastLevel() - 1));
                }
            }
            else
            {
                aFengScript.ChangeDirection(GetLevelPoint(M_GameData.getLastLevel()), GetLevelPoint(M_GameData.getLastLevel() - 1));
            }
        }
        else
        {
            if(M_GameData.GetBackMode() == BackMode.ChapterMode)
            {
                // In chapter 1, `GetInDoor` returns null here because no entrance door was
                // created.
                aFengScript.ChangeDirection(GetLevelPoint(M_GameData.getLastLevel()), GetInDoor());
            }
            else
            {
                // A multiple of 30 is a chapter's final level, so the exit door replaces the next
                // point. For example, 60 pairs the exit door with index 29. Level 150 has no door
                // and leaves the facing unchanged.
                if (M_GameData.getLastLevel() % 30 == 0)
                {
                    if(M_GameData.getLastLevel() != GlobalConstVariable.totalLevel)
                    {
                        aFengScript.ChangeDirection(GetOutDoor(), GetLevelPoint(M_GameData.getLastLevel()));
                    }
                    
                }
                else
                {
                    // For example, last level 45 passes index 15 (level 46) and index 14 (level
                    // 45).
                    aFengScript.ChangeDirection(GetLevelPoint(M_GameData.getLastLevel() + 1), GetLevelPoint(M_GameData.getLastLevel()));
                }
            }
        }
    }
    /// <summary>
    /// Waits for the task list to finish showing, then shakes the new level point. One second later
    /// the mascot jumps there, and one second after that the new-level flag is cleared and the
    /// mascot is marked as in its point.
    /// </summary>
    private IEnumerator JumpNewLevelAnimation()
    {
        while (!MapSceneStatus.GetFinishTaskListShow())
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);
        GameObject newLevel = GetLevelPoint(M_GameData.getLastLevel());
        LevelSounds.Instance.PlayAudio(M_AudioName.LevelPointShake);
        // DOTween shake lasting 1 s, rotating up to 60° on z with vibrato 10 and randomness 180.
        // The point switches to its doing status only when the shake completes.
        newLevel.transform.DOShakeRotation(1.0f, new Vector3(0, 0, 60), 10, 180).OnComplete(() => 
        {
            newLevel.GetComponent<LevelPointControl>().SetDoingStatus();
        });
        yield return new WaitForSeconds(1f);
        Vector3 newPosition = newLevel.transform.localPosition;
        aFengObject.GetComponent<AFengControl>().JumpAnimation(newPosition);
        yield return new WaitForSeconds(1f);
        M_GameData.setIsOpenNewLevel(false);
        MapSceneStatus.SetAFengInPoint(true);
       
    }
    /// <summary>
    /// Waits for the daily check, then starts the mascot's jump-out-of-door animation placed at the
    /// entrance door. It then runs the same shake, jump and flag steps as `JumpNewLevelAnimation`.
    /// The entrance door exists only outside chapter 1.
    /// </summary>
    private IEnumerator DoorJumpToNewLevelAnimation()
    {
        while (!MapSceneStatus.GetFinishDailyCheck())
        {
            yield return null;
        }
        aFengObject.GetComponent<AFengControl>().JumpOutDoorAnimation();
        aFengObject.transform.localPosition = inDoorObject.transform.localPosition;
        yield return new WaitForSeconds(1f);

        GameObject newLevel = GetLevelPoint(M_GameData.getLastLevel());
        LevelSounds.Instance.PlayAudio(M_AudioName.LevelPointShake);
        newLevel.transform.DOShakeRotation(1.0f, new Vector3(0, 0, 60), 10, 180).OnComplete(() =>
        {
            newLevel.GetComponent<LevelPointControl>().SetDoingStatus();
        });
        yield return new WaitForSeconds(1f);

        Vector3 newPosition = GetLevelPoint(M_GameData.getLastLevel()).transform.localPosition;
        aFengObject.GetComponent<AFengControl>().JumpAnimation(newPosition);
        yield return new WaitForSeconds(1f);
        MapSceneStatus.SetAFengInPoint(true);
        M_GameData.setIsOpenNewLevel(false);
    }

    /// <summary>
    /// Shows and animates the exit door and sends the mascot jumping into it. After a further 2 s
    /// the door's click is triggered, but only for chapters below 5.
    /// </summary>
    private IEnumerator LevelJumpToDoorAnimation()
    {
        yield return new WaitForSeconds(1f);
        outDoorObject.SetActive(true);
        outDoorObject.GetComponent<DoorControl>().PlayDoorAnimation();
        Vector3 newPosition = outDoorObject.transform.localPosition;
        aFengObject.GetComponent<AFengControl>().JumpInDoorAnimation(newPosition);
        yield return new WaitForSeconds(2f);
        if (M_GameData.GetCurrentChapter() < 5)
        {
            outDoorObject.GetComponent<DoorControl>().ClickButton();
        }
    }
    private IEnumerator EnterSceneAnimation()
    {
        aFengObject.GetComponent<AFengControl>().EnterGameAnimation();
        // A fixed wait, after which the mascot is flagged as in its point.
        yield return new WaitForSeconds(4.833f);
        MapSceneStatus.SetAFengInPoint(true);
    }

    /// <summary>
    /// The three plain animations run immediately. The other cases start coroutines and return at
    /// once, and those coroutines report completion through `MapSceneStatus`.
    /// </summary>
    public void PlayAFengAnimation(AFengAnimationIndex i)
    {
        switch (i)
        {
            case AFengAnimationIndex.EnterScene:
                StartCoroutine(EnterSceneAnimation());
                break;
            case AFengAnimationIndex.Normal:
                aFengObject.GetComponent<AFengControl>().NormalAnimation();
                break;
            case AFengAnimationIndex.Think:
                aFengObject.GetComponent<AFengControl>().ThinkAnimation();
                break;
            case AFengAnimationIndex.ShakeHand:
                aFengObject.GetComponent<AFengControl>().ShakeHandAnimation();
                break;
            case AFengAnimationIndex.JumpNewLevelPoint:
                StartCoroutine(JumpNewLevelAnimation());
                break;
            case AFengAnimationIndex.DoorJumpToNewLevel:
                StartCoroutine(DoorJumpToNewLevelAnimation());
                break;
            case AFengAnimationIndex.LevelJumpToDoor:
                StartCoroutine(LevelJumpToDoorAnimation());
                break;
        }
    }
    /// <summary>
    /// Maps a global level to a chapter-local index, for example 30 → 29, 31 → 0, 45 → 14 and 150 →
    /// 29. Level 0 also gives 29.
    /// </summary>
    private int ConvertLevelNumToIndex(int level)
    {
        if(level % 30 == 0)
        {
            return 29;
        }
        else
        {
            return (level % 30) - 1;
        }
    }
    /// <summary>
    /// True only for the first level of chapters 2 to 5 (31, 61, 91, 121). Level 1 is excluded by
    /// the `&gt; 30` test.
    /// </summary>
    public bool IsNewChapter()
    {
        int lastLevel = M_GameData.getLastLevel();
        if (lastLevel > 30 && lastLevel % 30 == 1)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The dictionary indexer throws if `levelNum` is not a task-point level. A visible cover first
    /// fades out, and then "start" plays once. On completion the task point is flagged finished and
    /// "after" is queued to loop.
    /// </summary>
    public void PlayTaskPointAnimation(int levelNum)
    {
        SkeletonAnimation skeletonAnimation = taskPointAnimationList[levelNum].GetComponent<SkeletonAnimation>();
        GameObject cloudObject = skeletonAnimation.transform.GetChild(1).gameObject;
        if (cloudObject.activeSelf)
        {
            Image cloudImage = cloudObject.GetComponent<Image>();
            // `Color` is a struct, so this is a copy whose alpha the tween changes and writes back
            // on each step.
            Color originalColor = cloudImage.color;
            // The getter always returns 1, so the fade runs from full alpha to 0 over 0.5 s,
            // whatever the current alpha is.
            DOTween.To(() => 1.0f,
                (float val) =>
                {
                    originalColor.a = val;
                    cloudImage.color = originalColor;
                },
                0.0f, 0.5f).SetEase(Ease.InOutQuint).OnComplete(() =>
                {
                    skeletonAnimation.state.ClearTrack(0);
                    skeletonAnimation.state.SetAnimation(0, "start", false).Complete += delegate (TrackEntry trackEntry){
                        MapSceneStatus.SetFinishTaskPointAnimation(true);
                        skeletonAnimation.state.AddAnimation(0, "after", true, 0);
                    };
                });
        }
        else
        {
            // With the cover already hidden, the fade is skipped and the same start-then-after
            // sequence runs directly.
            skeletonAnimation.state.ClearTrack(0);
            skeletonAnimation.state.SetAnimation(0, "start", false).Complete += delegate (TrackEntry trackEntry) {
                MapSceneStatus.SetFinishTaskPointAnimation(true);
                skeletonAnimation.state.AddAnimation(0, "after", true, 0);
            };
        }
        
    }

    /// <summary>
    /// Shows the character for this level and mirrors it when it is left of the mascot. It plays
    /// "RC" once and, on completion, flags the entrance done and loops "XH". It also remembers the
    /// character so the exit animation can act on it.
    /// </summary>
    public void PlayOtherCharacterEnteranceAnimation(int levelNum)
    {
        characterAnimationList[levelNum].SetActive(true);
        Debug.Log("go here");
        SkeletonAnimation skeletonAnimation = characterAnimationList[levelNum].GetComponent<SkeletonAnimation>();
        lastCharacterAnimation = skeletonAnimation;
        if (characterAnimationList[levelNum].transform.localPosition.x < aFengObject.transform.localPosition.x)
        {
            skeletonAnimation.skeleton.flipX = true;
        }
        skeletonAnimation.state.ClearTrack(0);
        skeletonAnimation.state.SetAnimation(0, "RC", false).Complete += delegate (TrackEntry trackEntry)
        {
            MapSceneStatus.SetFinishOtherCharacterEnteranceAnimation(true);
            skeletonAnimation.state.AddAnimation(0, "XH", true, 0);
        };
    }

    public void PlayOtherCharacterExitAnimation()
    {
        // Plays "TC" once on the remembered character and then sets the auto-open flag. No further
        // animation is queued.
        lastCharacterAnimation.state.ClearTrack(0);
        lastCharacterAnimation.state.SetAnimation(0, "TC", false).Complete += delegate (TrackEntry trackEntry) 
        {
            MapSceneStatus.SetAutoOpenGame(true);
        };
    }
    public void OpenAFengReminder()
    {
        aFengObject.GetComponent<AFengControl>().Reminder();
    }
}
