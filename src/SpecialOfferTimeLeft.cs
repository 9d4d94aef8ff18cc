/*
 * Refreshes a Text with the special offer's remaining time about once per second, counting
 * waitTime down by frame time. When no time is left, the text becomes 00:00 and the object
 * deactivates, which stops the updates.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SpecialOfferTimeLeft : MonoBehaviour
{
    private Text m_text;
    private float waitTime = 1;

    void Start()
    {
        m_text = GetComponent<Text>();
    }

    void Update()
    {
        if (waitTime < 0)
        {
            waitTime = 1;

            var time = M_GameData.GetSpecialOfferTime();
            if (time == null)
            {
                m_text.text = "00:00";
                gameObject.SetActive(false);
            }
            else
            {
                // Shows two of the three colon-separated fields: "01:23:45" becomes "01:23", while
                // "00:12:34" drops the zero hours and becomes "12:34".
                var ss = time.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                if (ss[0] == "00")
                {
                    time = ss[1] + ":" + ss[2];
                }
                else
                {
                    time = ss[0] + ":" + ss[1];
                }
                m_text.text = time;
            }
        }
        else
        {
            waitTime -= Time.deltaTime;
        }
    }

}
