using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level button of the cloud map. Setting rwIndex (0-based) shows the level number and whether the
/// level is passed, current (the last level reached) or locked.
/// </summary>
public class Map_BtnLevel : MonoBehaviour
{
    [SerializeField]
    private Text _levelText;
    [SerializeField]
    private Image _stateImg;
    // Passed, current, locked.
    [SerializeField]
    private Sprite[] _stateSprs;

    private int m_index;
    private Map_BgCloud m_onCloud;

    public int rwIndex
    {
        get { return m_index; }
        set
        {
            m_index = value;
            refresh();
        }
    }

    public Map_BgCloud rwOnCloud
    {
        get { return m_onCloud; }
        set { m_onCloud = value; }
    }

    void refresh()
    {
        var level = m_index + 1;
        var lastLevel = M_GameData.getLastLevel();
        _levelText.text = level.ToString();
        _stateImg.sprite = _stateSprs[level < lastLevel ? 0 : (level == lastLevel ? 1 : 2)];
    }
}
