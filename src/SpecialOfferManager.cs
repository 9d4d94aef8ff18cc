/*
 * Runs the special-offer panel that sells a package of gold and an hour of unlimited lives. Start
 * localizes the texts, slides the panel in, finds the buttons and a Spine hero whose animation is
 * frozen for 0.5 s, and shows the time left on the offer. Closing or buying slides the panel out,
 * plays the hero's "huodong_TC" on track 2 and, when initInMap supplied a MapsManager, asks it to
 * step to the next level. On buy, the reward action vs is handed to the purchase call and is also
 * run directly in the Windows editor.
 */
using Spine;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CommonCode;


public class SpecialOfferManager : MonoBehaviour
{
    private GameObject BuyButton;
    private GameObject ButtonClose;
    private GameObject m_Scaler;
    private MapsManager m_mapManager;
    private SkeletonAnimation m_HeroAnimation;
    private Text m_TextLastTime;
    private bool isEnd = false;

    [SerializeField]
    private Text Cost;
    [SerializeField]
    private Text Title;
    [SerializeField]
    private Text OneHour;
    [SerializeField]
    private Text UnlimitedLife;
    [SerializeField]
    private Text TextDescribe;
    private static Action vs;

    // Use this for initialization
    void Start()
    {
        Common_Expand.SetFont(this);
        Title.text = LanguageManager.GetInstance().GetGameText(LanguageText.Title_Special);
        OneHour.text = LanguageManager.GetInstance().GetGameText(LanguageText.OneHour);
        UnlimitedLife.text = LanguageManager.GetInstance().GetGameText(LanguageText.FreeLives);
        TextDescribe.text = LanguageManager.GetInstance().GetGameText(LanguageText.BuyOneHourFreeLives);
        // Only the CN version overrides the price text; otherwise Cost keeps its prefab text.
        if (M_Functions.IsVersion_CN)
        {
            Cost.text = LanguageManager.GetInstance().GetGameText(LanguageText.Price_100);
        }
       
        m_Scaler = transform.Find("Scaler").Find("Scaler").gameObject;
        UIMovement.GetInstance().UI_MoveIn(m_Scaler);

        ButtonClose = m_Scaler.transform.Find("Button_Close").gameObject;
        addListener(ButtonClose);

        BuyButton = m_Scaler.transform.Find("BUY").gameObject;
        addListener(BuyButton);

        m_HeroAnimation = m_Scaler.transform.Find("Hero").GetComponent<SkeletonAnimation>();
        m_HeroAnimation.state.Complete += state_End;
        // timeScale 0 freezes the hero. The delayed call restarts it at 1 after 0.5 s and skips
        // the restart if the component has been destroyed.
        m_HeroAnimation.timeScale = 0.0f;

        Common_Expand.delayCall(this, () =>
        {
            if (m_HeroAnimation == null)
            {
                return;
            }
            m_HeroAnimation.timeScale = 1;
        }, 0.5f);

        m_TextLastTime = m_Scaler.transform.Find("Text").GetComponent<Text>();
        m_TextLastTime.text = M_GameData.GetSpecialOfferTime();
    }

    #region spine
    /// <summary>
    /// Only Complete is subscribed. When "huodong_RC" completes, the looping "huodong_XH" starts on
    /// track 1; when "huodong_TC" completes, the hero is hidden.
    /// </summary>
    private void state_End(TrackEntry trackEntry)
    {
        string name = trackEntry.ToString();
        switch (name)
        {
            case "huodong_RC":
                m_HeroAnimation.state.SetAnimation(1, "huodong_XH", true);
                break;
            case "huodong_TC":
                m_HeroAnimation.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// Sets the map manager; when it is left unset, closing skips the step to the next level.
    /// </summary>
    public void initInMap(MapsManager m_manager)
    {
        m_mapManager = m_manager;
    }

    private void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        // Both branches close the panel, so this guard stops a second tap from running either one
        // again.
        if (isEnd)
        {
            return;
        }
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        if (go == ButtonClose)
        {
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut(m_Scaler);

            m_HeroAnimation.state.SetAnimation(2, "huodong_TC", false);
            if (m_mapManager != null) //从地图界面调用
            {
                m_mapManager.TryStepToNextLevel(false, M_VungleAds.Ads_AdsRevive);
            }
             
        }
        else if (go == BuyButton)
        {
            // Grants the package. With MapScene loaded the gold goes through the map's fly-gold
            // effect from the HUD gold icon; otherwise 599 gold is added directly. Then 1*60*60 =
            // 3600 goes to the unlimited-lives stamp, the offer is closed, and the HUD is
            // refreshed when on the map.
            Action vs = () =>
            {
                M_GameData.rwHasCheapOffer = false;
                if (SceneManager.GetSceneByName("MapScene").isLoaded)
                {
                    MapsManager._inst.AddFlyGold(HeadInMap.Instance._goldImgTrans.position, GoldFlyType.Buy_SpecialOffer);
                }
                else
                {
                    M_GameData.AddPlayerGold(599);
                }
                M_GameData.SetUnlimitedLivesTimeStamp(1 * 60 * 60);
                M_GameData.CloseSpecialOffer();

                if (Application.loadedLevelName == "MapScene")
                {
                     HeadInMap.Instance.RefreshSpecialOffer();
                    HeadInMap.Instance.checkTime();
                }
                Glb<Aux_UnityAndroid>.Inst.umengPay(Aux_UnityAndroid.product_package1);
            };

            // vs runs from the purchase flow; in the Windows editor it is also called here
            // directly.
            Glb<Aux_UnityAndroid>.Inst.iapBuy(Aux_UnityAndroid.product_package1, vs);

            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                vs();
            }

            // The panel closes right after the purchase request, without waiting for vs.
            isEnd = true;
            UIMovement.GetInstance().UI_MoveOut(m_Scaler);

            m_HeroAnimation.state.SetAnimation(2, "huodong_TC", false);
            if (m_mapManager != null) //从地图界面调用
            {
                m_mapManager.TryStepToNextLevel(false, M_VungleAds.Ads_AdsRevive);
            }
        }
    }
}
