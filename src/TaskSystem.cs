/*
 * Loads task and story definitions from the TaskList text resource and tracks which of them are in
 * progress. Initialize, run from Awake, parses each row into a TaskControl and puts started,
 * unclaimed, non-story tasks into the doing list. AddDataInBuffer sums progress amounts per
 * ElementType, and MoveDataFromBuffer applies those sums to the doing tasks, reports progress and
 * completion to M_GameData, then empties the buffer. SetAnimationIndex separately collects the
 * current chapter's conversation and mapPoint levels and picks the chapter's door entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskSystem : MonoBehaviour
{
    private TaskControl[] taskList;
    List<TaskControl> doingTaskList = new List<TaskControl>();
    /// <summary>
    /// Amounts collected per ElementType since the last MoveDataFromBuffer or ClearTaskDataBuffer
    /// call.
    /// </summary>
    Dictionary<ElementType, int> taskDataBuffer = new Dictionary<ElementType, int>();
    List<int> characterIndex = new List<int>();
    List<int> mapPointIndex = new List<int>();
    TaskControl lastTaskOrStory = null;
    TaskType taskType;
    TaskControl doorConversation = null;
    /// <summary>
    /// Fields read from each CSV row; a row with fewer comma-separated fields throws
    /// IndexOutOfRangeException in Initialize.
    /// </summary>
    const int numColumn = 12;

    static TaskSystem instance = null;

    /// <summary>
    /// Looks the instance up through M_GameData on the first call and caches it; Awake does not set
    /// this field.
    /// </summary>
    public static TaskSystem GetInstance()
    {
        if (instance == null)
        {
            instance = (TaskSystem)M_GameData.getInstance(("TaskSystem"));
        }

        return instance;
    }
    private void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        // import the task list
        TextAsset taskText = Resources.Load("TaskList", typeof(TextAsset)) as TextAsset;
        string[] lines = taskText.text.Split('\n');
        int numRow = lines.Length - 3;
        string[,] taskArray = new string[numRow, numColumn];
        for (int i = 0; i < numRow; i++)
        {
            for (int j = 0; j < numColumn; j++)
            {
                taskArray[i, j] = lines[i + 2].Split(',')[j];
            }
        }

        // parse the task list
        taskList = new TaskControl[numRow];
        for (int i = 0; i < numRow; i++)
        {
            // Column 0 is passed both as the first constructor argument and as the request ID;
            // columns 2 to 4 build the request, 5 to 7 the reward and 8 to 11 the show.
            taskList[i] = new TaskControl(
                int.Parse(taskArray[i, 0]), int.Parse(taskArray[i, 1]),
                ConvertRequest(taskArray[i, 2], taskArray[i, 3], taskArray[i, 4], int.Parse(taskArray[i, 0])),
                ConvertReward(taskArray[i, 5], taskArray[i, 6], taskArray[i, 7]),
                ConvertShow(taskArray[i, 8], taskArray[i, 9], taskArray[i, 10], taskArray[i, 11])
                );
        }

        // add all started and unclaimed tasks to doingTask
        foreach (TaskControl tf in taskList)
        {
            // Story-type requests never enter the doing list here, even when started.
            if (tf.GetIsStart() && !tf.GetIsClaim()
                && tf.GetRequest().type != TaskType.story
                )
            { AddDoingTaskList(tf); }
        }

        Debug.Log("Completed intialization of task system!");
    }

    public TaskControl[] GetTaskList()
    { return taskList; }


    public List<TaskControl> GetDoingTaskList()
    { return doingTaskList; }



    public void AddDoingTaskList(TaskControl task)
    { doingTaskList.Add(task); }

    public TaskControl GetCertainTaskByLevel(int level)
    {
        // find the task in the task list
        foreach (TaskControl tf in taskList)
        {
            if (tf.GetCorrespondingLevel() == level)
            { return tf; }
        }

        // if can not find, return null
        return null;
    }

    /// <summary>
    /// Only the first not-yet-started entry for the level is started; task entries also join the
    /// doing list, and both tasks and stories become the last one. If every matching entry has
    /// already started, nothing changes.
    /// </summary>
    public void StartNewTaskOrStory(int levelID)
    {
        // find the story by levelID and set the state True
        foreach (TaskControl ts in taskList)
        {
            if (ts.GetCorrespondingLevel() == levelID && !ts.GetIsStart())
            {
                ts.SetIsStart(true);
                if (ts.CheckIsTask())
                {
                    // if it is the task, add task to doingTask list
                    Debug.Log("Add a new task");
                    AddDoingTaskList(ts);
                }
                SetLastTaksOrStory(ts);
                return;
            }
        }
    }
    /// <summary>
    /// Returns true when any doing task is completed but not yet claimed; an empty list gives
    /// false.
    /// </summary>
    public bool CheckIsClaimedInList()
    {
        foreach (TaskControl tf in doingTaskList)
        {
            if (tf.GetIsCompleted() && !tf.GetIsClaim())
            { return true; }
        }

        return false;
    }

    /// <summary>
    /// Element and value strings are split on '|' and each piece parsed as an int, so "3|5" and
    /// "10|20" give elements {3, 5} and values {10, 20}; the two counts are not compared, and an
    /// empty piece throws FormatException.
    /// </summary>
    private Request ConvertRequest(string type, string element, string value, int ID)
    {
        // important: the parsing mode depend on the task category: element or levelID.
        // star - 0 , elementDrop - 0|type
        // star - levelID
        // acquire - level|element 
        // task_1 - 1
        // others - 0
        string[] elemenArray = element.Split('|');
        ElementType[] elements = new ElementType[elemenArray.Length];
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = (ElementType)int.Parse(elemenArray[i]);
        }

        string[] valueArray = value.Split('|');
        int[] values = new int[valueArray.Length];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = int.Parse(valueArray[i]);
        }

        return new Request((TaskType)int.Parse(type), elements, values, ID);
    }

    /// <summary>
    /// Builds three parallel arrays the same way: "1|2", "0|30" and "5|1" give types {1, 2}, times
    /// {0, 30} and values {5, 1}.
    /// </summary>
    private Reward ConvertReward(string award, string time, string value)
    {
        string[] rewardTypes = award.Split('|');


        AwardType[] types = new AwardType[rewardTypes.Length];
        for (int i = 0; i < types.Length; i++)
        {
            types[i] = (AwardType)int.Parse(rewardTypes[i]);
        }

        string[] rewardTime = time.Split('|');
        int[] times = new int[rewardTime.Length];
        for (int i = 0; i < times.Length; i++)
        {
            times[i] = int.Parse(rewardTime[i]);
        }

        string[] values = value.Split('|');
        int[] vals = new int[values.Length];
        for (int i = 0; i < vals.Length; i++)
        {
            vals[i] = int.Parse(values[i]);
        }

        return new Reward(types, times, vals);
    }

    private Show ConvertShow(string type, string description, string cOrder, string cContent)
    {
        // Doing: ElementType [string]
        // Letter-Body: CharacterType | Message-ID [string,string]
        // Conversation: CharacterType | Message-ID | animation|coordinate|dialogBox[string,string]
        // MapPoint: CharacterType | Duration | StartShow | EndShow [string, int, bool, bool]
        string[] characterOrders = cOrder.Split('|');
        CharacterType[] characters = new CharacterType[characterOrders.Length];
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i] = (CharacterType)int.Parse(characterOrders[i]);
        }

        int descriptionTextId = int.Parse(description);

        string[] content = cContent.Split('|');
        // Sized by the character count, not the content count: characters "1|2" with content
        // "100|101|102" give message IDs {100, 101}, while fewer content pieces than characters
        // throw IndexOutOfRangeException.
        int[] messageIDs = new int[characterOrders.Length];
        for (int i = 0; i < messageIDs.Length; i++)
        {
            messageIDs[i] = int.Parse(content[i]);
        }


        return new Show((ShowType)int.Parse(type), descriptionTextId, characters, messageIDs);

    }



    /// <summary>
    /// The same buffered sum is applied to every doing task and every request index that asks for
    /// that element; the buffer is only read in the loop and emptied at the end.
    /// </summary>
    public void MoveDataFromBuffer()
    {
        bool isProgressChange = false; // whether the progress of task have changed
        bool isCompleted = false; // whether the task has changed to completed

        foreach (TaskControl tf in doingTaskList)
        {
            for (int i = 0; i < tf.GetRequest().elements.Length; i++)
            {
                // Checked per element, so once a task turns completed mid-loop its remaining
                // elements are skipped; tasks already completed before the call never set
                // isCompleted.
                if (!tf.GetIsCompleted())
                {
                    ElementType one = tf.GetRequest().elements[i];
                    if (taskDataBuffer.ContainsKey(one))
                    {
                        tf.ProcessRequestByIndex(i, taskDataBuffer[one]);
                        // keep the track of task's change
                        isProgressChange = true;
                    }
                    // check if the request has been completed
                    tf.SetIsCompleted(tf.CheckIsCompleted());

                    if (tf.GetIsCompleted())
                    { isCompleted = true; }
                }

            }
        }

        // Both flags are always written, so a call with nothing to apply sets them to false.
        M_GameData.SetShowTaskList(isCompleted);
        M_GameData.SetProgressUpdate(isProgressChange);
        taskDataBuffer.Clear();
    }

    /// <summary>
    /// Adding (A, 3) and then (A, 2) leaves 5 for A until the buffer is moved or cleared.
    /// </summary>
    public void AddDataInBuffer(ElementType type, int value)
    {
        // update the buffer
        if (taskDataBuffer.ContainsKey(type))
        {
            taskDataBuffer[type] += value;
        }
        else
        { taskDataBuffer.Add(type, value); }
    }

    public void SetAnimationIndex()
    {
        characterIndex.Clear();
        mapPointIndex.Clear();

        // Each chapter covers 30 levels. Chapter 2 gives start 31 and end 60, both included.
        int startLevel = 30 * (M_GameData.GetCurrentChapter() - 1) + 1;
        int endLevel = 30 * M_GameData.GetCurrentChapter();

        foreach (TaskControl t in TaskSystem.GetInstance().GetTaskList())
        {
            if (t.GetCorrespondingLevel() >= startLevel && t.GetCorrespondingLevel() <= endLevel)
            {
                switch (t.GetShow().type)
                {
                    case ShowType.conversation:
                        characterIndex.Add(t.GetCorrespondingLevel());
                        break;
                    case ShowType.mapPoint:
                        mapPointIndex.Add(t.GetCorrespondingLevel());
                        break;
                }
            }


            // The chapter's door entry has level chapter * 10000 + 2, e.g. 20002 for chapter 2;
            // the loop stops at the first such entry, so later entries are not checked for the
            // chapter range, and doorConversation keeps its previous value when none matches.
            if (t.GetCorrespondingLevel() == (M_GameData.GetCurrentChapter() * 10000 + 2))
            {

                if (t.GetShow().type == ShowType.conversation)
                {
                    characterIndex.Add(t.GetCorrespondingLevel());
                }

                doorConversation = t;
                break;
            }
        }
    }
    /// <summary>
    /// Discards buffered amounts without applying them to any task.
    /// </summary>
    public void ClearTaskDataBuffer()
    {
        taskDataBuffer.Clear();
    }

    public TaskControl GetLastTaskOrStory()
    {
        return lastTaskOrStory;
    }
    public void SetLastTaksOrStory(TaskControl s)
    {
        lastTaskOrStory = s;
    }
    /// <summary>
    /// Returns the live list, which SetAnimationIndex clears and refills in place.
    /// </summary>
    public List<int> GetCharacterAnimationIndex()
    {
        return characterIndex;
    }

    public List<int> GetMapPointAnimationIndex()
    {
        return mapPointIndex;
    }

    public TaskControl GetDoorStory()
    {
        return doorConversation;
    }
}
