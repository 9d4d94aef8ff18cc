/*
 * Runs the task panel. It builds one row per task from SG_TaskManager, keeps a badge count of
 * claimable tasks, and slides the panel and a dark curtain in and out. InitCallBacks stores the
 * show and hide callbacks and does the first build. RefreshProcess rebuilds rows and is reused on
 * every show. TaskProcessShow plays progress items, clears the pending change data and reports to
 * MapsManager, holding processLock so the task button ignores taps meanwhile.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TaskManager : MonoBehaviour
{
    [SerializeField]
    private RectTransform Trans_ButtonTask;// 按钮位置
    [SerializeField]
    private RectTransform Trans_CountTag;// 角标
    [SerializeField]
    private RectTransform Trans_UITask;// 任务面板位置
    [SerializeField]
    private RectTransform Trans_Details;// 任务详情
    [SerializeField]
    private RectTransform Trans_Tasks; //所有任务内容
    [SerializeField]
    private Transform Task_Prefab; //任务预制体

    /// <summary>
    /// Running layout offset, fed to each row's InitTask and increased by what it returns;
    /// RefreshProcess caps it at -2000 and uses its negation as the list height.
    /// </summary>
    private float Panel_Height = 0;//面板的高度
    private TaskState m_state;

    /// <summary>黑幕</summary>
    [SerializeField]
    private Image Image_Curtain;
    [SerializeField]
    private Text Text_Next;
    [SerializeField]
    private Text Text_Count;
    /// <summary>
    /// Rebuilt from zero in RefreshProcess and adjusted by deltas through RefreshCountTag.
    /// </summary>
    private int CountReadyClaimTask = 0; //可领取的任务的数量

    private System.Action _ShowCallBack;
    private System.Action _HideCallBack;

    /// <summary>任务集</summary>
    private List<SG_Task> ListAllTask = new List<SG_Task>();
    List<SG_Task> list_Task_Daily_Normal = new List<SG_Task>();
    List<SG_Task> list_Task_Daily_Hard = new List<SG_Task>();
    List<SG_Task> list_Task_Growth = new List<SG_Task>();
    /// <summary>任务集对应Manager集</summary>
    private List<SingleTaskManager> list_SingleTaskManagers = new List<SingleTaskManager>();

    /// <summary>
    /// The panel starts parked 1200 units right of its anchor, the same x that Hide slides it back
    /// to.
    /// </summary>
    private void Awake()
    {
        Image_Curtain.color = new Color(0, 0, 0, 0);
        Image_Curtain.gameObject.SetActive(false);
        Trans_UITask.anchoredPosition = Vector2.right * 1200;
    }

    ///<summary>
    /// 因为本脚本挂在Canvas上，随canvas创建即被初始化
    ///</summary>
    public void InitCallBacks(System.Action hideCallBack = null, System.Action showCallBack = null)
    {
        // Either callback may be null; each use checks before calling.
        _HideCallBack = hideCallBack;
        _ShowCallBack = showCallBack;
        // Builds rows and the badge at once so the badge is right before the panel is first
        // opened.
        RefreshProcess();
        Trans_Details.gameObject.SetActive(false);

    }
    /// <summary>
    /// 刷新角标的数量
    /// </summary>
    public void RefreshCountTag(int countChange = 0)
    {
        // countChange is a delta, and 0 only redraws; at zero or below the tag is hidden.
        CountReadyClaimTask += countChange;
        if (CountReadyClaimTask > 0)
        {
            Trans_CountTag.gameObject.SetActive(true);
            Text_Count.text = CountReadyClaimTask.ToString();
        }
        else
        {
            Trans_CountTag.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Appends rows under any existing ones; an empty list instead fades in Text_Next over 1.5 s
    /// from a transparent start.
    /// </summary>
    private void initTasks(List<SG_Task> list)
    {
        if (list.Count < 1)
        {
            Text_Next.gameObject.SetActive(true);
            Color newColor = new Color32(235, 100, 120, 255);
            newColor.a = 0;
            Text_Next.color = newColor;
            Text_Next.DOFade(1, 1.5f);
            return;
        }
        Text_Next.gameObject.SetActive(false);
        for (int i = 0, length = list.Count; i < length; i++)
        {
            if (list[i].State == SG_Task_State.ClaimReady)
            {
                // The count was reset by RefreshProcess, so the badge matches the rebuilt rows.
                CountReadyClaimTask++;
            }
            Transform newTask = Object.Instantiate(Task_Prefab, Trans_Tasks.transform);
            SingleTaskManager single = newTask.GetComponent<SingleTaskManager>();
            list_SingleTaskManagers.Add(single);
            Panel_Height += single.InitTask(list[i], this, Panel_Height);

        }
    }

    #region 状态变化

    /// <summary>
    /// 状态切换/初始化
    /// </summary>
    private void RefreshProcess()
    {
        // Every old row is destroyed first, so repeated refreshes do not stack duplicates.
        while (list_SingleTaskManagers.Count > 0)
        {
            Destroy(list_SingleTaskManagers[0].gameObject);
            list_SingleTaskManagers.RemoveAt(0);
        }
        Panel_Height = 0;
        CountReadyClaimTask = 0;
        list_Task_Daily_Normal = SG_TaskManager.GetInstance().GetTasks(SG_TaskType.Daily_Normal);
        list_Task_Daily_Hard = SG_TaskManager.GetInstance().GetTasks(SG_TaskType.Daily_Hard);
        list_Task_Growth = SG_TaskManager.GetInstance().GetTasks(SG_TaskType.Growth);
        // Merge order is Daily_Normal, Daily_Hard, Growth; a task already present is skipped, so
        // one listed under two types appears once.
        ListAllTask.Clear();
        AddTaskInOrder(list_Task_Daily_Normal);
        AddTaskInOrder(list_Task_Daily_Hard);
        AddTaskInOrder(list_Task_Growth);
        initTasks(ListAllTask);
        // Forces a list height of at least 2000 plus 20 padding: rows summing to -900 still give
        // 2020.
        if (Panel_Height > -2000)
        {
            Panel_Height = -2000;
        }
        Trans_Tasks.sizeDelta = new Vector2(1050, -Panel_Height + 20);
        // Rows refresh their progress only after all exist and the container is sized.
        for (int i = 0, length = list_SingleTaskManagers.Count; i < length; i++)
        {
            list_SingleTaskManagers[i].RefreshProcesses();
        }
        RefreshCountTag();
    }
    /// <summary>
    /// 任务排序
    /// </summary>
    private void AddTaskInOrder(List<SG_Task> subList)
    {
        //插入排序
        for (int i = 0, length = subList.Count; i < length; i++)
        {
            if (ListAllTask.Contains(subList[i]))
            {
                continue;
            }
            ListAllTask.Add(subList[i]);
            SG_Task tempTask = subList[i];
            // Keeps descending ExecutionRate, a new task going ahead of equal rates: rates [5,3]
            // plus 4 swap with 3 but not with 5, giving [5,4,3].
            for (int m = ListAllTask.Count - 2; m >= 0; m--)
            {
                if (tempTask.ExecutionRate >= ListAllTask[m].ExecutionRate)
                {
                    ListAllTask[m + 1] = ListAllTask[m];
                    ListAllTask[m] = tempTask;
                }
            }
        }
    }
    /// <summary>
    /// 状态切换
    /// </summary>
    /// <param name="newState"></param>
    private void ChangeState(TaskState newState)
    {
        // While Common_Expand.isTimeLock reports this key's 0.6 s lock active, the change is
        // dropped and m_state keeps its value.
        if (Common_Expand.isTimeLock("isTaskStateChanging", .6f))
        {
            return;
        }
        this.m_state = newState;
        switch (m_state)
        {
            //隐藏
            case TaskState.Hide:
                // The curtain fades over 1 s and only then deactivates it and the details; the
                // hide callback fires 0.3 s in, mid-slide.
                Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiPopupEnd.loaded, -1f, 1f);
                // Killing running tweens first lets the new fade or slide start from the current
                // value.
                Image_Curtain.DOKill();
                Image_Curtain.DOFade(0, 1).OnComplete(() =>
                 {
                     Image_Curtain.gameObject.SetActive(false);
                     Trans_Details.gameObject.SetActive(false);
                 });
                Trans_UITask.DOKill();
                Trans_UITask.DOAnchorPosX(1200, 1).SetEase(Ease.InOutBack);
                if (_HideCallBack != null)
                {
                    Common_Expand.delayCall(this, () => _HideCallBack(), .3f);
                }
                break;
            //正常
            case TaskState.Show_Task:
                M_GameData.IfHasShowTaskToday = true;
                Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiPopupShow.loaded, -1f, 1f);
                Image_Curtain.gameObject.SetActive(true);
                // The curtain's Button is enabled here; TaskProcessShow disables it.
                Image_Curtain.GetComponent<Button>().enabled = true;
                Image_Curtain.DOKill();
                Color color1 = Image_Curtain.color;
                color1.a = 0;
                Image_Curtain.DOFade(0.3f, 1);
                Trans_UITask.DOKill();
                Trans_UITask.DOAnchorPosX(0, 1).SetEase(Ease.InOutBack);
                Trans_Details.gameObject.SetActive(true);
                // Rows rebuild on each show to reflect the latest SG_TaskManager data.
                RefreshProcess();
                break;
            default:
                break;
        }
    }
    #endregion

    #region UI 交互函数
    public void TaskButtonClick()
    {
        // Taps are ignored while progress items animate or the map moves to the next level.
        if (processLock || MapsManager._inst.isGoingNextLevel)
        {
            return;
        }
        // The same lock key as CurtainButtonClick, so both buttons share one throttle.
        if (Common_Expand.isTimeLock("isTaskButtonClick", 1f))
        {
            return;
        }
        if (m_state == TaskState.Show_Task)
        {
            //执行关闭面板
            Debug.Log("button????");
            ChangeState(TaskState.Hide);
            return;
        }
        else
        {
            // The show callback runs even if ChangeState then drops the change under its 0.6 s
            // lock.
            if (_ShowCallBack != null)
            {
                _ShowCallBack();
            }
            ChangeState(TaskState.Show_Task);
        }
    }

    public void CurtainButtonClick()
    {
        if (Common_Expand.isTimeLock("isTaskButtonClick", 1f))
        {
            return;
        }
        ChangeState(TaskState.Hide);
    }
    /// <summary>
    /// 更新任务的坐标
    /// </summary>
    /// <param name="manager">指定删除的任务</param>
    public void UpdatwNewTaskPos(SingleTaskManager manager, float height, bool isRemove = true)
    {
        // Walks rows from last toward first, moving each up by height until it reaches manager,
        // which is removed if isRemove; earlier rows stay put, and if manager is absent every row
        // moves.
        int j = list_SingleTaskManagers.Count;
        while (j > 0)
        {
            j--;
            if (list_SingleTaskManagers[j].Equals(manager))
            {
                if (isRemove)
                {
                    list_SingleTaskManagers.RemoveAt(j);
                }
                break;
            }
            list_SingleTaskManagers[j].MoveUp(height);
        }
        // The container resizes by height over 0.6 s only while more than one row remains.
        if (list_SingleTaskManagers.Count > 1)
        {
            Trans_Tasks.DOSizeDelta(Trans_Tasks.sizeDelta + Vector2.up * height, 0.6f);
        }

        // With no rows left, Text_Next fades in after 0.5 s, as for an empty list.
        if (list_SingleTaskManagers.Count < 1)
        {
            Common_Expand.delayCall(this, () =>
                    {
                        Text_Next.gameObject.SetActive(true);
                        Color newColor = new Color32(235, 100, 120, 255);
                        newColor.a = 0;
                        Text_Next.color = newColor;
                        Text_Next.DOFade(1, 1.5f);
                    }, .5f);
        }
    }


    public void UnlockTask(Transform taskIcon)
    {
        // Hides the button, moves and rescales the icon onto it over 1 s, shrinks the icon away,
        // pops the button back from zero, then opens the panel.
        float time = 1;
        Trans_ButtonTask.gameObject.SetActive(false);
        Common_Expand.delayCall(this, () =>
        {
            taskIcon.SetParent(Trans_ButtonTask.parent);
            taskIcon.GetComponent<RectTransform>().DOPivotY(.5f, time);
            taskIcon.DOScale(Vector2.one, time);
            taskIcon.DOMove(Trans_ButtonTask.position, time).OnComplete(delegate()
            {
                taskIcon.DOScale(0f, .3f).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        Trans_ButtonTask.gameObject.SetActive(true);
                        Trans_ButtonTask.localScale = Vector3.zero;
                        Trans_ButtonTask.DOScale(Vector2.one, .3f).SetEase(Ease.OutBack).OnComplete(() =>
                            {
                                ChangeState(TaskState.Show_Task);
                            });
                    });
            });
        }, .001f);
    }
    /// <summary>
    /// Marks the panel as shown today, punches the button's scale by 0.2 for 0.3 s, then opens the
    /// panel.
    /// </summary>
    public void FirstShowToday()
    {
        M_GameData.IfHasShowTaskToday = true;
        Trans_ButtonTask.DOPunchScale((Vector2.one * 0.2f), .3f, 10, 1).SetEase(Ease.OutBack).OnComplete(() =>
            {
                ChangeState(TaskState.Show_Task);
            });
    }

    #endregion


    [SerializeField]
    private GameObject TaskProcess;
    /// <summary>
    /// Set from TaskProcessShow's start until 0.7 s after its main delay.
    /// </summary>
    private bool processLock = false;//动画状态，播放动画时

    /// <summary>
    /// One progress item per pending request, given its index; any initTaskProcess returning true
    /// makes HasTaskConmplete true for MapsManager.
    /// </summary>
    public void TaskProcessShow()
    {
        bool HasTaskConmplete = false;
        processLock = true;
        List<SG_Task_Request> list = SG_TaskManager.GetInstance().ListRequestChange;
        for (int i = 0, length = list.Count; i < length; i++)
        {
            GameObject task = Instantiate(
            TaskProcess,
            Trans_ButtonTask);
            if (task.GetComponent<SingleTaskProcess>().initTaskProcess(list[i], i))
            {
                HasTaskConmplete = true;
            }
        }
        Image_Curtain.gameObject.SetActive(true);
        // The curtain dims to 0.2 with its button disabled, so taps cannot close the panel
        // mid-animation.
        Image_Curtain.GetComponent<Button>().enabled = false;
        Image_Curtain.DOKill();
        Color color1 = Image_Curtain.color;
        color1.a = 0;
        Image_Curtain.DOFade(0.2f, .6f);

        // Integer division: list.Count / 3 * 3 rounds down to a multiple of 3, so 0 to 2 requests
        // wait 2 s, 3 to 5 wait 5 s, 7 wait 8 s.
        Common_Expand.delayCall(this, () =>
        {
            Image_Curtain.DOKill();
            Image_Curtain.DOFade(0, 0.6f).OnComplete(() =>
                {
                    Image_Curtain.gameObject.SetActive(false);
                });


            // Clearing the pending data lets the next call start empty; MapsManager hears 0.5 s
            // later and processLock lifts at 0.7 s.
            SG_TaskManager.GetInstance().TaskData_DataChange = new int[] { };
            SG_TaskManager.GetInstance().ListRequestChange = new List<SG_Task_Request>();
            Common_Expand.delayCall(this, () => MapsManager._inst.TaskShowEnd(HasTaskConmplete), 0.5f);
            Common_Expand.delayCall(this, () => processLock = false, 0.7f);
        }, list.Count / 3 * 3 + 2f);
    }
}
