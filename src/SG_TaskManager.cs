using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Daily and growth tasks of the cloud map. Every counted event adds to two counters per data
/// type, a daily one that starts again each day and a growth one that never does; both live in
/// PlayerPrefs. Changes since the progress popups last showed are kept in memory.
/// </summary>
public class SG_TaskManager
{
    private const string Key_Day = "SG_TaskDay";
    private const string Key_Daily = "SG_TaskDaily_";
    private const string Key_Growth = "SG_TaskGrowth_";
    private const string Key_Complete = "SG_TaskComplete_";

    private static SG_TaskManager m_instance;

    private List<SG_Task> m_tasks;

    /// <summary>Per data type, the amount added since the progress popups last showed.</summary>
    public int[] TaskData_DataChange { get; set; }
    /// <summary>Requests waiting for a progress popup; TaskManager.TaskProcessShow empties it.</summary>
    public List<SG_Task_Request> ListRequestChange { get; set; }

    public static SG_TaskManager GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new SG_TaskManager();
        }
        return m_instance;
    }

    private SG_TaskManager()
    {
        TaskData_DataChange = new int[0];
        ListRequestChange = new List<SG_Task_Request>();
        // Type names in the list are read as enum names.
        JsonMapper.RegisterImporter<string, SG_TaskType>(s => (SG_TaskType)Enum.Parse(typeof(SG_TaskType), s));
        JsonMapper.RegisterImporter<string, SG_TaskDataType>(s => (SG_TaskDataType)Enum.Parse(typeof(SG_TaskDataType), s));
        JsonMapper.RegisterImporter<string, SG_Task_ReqwardType>(s => (SG_Task_ReqwardType)Enum.Parse(typeof(SG_Task_ReqwardType), s));
        m_tasks = JsonMapper.ToObject<List<SG_Task>>(Resources.Load<TextAsset>("SG_TaskList").text);
        for (int i = 0; i < m_tasks.Count; i++)
        {
            for (int j = 0; j < m_tasks[i].RequestList.Count; j++)
            {
                m_tasks[i].RequestList[j].isDaily = IsDaily(m_tasks[i]);
            }
        }
    }

    #region Data

    /// <summary>
    /// Counts only once tasks are open (level 5 passed); isSave writes PlayerPrefs to disk at once.
    /// </summary>
    public void AddData(SG_TaskDataType type, int n, bool isSave = true)
    {
        if (!M_GameData.IsTaskOpen)
        {
            return;
        }
        AddDataForce(type, n);
        if (isSave)
        {
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Counts whether or not tasks are open yet.
    /// </summary>
    public void AddDataForce(SG_TaskDataType type, int n)
    {
        CheckNewDay();
        PlayerPrefs.SetInt(Key_Daily + type, PlayerPrefs.GetInt(Key_Daily + type, 0) + n);
        PlayerPrefs.SetInt(Key_Growth + type, PlayerPrefs.GetInt(Key_Growth + type, 0) + n);
        int[] change = TaskData_DataChange;
        if (change.Length <= (int)type)
        {
            Array.Resize(ref change, Enum.GetValues(typeof(SG_TaskDataType)).Length);
        }
        change[(int)type] += n;
        TaskData_DataChange = change;
    }

    public int GetTaskData(SG_TaskDataType type, bool isDaily)
    {
        CheckNewDay();
        return PlayerPrefs.GetInt((isDaily ? Key_Daily : Key_Growth) + type, 0);
    }

    /// <summary>
    /// The amount added since the popups last showed, never more than the counter holds (a daily
    /// counter may have started again since).
    /// </summary>
    public int GetTaskDataChange(SG_TaskDataType type, bool isDaily)
    {
        int change = (int)type < TaskData_DataChange.Length ? TaskData_DataChange[(int)type] : 0;
        return Mathf.Min(change, GetTaskData(type, isDaily));
    }

    public void AddRequestChange(SG_Task_Request request)
    {
        // Cards refresh more than once, so a request is queued only once.
        if (!ListRequestChange.Contains(request))
        {
            ListRequestChange.Add(request);
        }
    }

    /// <summary>
    /// On the first use of a new day, the daily counters start again from zero.
    /// </summary>
    private void CheckNewDay()
    {
        int today = M_Functions.GetTodaysDate();
        if (PlayerPrefs.GetInt(Key_Day, 0) == today)
        {
            return;
        }
        PlayerPrefs.SetInt(Key_Day, today);
        foreach (SG_TaskDataType type in Enum.GetValues(typeof(SG_TaskDataType)))
        {
            PlayerPrefs.DeleteKey(Key_Daily + type);
        }
    }

    #endregion

    #region Tasks

    /// <summary>
    /// The current task of each chain of this type: not yet claimed, and its predecessor (if any)
    /// claimed.
    /// </summary>
    public List<SG_Task> GetTasks(SG_TaskType type)
    {
        List<SG_Task> list = new List<SG_Task>();
        for (int i = 0; i < m_tasks.Count; i++)
        {
            SG_Task task = m_tasks[i];
            if (task.Type != type || IsComplete(task))
            {
                continue;
            }
            SG_Task previous = m_tasks.Find(t => t.NextID == task.ID);
            if (previous == null || IsComplete(previous))
            {
                list.Add(RefreshState(task));
            }
        }
        return list;
    }

    public SG_Task GetTaskByID(int id)
    {
        SG_Task task = m_tasks.Find(t => t.ID == id);
        return task == null ? null : RefreshState(task);
    }

    /// <summary>
    /// A daily claim is stored as today's date and counts on that day only; a growth claim is 1.
    /// </summary>
    public void SetTaskComplete(int id, bool isDaily)
    {
        PlayerPrefs.SetInt(Key_Complete + id, isDaily ? M_Functions.GetTodaysDate() : 1);
        SG_Task task = m_tasks.Find(t => t.ID == id);
        if (task != null)
        {
            task.State = SG_Task_State.Complete;
        }
    }

    private bool IsDaily(SG_Task task)
    {
        return task.Type != SG_TaskType.Growth;
    }

    private bool IsComplete(SG_Task task)
    {
        int date = PlayerPrefs.GetInt(Key_Complete + task.ID, 0);
        return IsDaily(task) ? date == M_Functions.GetTodaysDate() : date != 0;
    }

    /// <summary>
    /// Complete when claimed, ClaimReady when every request has reached its Count, else Normal.
    /// </summary>
    private SG_Task RefreshState(SG_Task task)
    {
        if (IsComplete(task))
        {
            task.State = SG_Task_State.Complete;
            return task;
        }
        task.State = SG_Task_State.ClaimReady;
        for (int i = 0; i < task.RequestList.Count; i++)
        {
            if (GetTaskData(task.RequestList[i].DataType, IsDaily(task)) < task.RequestList[i].Count)
            {
                task.State = SG_Task_State.Normal;
            }
        }
        return task;
    }

    #endregion
}
