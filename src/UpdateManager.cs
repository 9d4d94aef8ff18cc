/*
 * Shows an update prompt that slides in on Start. Close slides it out and sets isEnd, while Update
 * opens the app's store page and slides it out; no click sound is played here.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateManager : MonoBehaviour
{
    private GameObject Button_Close;
    private GameObject Button_Update;
    private Transform m_transform;
    private bool isEnd = false;

    void Start()
    {
        m_transform = transform.Find("Scaler").Find("Scaler");
        UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);

        Button_Close = m_transform.Find("Button_Close").gameObject;
        Button_Update = m_transform.Find("Background_Level").Find("Update").gameObject;

        addListener(Button_Close);
        addListener(Button_Update);
    }

    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        if (isEnd)
        {
            return;
        }

        if (go == Button_Close)
        {
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
        }
        else if (go == Button_Update)
        {
            // isEnd stays false on this path, so the buttons keep responding while the panel moves
            // out.
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.puzzlegame");

            UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
        }
    }
}
