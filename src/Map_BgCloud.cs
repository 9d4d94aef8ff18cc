using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One background cloud of the cloud map, holding the level buttons at its attach points. The view
/// line is where MapsManager puts the stayed cloud at start: _initStepOffect below the scroll
/// position. Clouds above it recede: they shrink from _mapImgScale._min toward _mapImgScale._max and
/// fade over _mapImgScaleRange by _mapImgCurve, and drift toward the centre line by the power
/// _mapCloudPosCurve. Clouds below it fade out over _mapCloudBackRange by _mapCloudFadeCurve. A
/// cloud past either range is switched off.
/// </summary>
public class Map_BgCloud : MonoBehaviour
{
    // Level button slots, in level order.
    [SerializeField]
    private Transform[] _attachPts;
    // The cloud's own images: tinted by distance and given random sprites.
    [SerializeField]
    private Image[] _imgs;
    [SerializeField]
    private Sprite[] _randSprs;

    private Vector3 m_startPos;
    private Color m_curColor = Color.white;

    public Color rCurColor
    {
        get { return m_curColor; }
    }

    public int getAttachPtCount()
    {
        return _attachPts.Length;
    }

    public Transform getAttachPt(int index)
    {
        return _attachPts[index];
    }

    public float getHeightHalf()
    {
        return (transform as RectTransform).rect.height * 0.5f;
    }

    public void SetStartPos()
    {
        m_startPos = transform.localPosition;
    }

    /// <summary>
    /// The style's prefabs were already chosen by MapsManager; the cloud takes the segment's sorting
    /// order for its renderers.
    /// </summary>
    public void initMapStyle(MapStyle style, int order)
    {
        foreach (var r in GetComponentsInChildren<Renderer>())
        {
            r.sortingOrder = order;
        }
    }

    /// <summary>
    /// Each image takes a random sprite at the rate _mapCloudRandImgRate and keeps its own otherwise.
    /// </summary>
    public void initRandImg()
    {
        if (_randSprs.Length == 0)
            return;

        foreach (var img in _imgs)
        {
            if (Random.Range(0f, 1f) < Vals.Inst._mapCloudRandImgRate)
            {
                img.sprite = _randSprs.randGet();
            }
        }
    }

    public void CheckActive()
    {
        var vals = Vals.Inst;
        var viewY = MapsManager._inst.getScrollY() - vals._initStepOffect;
        var dis = m_startPos.y + transform.parent.localPosition.y - viewY;

        bool show = dis <= vals._mapImgScaleRange._max && -dis <= vals._mapCloudBackRange._max;
        if (gameObject.activeSelf != show)
        {
            gameObject.SetActive(show);
        }
        if (!show)
            return;

        var far = Mathf.Clamp01((dis - vals._mapImgScaleRange._min) / vals._mapImgScaleRange.Dis);
        var farVal = vals._mapImgCurve.Evaluate(far);
        var scale = vals._mapImgScale._min + vals._mapImgScale.Dis * farVal;
        transform.localScale = new Vector3(scale, scale, 1);
        transform.localPosition = new Vector3(m_startPos.x * (1 - Mathf.Pow(far, vals._mapCloudPosCurve)), m_startPos.y, m_startPos.z);

        var back = Mathf.Clamp01((-dis - vals._mapCloudBackRange._min) / vals._mapCloudBackRange.Dis);
        m_curColor = new Color(1, 1, 1, (1 - farVal) * (1 - vals._mapCloudFadeCurve.Evaluate(back)));
        foreach (var img in _imgs)
        {
            img.color = m_curColor;
        }
    }
}
