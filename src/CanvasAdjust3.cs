/*
 * Switches the canvas to world-space rendering with the main camera assigned.
 */
using UnityEngine;
using CommonCode;

public class CanvasAdjust3 : MonoBehaviour
{

    private Canvas m_camvas;
    void Start()
    {
        m_camvas = GetComponent<Canvas>();
        m_camvas.renderMode = RenderMode.WorldSpace;
        m_camvas.worldCamera = Camera.main.GetComponent<Camera>();
    }

    void Update()
    {
    }
}
