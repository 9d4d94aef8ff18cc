/*
 * Builds and runs one task card in the task list, judged by its layout, reward and tween code.
 * InitTask lays the card out from top to bottom using a negative running height. It spawns one
 * request item per request and one reward item per reward, then returns the card's total height so
 * TaskManager can stack the cards. RefreshProcesses asks each request item whether it is full,
 * moves the task to ClaimReady and raises the manager's count tag, and sets the claim button's
 * look. ClaimButtonClick grants the rewards and plays the fly-to-gold effects. After 0.4 s it
 * marks the task complete, then either shrinks the card away or collapses it and re-runs InitTask
 * with the next task in the chain.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SingleTaskManager : MonoBehaviour
{
    [SerializeField]
    private Image Button_Claim;
    [SerializeField]
    private Image Bg_Task;
    [SerializeField]
    private Image Bg_Request;
    [SerializeField]
    private Image Bg_Reward;
    [SerializeField]
    private GameObject Daily_Title;
    [SerializeField]
    private GameObject Daily_Timer;
    [SerializeField]
    private Transform RewardItem_Prefab;
    [SerializeField]
    private Transform RequestItem_Prefab;
    [SerializeField]
    private RectTransform Trans_Task;
    [SerializeField]
    private RectTransform Trans_Requests;
    [SerializeField]
    private RectTransform Trans_Rewards;
    [SerializeField]
    private RectTransform Trans_Claim;
    [SerializeField]
    private Sprite[] sprite_ClaimButton;
    [SerializeField]
    private Sprite[] sprite_Task;
    [SerializeField]
    private Sprite[] sprite_Board;
    [SerializeField]
    private AnimationCurve MoveUpCurve;
    [SerializeField]
    private AnimationCurve MoveDownCurve;
    [SerializeField]
    private AnimationCurve MoveUpCurve_S;
    [SerializeField]
    private AnimationCurve MoveDownCurve_S;
    [SerializeField]
    private AnimationCurve RemoveCurve;
    [SerializeField]
    private Text Text_Timer;
    [SerializeField]
    private Text Text_Claim;
    [SerializeField]
    private GameObject Effect;
    [SerializeField]
    private GameObject EffectFly;

    /// <summary>
    /// The task on display; a claim replaces it with the task returned by GetNextTask.
    /// </summary>
    private SG_Task m_task;
    /// <summary>
    /// Seconds left today, counted down by refreshTimer and reloaded by RefreshProcesses.
    /// </summary>
    private int TimeLast;
    /// <summary>
    /// Indexed by M_Functions.BoolToInt(isComplete), the same index that picks the claim button
    /// sprite.
    /// </summary>
    private Color[] Color_Text_Claim = { new Color32(204, 207, 205, 255), Color.white };
    /// <summary>
    /// Resting anchored Y of the card; MoveUp tweens toward it, so it holds the target and not the
    /// mid-tween position.
    /// </summary>
    private float FinalPosY;
    /// <summary>
    /// Height returned by the previous InitTask, kept so a claim can compare the old card's height
    /// with the replacement's.
    /// </summary>
    private float lastHeight;
    /// <summary>
    /// Running layout cursor, negative and growing downward; it ends as the negative card height
    /// plus a 20-unit gap.
    /// </summary>
    private float taskHeight;
    private bool isDaily;
    private bool isComplete;
    private TaskManager m_taskManager;
    /// <summary>
    /// True from the start of the delayed claim step until the next task is laid out, which blocks
    /// repeated claims.
    /// </summary>
    private bool isRemoved;
    
    private List<SG_Task_Request> List_Requests = new List<SG_Task_Request>();
    private List<SingleRequestManager> List_RequestManagers = new List<SingleRequestManager>();
    private List<SG_Task_Reward> List_Rewards = new List<SG_Task_Reward>();
    private List<SingleRewardManager> List_RewardManager = new List<SingleRewardManager>();

    /// <summary>
    /// PosY's default of -0.01f means "keep the current position", and any other value moves the
    /// card there. For a daily task with 2 requests the cursor runs -160, -720 (rewards), -990
    /// (claim), -1170 (card size 1170), and the method returns -1190.
    /// </summary>
    public float InitTask(SG_Task task, TaskManager taskManager,float PosY= -0.01f)
    {
        if(PosY != -0.01f)
        {
            FinalPosY = PosY;
            Trans_Task.anchoredPosition = new Vector2(0, FinalPosY);
        }
        m_taskManager = taskManager;
        m_task = task;
        lastHeight = taskHeight;
        taskHeight = 0;

        //判断任务类型
        if (m_task.ID / 1000 < 20)
        {
            isDaily = true;
            Trans_Requests.anchoredPosition = new Vector2(32, -160);
            taskHeight -= 160;
            TimeLast = M_Functions.GetTimeLastToday();
            Text_Timer.text = M_Functions.IntToTimeType_Hour(TimeLast);
            // Started by name so RefreshProcesses can stop it by the same string.
            StartCoroutine("refreshTimer");
        }
        else
        {
            // Non-daily cards hide the title and timer, so the request block starts at -70 instead
            // of -160.
            Daily_Title.SetActive(false);
            Daily_Timer.SetActive(false);
            Trans_Requests.anchoredPosition = new Vector2(32, -70);
            taskHeight -= 70;
        }

        // One index picks daily or non-daily art for all three backgrounds.
        Bg_Task.sprite = sprite_Task[M_Functions.BoolToInt(isDaily)];
        Bg_Request.sprite = sprite_Board[M_Functions.BoolToInt(isDaily)];
        Bg_Reward.sprite = sprite_Board[M_Functions.BoolToInt(isDaily)];

        // Clears items left from a previous task when the card is reused after a claim.
        while(List_RequestManagers.Count > 0)
        {
            Destroy(List_RequestManagers[0].gameObject);
            List_RequestManagers.RemoveAt(0);
        }

        List_Requests = task.RequestList;
        // The panel is 60 tall plus 250 per request, and the items sit at -80, -330, -580 and so
        // on.
        Trans_Requests.sizeDelta = new Vector2(850, 60 + 250 * List_Requests.Count);
        for (int i = 0, max = List_Requests.Count; i < max; i++)
        {
            Transform temp = Instantiate(RequestItem_Prefab, Trans_Requests);
            temp.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -80 - 250 * i);
            SingleRequestManager tempScript = temp.GetComponent<SingleRequestManager>();
            tempScript.InitRequest(List_Requests[i],isDaily);
            List_RequestManagers.Add(tempScript);
        }
        //加载请求的进度
        RefreshProcesses();

        taskHeight -= (60 + 250 * List_Requests.Count);

        //奖励
        List_Rewards = task.RewardList;
        while (List_RewardManager.Count > 0)
        {
            Destroy(List_RewardManager[0].gameObject);
            List_RewardManager.RemoveAt(0);
        }
        for (int i = 0, max = List_Rewards.Count; i < max; i++)
        {
            Transform temp = Instantiate(RewardItem_Prefab, Trans_Rewards);
            SingleRewardManager tempScript = temp.GetComponent<SingleRewardManager>();
            tempScript.InitReward(List_Rewards[i]);
            List_RewardManager.Add(tempScript);
        }
        // The reward panel starts where the requests end; 270 is reserved for it and then 180 for
        // the claim button.
        Trans_Rewards.anchoredPosition = new Vector2(32, taskHeight);

        taskHeight -= 270;

        Trans_Claim.anchoredPosition = new Vector2(226, taskHeight);

        taskHeight -= 180;

        //完结
        Trans_Task.sizeDelta = new Vector2(1050, -taskHeight);
        // The 20-unit gap is part of the returned height but not of the card's size.
        taskHeight -= 20;

        // Records the resting Y whether or not PosY moved the card.
        FinalPosY = Trans_Task.anchoredPosition.y;
        
        return taskHeight;
    }

    /// <summary>
    /// Ticks once per second while the task is daily and stops at 0 instead of going negative.
    /// </summary>
    private IEnumerator refreshTimer()
    {
        while (isDaily)
        {
            yield return new WaitForSeconds(1);
            TimeLast--;
            if (TimeLast < 0)
                TimeLast = 0;
            Text_Timer.text = M_Functions.IntToTimeType_Hour(TimeLast);
        }
    }

    //刷新进度
    public void RefreshProcesses()
    {
        // Any request that is not full clears this, so a task with no requests counts as complete.
        isComplete = true;
        
        for (int i = 0, max = List_RequestManagers.Count; i < max; i++)
        {
            if (!List_RequestManagers[i].CheckProcessFull(isDaily))
                isComplete = false;

            // Requests whose data type has both a positive change and a positive current value are
            // passed to SG_TaskManager.AddRequestChange.
            if (SG_TaskManager.GetInstance().GetTaskDataChange(List_RequestManagers[i].m_request.DataType,isDaily)>0 && SG_TaskManager.GetInstance().GetTaskData(List_RequestManagers[i].m_request.DataType, isDaily) > 0)
            {
                SG_TaskManager.GetInstance().AddRequestChange(List_RequestManagers[i].m_request);
            }
        }
        // The state check raises the count tag only when the state moves to ClaimReady, not on
        // every refresh.
        if(isComplete && m_task.State != SG_Task_State.ClaimReady)
        {
            m_task.State = SG_Task_State.ClaimReady;
            m_taskManager.RefreshCountTag(1);
        }
        
        Button_Claim.sprite = sprite_ClaimButton[M_Functions.BoolToInt(isComplete)];
        Text_Claim.color = Color_Text_Claim[M_Functions.BoolToInt(isComplete)];

        if(isDaily)
        {
            TimeLast = M_Functions.GetTimeLastToday();
            Text_Timer.text = M_Functions.IntToTimeType_Hour(TimeLast);
            // Stopping before starting keeps a single countdown running after each resync.
            StopCoroutine("refreshTimer");
            StartCoroutine("refreshTimer");
        }
    }

    /// <summary>
    /// Returns without doing anything if the task is not complete, a claim is already under way, or
    /// the "isTaskClaim" time lock is active.
    /// </summary>
    public void ClaimButtonClick()
    {
        if (!isComplete)
            return;
        //正在领取中
        if (isRemoved)
            return;
        //冷却中
        if (Common_Expand.isTimeLock("isTaskClaim"))
            return;

        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);

        // Grants each reward by type. For the timed types, Count is multiplied by 60 before it is
        // passed on, so a Count of 30 passes 1800.
        for(int u=0;u< List_Rewards.Count; u++)
        {
            switch(List_Rewards[u].Type)
            {
                case SG_Task_ReqwardType.Reward_Gold:
                    M_GameData.AddPlayerGold(List_Rewards[u].Count);
                    break;
                case SG_Task_ReqwardType.Reward_Heart:
                    // Adds one heart per unit of Count, then has HeadInMap re-check its timer.
                    for(int i = 0; i < List_Rewards[u].Count; i++)
                      M_GameData.AddHeart();
                    HeadInMap.Instance.checkTime();
                    break;
                case SG_Task_ReqwardType.Reward_Tool_Hammer:
                    M_GameData.AddTool(M_Tool_Type.Hammer, List_Rewards[u].Count);
                    break;
                case SG_Task_ReqwardType.Reward_Tool_FlyBroom:
                    M_GameData.AddTool(M_Tool_Type.FlyBroom, List_Rewards[u].Count);
                    break;
                case SG_Task_ReqwardType.Reward_Tool_ExchangeItems:
                    M_GameData.AddTool(M_Tool_Type.ExchangeItems, List_Rewards[u].Count);
                    break;
                case SG_Task_ReqwardType.Reward_Tool_ResetAllItems:
                    M_GameData.AddTool(M_Tool_Type.ResetAllItems, List_Rewards[u].Count);
                    break;
                case SG_Task_ReqwardType.Reward_Tool_MagicCap:
                    M_GameData.AddTool(M_Tool_Type.MagicCap, List_Rewards[u].Count);
                    break;

                case SG_Task_ReqwardType.Reward_FreeHeart:
                    M_GameData.SetUnlimitedLivesTimeStamp(List_Rewards[u].Count * 60);
                    HeadInMap.Instance.checkTime();
                    break;
                case SG_Task_ReqwardType.Reward_FreeTool_Hammer:
                    M_GameData.SetToolFreeTimeStamp(M_Tool_Type.Hammer, List_Rewards[u].Count * 60);
                    break;
                case SG_Task_ReqwardType.Reward_FreeTool_FlyBroom:
                    M_GameData.SetToolFreeTimeStamp(M_Tool_Type.FlyBroom, List_Rewards[u].Count * 60);
                    break;
                case SG_Task_ReqwardType.Reward_FreeTool_ExchangeItems:
                    M_GameData.SetToolFreeTimeStamp(M_Tool_Type.ExchangeItems, List_Rewards[u].Count * 60);
                    break;
                case SG_Task_ReqwardType.Reward_FreeTool_ResetAllItems:
                    M_GameData.SetToolFreeTimeStamp(M_Tool_Type.ResetAllItems, List_Rewards[u].Count * 60);
                    break;
                case SG_Task_ReqwardType.Reward_FreeTool_MagicCap:
                    M_GameData.SetToolFreeTimeStamp(M_Tool_Type.MagicCap, List_Rewards[u].Count * 60);
                    break;
                
                // An unknown type only logs an error; the other rewards are still granted.
                default:
                    Debug.LogError("没找到奖励内容：" + List_Rewards[u].Type);
                    break;
            }
        }

        // The burst effect appears 100 units below the reward panel and is returned to the pool
        // after 1 s.
        Transform effect = PoolMaster.GetInstance().SpawnItem(PoolType.Task_Effect, Trans_Rewards.position + Vector3.down * 100,Quaternion.identity);
        this.delayCall(() => { PoolMaster.GetInstance().DespawnItem(effect); }, 1f);
        //粒子
        GameObject Fly = PoolMaster.GetInstance().SpawnItem(PoolType.Task_EffectFly, Trans_Rewards.position + Vector3.down * 100, Quaternion.identity).gameObject;
        Vector3[] pos = new Vector3[3];
        pos[0] = Fly.transform.position;
        pos[2] = HeadInMap.Instance._goldImgTrans.position;
        // The control point sits 60/40 between the start and the gold icon, shifted by (-200,-200)
        // to bend the path. A start of (0,0) and an end of (1000,500) give (200,0).
        pos[1] = pos[0] * 0.6f + pos[2] * 0.4f + new Vector3(-200f, -200);
        // The 0.9 s flight matches the refreshGold(0.9f) call below.
        Fly.transform.DOPath(pos, 0.9f, PathType.CatmullRom, PathMode.Full3D, 10);

        // Seven coin sounds play at random delays between 0.7 and 1.1 s, around the flight's
        // arrival.
        for (int i = 0; i < 7; i++)
        {
            this.delayCall(() =>
            {
                Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndFlyGold.loaded);
            }, Random.Range(0.7f, 1.1f));
        }
        HeadInMap.Instance.refreshGold(0.9f);

        // After 0.4 s the count tag drops by one, the task is marked complete, and the card moves
        // on to the next task.
        this.delayCall(() =>
        {
            isRemoved = true;
            m_taskManager.RefreshCountTag(-1);

        //任务完成
        SG_TaskManager.GetInstance().SetTaskComplete(m_task.ID,isDaily);
            m_task = m_task.GetNextTask();
            if (m_task == null)
            {

                // With no next task, the card's own negative height goes to the manager, then the
                // card scales to zero and is destroyed.
                m_taskManager.UpdatwNewTaskPos(this, taskHeight);
                transform.DOScale(0, 0.6f).SetEase(RemoveCurve)
                .OnComplete(() =>
                {
                    Destroy(gameObject);
                });
            }
            else
            {
                // Collapses the card's height and Y scale before rebuilding it.
                Vector2 size = Trans_Task.sizeDelta;
                size.y = 0;
                Trans_Task.DOScaleY(0, 0.3f).SetEase(Ease.InSine);

                Trans_Task.DOSizeDelta(size, 0.4f).SetEase(Ease.InSine).OnComplete(() =>
                {
                    // No PosY is passed, so the card keeps its Y; InitTask moves the old height
                    // into lastHeight.
                    InitTask(m_task, m_taskManager);
                    // RefreshProcesses raises the tag only when it moves the state to ClaimReady;
                    // this raises it whenever the state is ClaimReady after InitTask.
                    if (m_task.State == SG_Task_State.ClaimReady)
                    {
                        m_taskManager.RefreshCountTag(1);
                    }
                
                    // InitTask set the full size, so the card snaps back to collapsed and then
                    // tweens open to the new height.
                    Trans_Task.sizeDelta = size;
                    size.y = -taskHeight;
                    Trans_Task.DOSizeDelta(size, 0.4f).SetEase(Ease.OutSine);
                    Trans_Task.DOScaleY(1, 0.4f).SetEase(Ease.OutSine);
                    isRemoved = false;
                    // Both heights are negative: an old -850 and a new -1190 pass 340, the amount
                    // the card grew.
                    m_taskManager.UpdatwNewTaskPos(this, lastHeight - taskHeight,false);
                });
            }
            
        }, 0.4f);

    }

    /// <summary>
    /// Subtracts from the target, so a negative height such as InitTask returns raises the card's
    /// Y; repeated calls add up in FinalPosY.
    /// </summary>
    public void MoveUp(float height)
    {
        FinalPosY -= height;
        Trans_Task.DOAnchorPosY(FinalPosY, 0.4f).SetEase(Ease.InSine);
    }
    public void MoveShake()
    {
        
    }
}
