/*
 * Scales the listed transforms down on screens wider than 9:16.
 */
using UnityEngine;

public class PadCanvasAdjust : MonoBehaviour {

    [SerializeField]
    private Transform[] objectScale;

    void Start ()
    {
        if((Screen.height * 1f / Screen.width) < 16/9f) {
            foreach (Transform temp in objectScale) {
                // For example, on a 1536×2048 screen the ratio is 1.333, which is below 1.778, so
                // the scale is 1.333 / 1920 × 1080 = 0.75.
                temp.localScale = Vector3.one * (1f * Screen.height / Screen.width / 1920 * 1080);
            }
        }
    }
}
