using UnityEngine;

/// <summary>
/// The level scene's combo count (pieces cleared by chains in one turn) and the star effects of the
/// HUD and of the victory popup.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    public static ScoreManager Instance;

    // The star effects (each with an EvaluateAnim); the victory star also needs a RectTransform.
    public GameObject m_UIStar;
    public GameObject m_VictoryStar;

    int m_combos;

    void Awake()
    {
        Instance = this;
    }

    // A new turn starts with no combo.
    public void resetCombos()
    {
        m_combos = 0;
    }

    public void addCombos()
    {
        m_combos++;
    }

    /// <summary>
    /// When the turn has settled, its combos count for the tasks that ask for combos.
    /// </summary>
    public void evaluateCombos()
    {
        if (m_combos > 0)
        {
            TaskSystem.GetInstance().AddDataInBuffer(ElementType.combo, m_combos);
        }
        m_combos = 0;
    }

    // The shine of a HUD star being lit; the caller puts it on the star.
    public GameObject LightingAUIStar(Vector2 pos, Quaternion rot)
    {
        return Instantiate(m_UIStar, pos, rot);
    }

    // A star of the victory popup; the caller puts it on its slot.
    public GameObject LightingAVictoryStar(Vector2 pos, Quaternion rot)
    {
        return Instantiate(m_VictoryStar, pos, rot);
    }
}
