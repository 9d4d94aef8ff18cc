/*
 * Runs a small popup with a close button and a store button. Start wires both buttons, slides the
 * popup in, logs a show event and turns the close button on after 0.2 s. Either button slides the
 * popup out and calls exitGift. exitGift tells MapsManager the popup closed and keeps the "Light"
 * Spine animation's alpha matched to the popup's fade. The store button also opens
 * M_Functions.APPURL and logs a click event.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;

public class PopupManager_Fabulous : MonoBehaviour
{
    GameObject Button_Close;
    GameObject Button_Fabulous;
	Transform m_Background;

    Transform m_transform;

    /// <summary>
    /// Once either button is handled, further clicks are ignored.
    /// </summary>
    bool isEnd = false;

	IEnumerator _coGiftColor;
    // Use this for initialization
    void Start()
    {
        initCanvas();
        UIMovement.GetInstance().UI_MoveIn_Popup(transform.Find("Scaler").gameObject);
        Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Fabulous_Show);
        Common_Expand.delayCall(this, () =>
		{
			Button_Close.SetActive(true);
		}, 0.2f);
    }

    void initCanvas()
    {
        m_transform = transform.Find("Scaler").Find("Scaler");

        Button_Close = m_transform.Find("Button_Close").gameObject;
        m_Background = m_transform.Find("Background");

        Button_Fabulous = m_Background.Find("Fabulous").gameObject;
        addListener(Button_Close);
        addListener(Button_Fabulous);
    }

    void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    void OnButtonClick(GameObject go)
    {
        if (isEnd)
            return;

        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);

        if (go == Button_Close)
        {
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut_Popup(transform.Find("Scaler").gameObject);
            exitGift();
        }
        else if (go == Button_Fabulous)
        {
            // The store button also closes the popup.
            isEnd = true;
            Application.OpenURL(M_Functions.APPURL);
            Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_Fabulous_Click);
            UIMovement.GetInstance().UI_MoveOut_Popup(transform.Find("Scaler").gameObject);
            exitGift();
        }
    }
    /// <summary>
    /// MapsManager is notified on every call; the alpha-sync coroutine starts only once.
    /// </summary>
    void exitGift()
    {
		MapsManager._inst.FabulousClose();
        if (_coGiftColor != null)
        {
            return;
        }
        StartCoroutine(_coGiftColor = coGiftColor());
    }

    /// <summary>
    /// Copies the CanvasGroup alpha onto the Light skeleton each frame until this object is gone,
    /// so it fades with the popup.
    /// </summary>
    IEnumerator coGiftColor()
    {
        SkeletonAnimation giftAnim = m_Background.Find("Light").GetComponent<SkeletonAnimation>();
        CanvasGroup m_canvasGroup = transform.Find("Scaler").GetComponent<CanvasGroup>();
        if (m_canvasGroup == null)
        {
			yield break;
        }
        while (true)
        {
            giftAnim.Skeleton.a = m_canvasGroup.alpha;
            yield return null;
        }
    }
}
