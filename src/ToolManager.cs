using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// One tool button of the level's menu (tagged "ToolButton"). It shows how many of its tool are
/// left, arms the tool on the board when tapped, and opens the buy-more popup when none are left.
/// </summary>
public class ToolManager : MonoBehaviour
{
    // Shows the count of the tool.
    [SerializeField]
    private Text m_countText;
    // Buy-more popup prefab (GetMoreToolCanvas), opened when none are left.
    [SerializeField]
    private GameObject m_GetMoreToolCanvas;

    private M_Tool_Type m_toolType;
    // Set by InitButtonTool; a button that holds no tool ignores taps and tool uses.
    private bool isInit;
    private bool isHide;

    void Start()
    {
        EventTriggerListener.Get(gameObject).onClick = OnButtonClick;
    }

    /// <summary>
    /// Binds the button to a tool and shows its count.
    /// </summary>
    public void InitButtonTool(M_Tool_Type type)
    {
        m_toolType = type;
        isInit = true;
        ReFillTool();
    }

    /// <summary>
    /// Shows the saved count again, e.g. after buying more.
    /// </summary>
    public void ReFillTool()
    {
        m_countText.text = M_GameData.getToolCount(m_toolType).ToString();
    }

    /// <summary>
    /// Every tool button hears of each launch; only the button of that tool spends one.
    /// </summary>
    public void TryUseTool(M_Tool_Type type)
    {
        if (!isInit || type != m_toolType)
            return;

        M_GameData.UseTool(type);
        ReFillTool();
    }

    /// <summary>
    /// True shrinks the button away (the opened menu takes its place), false brings it back.
    /// </summary>
    public void HideOrShow(bool hide)
    {
        isHide = hide;
        transform.DOKill();
        transform.DOScale(hide ? 0f : 1f, 0.3f);
    }

    /// <summary>
    /// The tool-use hint: the button pulses to draw the eye.
    /// </summary>
    public void GuideThisTool()
    {
        if (!isInit || isHide)
            return;

        transform.DOKill();
        transform.localScale = Vector3.one;
        transform.DOPunchScale(Vector3.one * 0.25f, 1.5f, 4);
    }

    private void OnButtonClick(GameObject go)
    {
        if (!isInit || isHide)
            return;

        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        M_GamePlay game = M_GamePlay.Instance;
        // A tap while a tool is armed puts it away; the swap hand also drops its first finger.
        if (game.m_gameState == M_GameState.useTools)
        {
            if (game.m_tool_Type == M_Tool_Type.ExchangeItems)
                game.stopEchangeHand(true);
            else
                game.m_gameState = M_GameState.playing;
            return;
        }

        // Tools are armed only while the board waits for the player.
        if (game.m_gameState != M_GameState.playing)
            return;

        if (M_GameData.getToolCount(m_toolType) > 0)
        {
            game.m_tool_Type = m_toolType;
            game.m_gameState = M_GameState.useTools;
        }
        else
        {
            GameObject canvas = Instantiate(m_GetMoreToolCanvas, Vector2.zero, Quaternion.identity);
            canvas.GetComponent<GetMoreToolCanvas>().Initialize(m_toolType, this);
        }
    }
}
