using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Background change of one map segment by scroll position. The segment's fade runs from fromDis to
/// toDis (its border, where the next segment's fade starts). Over the change band of
/// MapsManager.rChangeDis before fromDis the background fades in above the previous one, and over the
/// band before toDis the curtain fades in. The next fade is already active in that band, so the two
/// backgrounds cross-fade.
/// </summary>
public class MapStyle_Fade
{
    private Graphic m_bg;
    private Graphic m_curtain;
    private float m_fromDis;
    private float m_toDis;

    public MapStyle_Fade(Graphic bg, Graphic curtain, float fromDis, float toDis)
    {
        m_bg = bg;
        m_curtain = curtain;
        m_fromDis = fromDis;
        m_toDis = toDis;
    }

    public Graphic rBg
    {
        get { return m_bg; }
    }

    public Graphic rCurtain
    {
        get { return m_curtain; }
    }

    public float rBorder
    {
        get { return m_toDis; }
    }

    public bool isActive(float scrollY)
    {
        return scrollY >= m_fromDis - MapsManager.rChangeDis && scrollY < m_toDis;
    }

    public void update(float scrollY)
    {
        var band = MapsManager.rChangeDis;
        m_bg.setAlpha(Mathf.Clamp01((scrollY - (m_fromDis - band)) / band));
        m_curtain.setAlpha(Mathf.Clamp01((scrollY - (m_toDis - band)) / band));
    }
}
