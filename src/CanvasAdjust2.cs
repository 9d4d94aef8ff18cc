/*
 * Switches this object's Canvas to screen-space-camera mode with the main camera and, if a child
 * named "Scaler" exists, resizes it to width 1536 with a height that follows the screen's aspect
 * ratio.
 */
using UnityEngine;

public class CanvasAdjust2 : MonoBehaviour
{
    Canvas m_camvas;
    Transform m_Scaler;
    void Start()
    {
        m_camvas = GetComponent<Canvas>();
        m_camvas.renderMode = RenderMode.ScreenSpaceCamera;
        m_camvas.worldCamera = Camera.main.GetComponent<Camera>();

        try
        {
            m_Scaler = transform.Find("Scaler");
        }
        catch
        {

        }

        if (m_Scaler != null)
        {
            RectTransform m_ScalerRec = m_Scaler.GetComponent<RectTransform>();
            // Height is screen height / width / 1920 × 1080 × 2730, so a 1080×1920 screen gives
            // 1920/1080/1920×1080×2730 = 2730.
            m_ScalerRec.sizeDelta = new Vector2(1536, 1f * Screen.height / Screen.width / 1920 * 1080 * 2730);
        }
    }
}
