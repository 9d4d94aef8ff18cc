using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One request row of a task card: the request's icon, its progress as "n/Count" and a bar.
/// </summary>
public class SingleRequestManager : MonoBehaviour
{
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Text _text_count;
    [SerializeField]
    private Image _bar;

    public SG_Task_Request m_request { get; private set; }

    public void InitRequest(SG_Task_Request request, bool isDaily)
    {
        m_request = request;
        _icon.sprite = m_request.Icon;
        CheckProcessFull(isDaily);
    }

    /// <summary>
    /// Redraws the progress from the daily or growth counter and returns true once it reaches
    /// Count; the shown value stops at Count.
    /// </summary>
    public bool CheckProcessFull(bool isDaily)
    {
        int score = Mathf.Min(SG_TaskManager.GetInstance().GetTaskData(m_request.DataType, isDaily), m_request.Count);
        _text_count.text = score + "/" + m_request.Count;
        _bar.fillAmount = m_request.Count > 0 ? (float)score / m_request.Count : 1f;
        return score >= m_request.Count;
    }
}
