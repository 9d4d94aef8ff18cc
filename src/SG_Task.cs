using System.Collections.Generic;

/// <summary>
/// One daily or growth task as listed in Resources/SG_TaskList: requests to fulfil, rewards to
/// claim, and the task that follows it once claimed (NextID, 0 for none).
/// </summary>
public class SG_Task
{
    public int ID;
    public SG_TaskType Type;
    /// <summary>The panel lists higher rates first.</summary>
    public int ExecutionRate;
    public int NextID;
    public List<SG_Task_Request> RequestList = new List<SG_Task_Request>();
    public List<SG_Task_Reward> RewardList = new List<SG_Task_Reward>();
    public SG_Task_State State;

    /// <summary>
    /// The follow-up task with its state brought up to date, or null when there is none.
    /// </summary>
    public SG_Task GetNextTask()
    {
        return SG_TaskManager.GetInstance().GetTaskByID(NextID);
    }
}
