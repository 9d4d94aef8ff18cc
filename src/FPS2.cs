/*
 * Shows frames per second in the attached Text, averaged over windows of f_UpdateInterval
 * real-time seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS2 : MonoBehaviour
{
    public float f_UpdateInterval = 0.5F;

    private float f_LastInterval;
    private int i_Frames = 0;
    private float f_Fps;

    private Text m_text;
    // Use this for initialization
    void Start()
    {
        f_LastInterval = Time.realtimeSinceStartup;
        i_Frames = 0;
        m_text = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        ++i_Frames;

        if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval)
        {
            // For example, 30 frames in 0.5 s gives 60. The text is rewritten every frame but
            // changes only when a window closes.
            f_Fps = i_Frames / (Time.realtimeSinceStartup - f_LastInterval);
            i_Frames = 0;
            f_LastInterval = Time.realtimeSinceStartup;
        }
        m_text.text = "FPS:" + f_Fps.ToString("f2");

    }
}
