using UnityEngine;

/// <summary>
/// One goal of a task: reach Count in the daily or growth counter of DataType.
/// </summary>
public class SG_Task_Request
{
    public SG_TaskDataType DataType;
    public int Count;
    /// <summary>Set from the task's type when the list is loaded.</summary>
    public bool isDaily;

    /// <summary>The sprite the host hands to Resources as "TaskIcons/" + the data type name, or null.</summary>
    public Sprite Icon
    {
        get { return Resources.Load<Sprite>("TaskIcons/" + DataType); }
    }
}
