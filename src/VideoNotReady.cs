/*
 * Shows a notice that slides in with the paper-style movement. Its Exit button slides it back out
 * the same way, and isEnd makes every later tap a no-op apart from the sound.
 */
using UnityEngine;
using UnityEngine.UI;

using CommonCode;


public class VideoNotReady : MonoBehaviour
{
    private GameObject Button_Exit;
    private Transform m_transform;
    private bool isEnd = false;

    void Start()
    {
        m_transform = transform.Find("Scaler").Find("Scaler");
        Button_Exit = m_transform.Find("Background_Level").Find("Exit").gameObject;

        addListener(Button_Exit);

        UIMovement.GetInstance().UI_MoveIn_Paper(m_transform.gameObject);
    }

    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        // The click sound plays on every tap, even after Exit has been pressed.
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        if (isEnd)
        {
            return;
        }

        if (go == Button_Exit)
        {
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut_Paper(m_transform.gameObject);
        }
    }
}
