/*
 * Shows the remove-ads purchase panel. Start wires the close and buy buttons, slides the panel in
 * and fills the localized title. Buy starts an in-app purchase whose success callback turns ads
 * off, cancels the home interstitial, reports the payment and closes the panel, while Close just
 * slides it out. isEnd blocks taps once either path has closed it.
 */
using UnityEngine;
using UnityEngine.UI;

using CommonCode;


public class RemoveAds : MonoBehaviour
{
    private GameObject Button_Close;
    private GameObject Button_Buy;

    private Transform m_transform;
    private ShopManager m_shopManager;

    [SerializeField]
    private Text Title;
    [SerializeField]
    private Text Cost;


    private bool isEnd = false;

    // Use this for initialization
    void Start()
    {
        m_transform = transform.Find("Scaler").Find("Scaler");
        Button_Close = m_transform.Find("Button_Close").gameObject;
        Button_Buy = m_transform.Find("Background_Level").Find("Buy").gameObject;

        addListener(Button_Close);
        addListener(Button_Buy);

        UIMovement.GetInstance().UI_MoveIn(m_transform.gameObject);

        Common_Expand.SetFont(Title);
        Common_Expand.SetFont(Cost);
        Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.Title_RemoveAds);
    }

    public void SetShopManager(ShopManager shop)
    {
        m_shopManager = shop;
    }

    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        // The click sound plays before the isEnd check, so it still sounds while the panel is
        // closing.
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        if (isEnd)
        {
            return;
        }

        if (go == Button_Close)
        {
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
        }
        else if (go == Button_Buy)
        {
            // When isTimeLock reports the shared "ads" key locked for 3 s, the tap is dropped.
            if (Common_Expand.isTimeLock("ads", 3f))
            {
                return;
            }

            // The panel closes only inside this purchase callback; isEnd stays false until then.
            Glb<Aux_UnityAndroid>.Inst.iapBuy(Aux_UnityAndroid.product_noads, () =>
            {
                M_GameData.SetIsPlayAds(false);
                Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
                Glb<Aux_UnityAndroid>.Inst.umengPay(Aux_UnityAndroid.product_noads);
                isEnd = true;
                UIMovement.GetInstance().UI_MoveOut(m_transform.gameObject);
            });
        }
    }
}
