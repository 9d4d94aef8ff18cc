/// <summary>
/// One reward of a task; Count is an amount, or minutes for the free-use rewards.
/// </summary>
public class SG_Task_Reward
{
    public SG_Task_ReqwardType Type;
    public int Count;
}
