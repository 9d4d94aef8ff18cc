using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The tutorial overlay (LevelManager.m_GuideCanvas), one per guide step: a lit window over the
/// board cells the step is about, a finger showing the move, and the hero with the step's text.
/// EndMod 0 ends the step on a tap on the overlay; any other EndMod ends it with the player's
/// swap (LevelManager.isSwapToStopGuide). Either way LevelManager.GuideOver runs the next step.
/// </summary>
public class GuideCanvasManager : MonoBehaviour
{
    [SerializeField]
    private Text m_text;
    // The lit window, one cell in size at scale 1.
    [SerializeField]
    private Transform m_window;
    [SerializeField]
    private Transform m_finger;
    // The hero and the text bubble.
    [SerializeField]
    private Transform m_dialog;
    // Local position of the dialog for each HeroPos.
    [SerializeField]
    private Vector2[] m_dialogPoses;
    [SerializeField]
    private Image m_hero;
    // Hero picture for each M_CollegeSkillIndex.
    [SerializeField]
    private Sprite[] m_heroSprites;

    private bool isTapToEnd;
    private bool isOver;

    /// <summary>
    /// Shows one guide step. Window and finger positions are board cells counted from the corner,
    /// as the level file gives them; the window size is in cells.
    /// </summary>
    public void InitGuideCanvas(M_GuideInfo info, M_CollegeSkillIndex skill)
    {
        Common_Expand.SetFont(this);
        m_text.text = info.GuideText;

        if (info.HeroPos >= 0 && info.HeroPos < m_dialogPoses.Length)
            m_dialog.localPosition = m_dialogPoses[info.HeroPos];
        if ((int)skill < m_heroSprites.Length)
            m_hero.sprite = m_heroSprites[(int)skill];

        // The short GUIDE form has no window.
        bool hasWindow = info.WindowScale.x > 0 && info.WindowScale.y > 0;
        m_window.gameObject.SetActive(hasWindow);
        if (hasWindow)
        {
            PlaceOnBoard(m_window, info.WindowPos);
            m_window.localScale = new Vector3(info.WindowScale.x, info.WindowScale.y, 1);
        }

        // FingerMod 0: no finger; 1: it taps the start cell; otherwise it slides start to stop.
        m_finger.gameObject.SetActive(info.FingerMod != 0);
        if (info.FingerMod == 1)
        {
            PlaceOnBoard(m_finger, info.FingerStartPos);
            m_finger.DOPunchScale(Vector3.one * -0.2f, 0.8f, 2).SetLoops(-1);
        }
        else if (info.FingerMod != 0)
        {
            PlaceOnBoard(m_finger, info.FingerStartPos);
            m_finger.DOMove(BoardPoint(m_finger, info.FingerStopPos), 1f).SetLoops(-1);
        }

        isTapToEnd = info.EndMod == 0;
        LevelManager.Instance.isSwapToStopGuide = !isTapToEnd;
        EventTriggerListener.Get(gameObject).onClick = OnButtonClick;
    }

    /// <summary>
    /// Closes the overlay; LevelManager.GuideOver calls it when the step ends.
    /// </summary>
    public void EndGuide()
    {
        LevelManager.Instance.isSwapToStopGuide = false;
        m_finger.DOKill();
        Destroy(gameObject);
    }

    private void OnButtonClick(GameObject go)
    {
        if (!isTapToEnd || isOver)
            return;

        isOver = true;
        LevelManager.Instance.GuideOver();
    }

    private void PlaceOnBoard(Transform target, Vector2 cell)
    {
        target.position = BoardPoint(target, cell);
    }

    // World point of a board cell (the board is unscaled: its pieces sit at (cell - 4) * UnitScale),
    // keeping the target's own depth.
    private Vector3 BoardPoint(Transform target, Vector2 cell)
    {
        M_GamePlay game = M_GamePlay.Instance;
        Vector3 pos = game.transform.position + (Vector3)((cell - Vector2.one * 4f) * game.UnitScale);
        pos.z = target.position.z;
        return pos;
    }
}
