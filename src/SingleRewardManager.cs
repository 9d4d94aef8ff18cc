using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward cell of a task card: the reward's icon and its amount, in minutes for free-use
/// rewards.
/// </summary>
public class SingleRewardManager : MonoBehaviour
{
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _text_count;
    /// <summary>One sprite per SG_Task_ReqwardType value, in enum order.</summary>
    [SerializeField]
    private Sprite[] _sprites = new Sprite[0];

    public void InitReward(SG_Task_Reward reward)
    {
        if ((int)reward.Type < _sprites.Length)
        {
            _icon.sprite = _sprites[(int)reward.Type];
        }
        bool isMinutes = reward.Type == SG_Task_ReqwardType.Reward_FreeHeart || reward.Type >= SG_Task_ReqwardType.Reward_FreeTool_Hammer;
        _text_count.text = isMinutes ? reward.Count + "m" : "x" + reward.Count;
    }
}
