/*
 * Renders the canvas through the main camera and, on screens wider than 9:16, shrinks the child
 * named Scaler to compensate.
 */
using UnityEngine;
using CommonCode;
using System;

public class CanvasAdjust : MonoBehaviour
{

    private Canvas m_camvas;
    private Transform m_Scaler2;
    private Transform m_Scaler;
    void Start()
    {
        m_camvas = GetComponent<Canvas>();
        m_camvas.renderMode = RenderMode.ScreenSpaceCamera;
        m_camvas.worldCamera = Camera.main.GetComponent<Camera>();
        try
        {
            m_Scaler = transform.Find("Scaler");
        }
        catch (Exception)
        {
        }
        if (m_Scaler != null)
        {
            // At 1080x1800 the ratio 1.667 against 1.778 gives a scale of about 0.94; taller
            // screens keep theirs.
            if (1f * Screen.height / Screen.width < 1920f / 1080)
            {
                m_Scaler.localScale = Vector3.one * (1f * Screen.height / Screen.width / 1920 * 1080);
            }
        }
    }
}
