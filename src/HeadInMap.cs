/*
 * Drives the map screen's header. It shows the player's gold and heart count, counts down to the
 * next heart or to the end of unlimited life, shows the special-offer button, and opens the shop,
 * get-more or offer prefab when a header item is clicked. Awake publishes the static Instance.
 * Start finds the child objects under "Scaler", wires the click listeners and calls checkTime.
 * checkTime and ShowHeart set m_time, TimeUnit and isTimerStart, which Update reads every frame.
 * Update calls checkTime again whenever m_time falls below zero, and OnApplicationPause calls it
 * when the app resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;


public class HeadInMap : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened header.
    /// </summary>
    public static HeadInMap Instance = null;

    /// <summary>
    /// Seconds left in the current countdown. checkTime or ShowHeart overwrite it with a value
    /// taken from the game data.
    /// </summary>
    private float m_time = 1800;

    public GameObject GetMore, m_SpecialOffer, Shop;

    private Transform m_head, m_transform;

    [SerializeField]
    private Text m_Gold, m_heart, m_Timer;

    private float m_timeStamp;

    /// <summary>
    /// 0 means Update redraws m_Timer as mm:ss every frame. checkTime sets 1 or 2 when unlimited
    /// life has at least an hour or a day left, and m_Timer then keeps the text from
    /// GetLifeUnlimitedTime.
    /// </summary>
    private int TimeUnit;

    /// <summary>
    /// When false, Update stops counting down entirely. ShowHeart clears it when hearts are full.
    /// </summary>
    private bool isTimerStart = true;

    private GameObject SpecialOfferButton, LifeUnlimitedImage, AddHeart_Image, AddGold, AddHeart;

    private Image m_Message_Img;

    private Image m_Message_Img_Button;

    private Transform
        m_MessageItems,
        m_HideButton,
        m_ShowButton,
        m_lockedInfo,
        m_Panel_Message,
        m_Panel_College;

    private GameObject
        m_Msg_Count,
        m_LockedButton,
        m_MessageButton,
        m_NoMsgText,
        m_Curtain,
        m_Shadow,
        m_Panels;

    /// <summary>
    /// Each channel is a 0–255 value divided by 0xFF (255), giving Unity's 0–1 range. Alpha
    /// defaults to 1.
    /// </summary>
    private static readonly Color m_Message_Background = new Color(
        174.0f / 0xFF,
        135.0f / 0xFF,
        219.0f / 0xFF
    );
    private static readonly Color m_Message_N_Mix = new Color(
        137.0f / 0xFF,
        126.0f / 0xFF,
        145.0f / 0xFF
    );

    private static readonly Color m_Color_Msg_Count_P = new Color(
        208.0f / 0xFF,
        248.0f / 0xFF,
        253.0f / 0xFF
    );

    private static readonly Color m_Color_Msg_Count_N = new Color(
        147.0f / 0xFF,
        140.0f / 0xFF,
        164.0f / 0xFF
    );

    private static readonly Color m_Color_Msg_Table_P = new Color(
        255.0f / 0xFF,
        38.0f / 0xFF,
        153.0f / 0xFF
    );

    private static readonly Color m_Color_Msg_Table_N = new Color(
        123.0f / 0xFF,
        43.0f / 0xFF,
        120.0f / 0xFF
    );

    private static readonly Color m_Color_Button_P = new Color(
        92.0f / 0xFF,
        54.0f / 0xFF,
        180.0f / 0xFF
    );
    private static readonly Color m_Color_Button_N = new Color(
        52.0f / 0xFF,
        47.0f / 0xFF,
        105.0f / 0xFF
    );

    //whether message button is the main button

    private bool isMessegeButtonActive = true;

    ArrayList m_MessagesManagers = new ArrayList();

    private Vector2 m_origMsgButtonPos;

    private Vector2 m_origClgButtonPos;

    private Text m_Text_Locked, m_Text_LockedDiscribe, m_Text_Msg_Count, m_TitleName;

    private int LockState;

    private float Scale;

    private int Index_Anim;

    //获取UI中的各个控件
    private void Awake()
    {
        Instance = this;
        _adIconFrame.SetActive(false);
    }

    void Start()
    {
        Button_ClearData.SetActive(false);
        m_transform = transform.Find("Scaler");
        // Ratio of the screen's height/width to a 1920x1080 portrait layout. For example, a
        // 1080x2340 screen gives 2340/1080/1920*1080 = 1.21875.
        Scale = 1.0f * Screen.height / Screen.width / 1920 * 1080;
        m_head = m_transform.Find("Head");
        m_Gold.text = M_GameData.GetPlayerGold().ToString();
        LifeUnlimitedImage = m_head.Find("Heart").Find("Heart_Image").Find("Image").gameObject;
        m_timeStamp = PlayerPrefs.GetFloat("TimeStamp", 0f);

        SpecialOfferButton = m_transform.Find("SpecialOfferButton").gameObject;
        AddHeart_Image = m_head.Find("Heart").Find("Add_button").gameObject;
        AddGold = m_head.Find("Golds").gameObject;
        AddHeart = m_head.Find("Heart").gameObject;
        // OnButtonClick tells senders apart by comparing them with these fields, so the fields
        // must be assigned before clicks can arrive.
        addListener(AddGold);
        addListener(AddHeart);

        // Must run after LifeUnlimitedImage and AddHeart_Image are found, because checkTime
        // toggles them.
        checkTime();
        RefreshSpecialOffer();
        Common_Expand.SetFont(this);
        Text_SpecialOffer.text = LanguageManager.GetInstance().GetGameText(LanguageText.Title_Special);
    }

    public static Vector2 _goldSize = new Vector2(400, 200);
    /// <summary>
    /// Uses the same aspect factor as Scale. On a 1080x1920 screen it gives (318-768, -333+1024) =
    /// (-450, 691). Update replaces these values with the real positions on the first frame.
    /// </summary>
    public static Vector2 _goldPos = new Vector2(318, -333) + new Vector2(-768, 1024 * (1.0f * Screen.height / Screen.width / 1920 * 1080));
    public static Vector2 _goldUpPos = new Vector2(318, -109) + new Vector2(-768, 1024 * (1.0f * Screen.height / Screen.width / 1920 * 1080));

    public RectTransform _heartTrans;
    public RectTransform _goldTrans;
    public RectTransform _goldImgTrans;

    /// <summary>
    /// Static, so the positions are captured only once per run and not again for each new header.
    /// </summary>
    static bool _init;
    public GameObject _adIconFrame;


    void Update()
    {
        if(!_init)
        {
            // These are world-space positions. GoldMove tweens back to _goldPos and up to the
            // heart's position (_goldUpPos).
            _goldSize = _goldTrans.sizeDelta;
            _goldPos = _goldTrans.position;
            _goldUpPos = _heartTrans.position;
            _init = true;
        }


        if (isTimerStart)
        {
            m_time -= Time.deltaTime;
            if (m_time < 0)
            {
                // Fallback value that checkTime immediately replaces with one computed from the
                // game data.
                m_time = 1800;
                checkTime();
            }
            // Example: m_time = 125.7 gives 125 / 60 = 2 and 125 % 60 = 5, so the text is "02:05".
            if (TimeUnit == 0 && isTimerStart)
                m_Timer.text = string.Format("{0:D2}:{1:D2}", (int)m_time / 60, (int)m_time % 60);
        }
    }

    void OnApplicationPause(bool PauseState)
    {
        // Runs only on resume, so hearts recovered while the app was in the background get shown.
        // Any exception is swallowed.
        if (PauseState == false)
        {
            try
            {
                checkTime();
            }
            catch
            {
            }
        }
    }

    public void checkTime()
    {
        if (M_GameData.IsLifeUnlimited())//玩家处于无限心的状态
        {
            m_heart.gameObject.SetActive(false);
            LifeUnlimitedImage.SetActive(true);
            AddHeart_Image.SetActive(false);
            // Shows the remaining unlimited time as formatted by the game data. Update overwrites
            // it only while TimeUnit is 0.
            m_Timer.text = M_GameData.GetLifeUnlimitedTime();
            isTimerStart = true;
            // Below 3600 s the whole remainder counts down; below 86400 s only the seconds to the
            // next minute (secondsLeft % 60) do, and beyond that the seconds to the next hour
            // (secondsLeft % 3600). Example: secondsLeft = 5000 gives m_time = 20, so checkTime
            // runs again after 20 s.
            int secondsLeft = M_GameData.GetLifeUnlimitedTimeLeft();
            if (secondsLeft < 3600)
            {
                m_time = secondsLeft;
                TimeUnit = 0;
            }
            else if (secondsLeft < 86400)
            {
                m_time = secondsLeft % 60;
                TimeUnit = 1;
            }
            else
            {
                m_time = secondsLeft % 3600;
                TimeUnit = 2;
            }
        }
        else
        {
            // With no unlimited life, the regular heart count and recovery timer are shown.
            ShowHeart();
        }
    }

    private void ShowHeart()
    {
        m_heart.gameObject.SetActive(true);
        LifeUnlimitedImage.SetActive(false);
        // Hearts whose recovery time has passed are credited first.
        M_GameData.ProcessHealthCountDown();
        int heart = M_GameData.getHeart();
        // At the maximum the countdown stops and the add button is hidden. Otherwise m_time is set
        // to the time until the next heart, as given by getTimer.
        if (heart == GlobalConstVariable.Max_heartNum)
        {
            m_Timer.text = LanguageManager.GetInstance().GetGameText(LanguageText.Full);
            isTimerStart = false;
            AddHeart_Image.SetActive(false);
        }
        else
        {
            isTimerStart = true;
            m_time = M_GameData.getTimer();
            m_Timer.text = string.Format("{0:D2}:{1:D2}", (int)m_time / 60, (int)m_time % 60);
            AddHeart_Image.SetActive(true);
        }
        m_heart.text = heart.ToString();
    }

    /// <summary>
    /// A positive delay postpones reading the gold until the delayCall fires, so the text shows the
    /// value at that later moment. Zero or a negative delay updates it now.
    /// </summary>
    public void refreshGold(float timeDelay = 0f)
    {
        if (timeDelay > 0)
        {
            Common_Expand.delayCall(this, () =>
            {
                m_Gold.text = M_GameData.GetPlayerGold().ToString();
            }, timeDelay);
        }
        else
        {
            m_Gold.text = M_GameData.GetPlayerGold().ToString();
        }
    }

    #region MarkedLevels&Messages

    private void checkCollege()
    {
        RefreshSpecialOffer();
    }


    #endregion

    #region 回合制金币动画部分
    public void RefreshTurnRewardButtonAnimation()
    {
    }
    #endregion

    #region 限时特惠礼包动画部分
    public void RefreshSpecialOffer()
    {
        // Hidden first, so the button stays visible only while the offer flag is set.
        SpecialOfferButton.SetActive(false);
        bool flag = true;
        if (M_GameData.rwHasCheapOffer)//特惠活动开启
        {
            SpecialOfferButton.SetActive(true);
            flag = false;
            addListener(SpecialOfferButton);
        }
        if (flag)
        {
            // 特惠活动没开启，背后的活动是否开启
        }
    }
    #endregion

    #region 各个按钮以及他们的事件
    private void addListener(GameObject m_obj)
    {
        // Assignment replaces any earlier handler, so calling this again from RefreshSpecialOffer
        // does not stack listeners.
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    private void OnButtonClick(GameObject go)
    {
        // The click sound plays for every wired button before the sender is matched.
        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        if (go == AddGold)
        {
            Instantiate(Shop, Vector2.zero, Quaternion.identity);
        }
        else if (go == AddHeart)
        {
            // The get-more window is not opened while unlimited life is active.
            if (M_GameData.IsLifeUnlimited())
            {
                return;
            }
            Instantiate(GetMore, Vector2.zero, Quaternion.identity);
        }
        else if (go == m_Curtain)
        {
            PanelMoveOut();
        }
        else if (go == m_LockedButton)
        {
            switch (LockState)
            {
                case 0:

                    break;
                case 1:
                    break;
                case 2:

                    break;
                default:
                    break;
            }
        }
        else if (go == SpecialOfferButton)
        {
            Instantiate(m_SpecialOffer, Vector2.zero, Quaternion.identity);
        }
    }

    public void onBtnMsg() //信息
    {
        // Acts only while the panel is shown.
        if (_isPanelIn)
        {
            PanelMoveOut();
            return;
        }
    }
    #endregion

    #region Messages

    private void FbLoginCallBack(string result)
    {
        if (result == M_Functions.Success)
        {
        }
    }
    #endregion

    private void PanelMoveIn()
    {
    }

    private bool _isPanelIn = false;

    private void PanelMoveOut()
    {
    }

    /// <summary>
    /// Waits 80% of the given time, then hides the curtain, shadow and panels, restores the message
    /// button and clears _isPanelIn.
    /// </summary>
    IEnumerator hidePanel(float time)
    {
        yield return new WaitForSeconds(time * 0.8f);
        m_Curtain.SetActive(false);
        m_Shadow.SetActive(false);
        m_Panels.SetActive(false);
        setMessegeButtonActive(true);
        _isPanelIn = false;
    }

    //actives the message button or the college button
    private void setMessegeButtonActive(bool TorF)
    {
        // The early return keeps the 50-unit shift from being applied twice. True moves the button
        // left 50 and false moves it right 50, so alternating calls return it to where it started.
        if (isMessegeButtonActive == TorF)
        {
            return;
        }
        isMessegeButtonActive = TorF;
        if (TorF)
        {
            m_Message_Img.color = Color.white;
            m_Message_Img_Button.color = m_Color_Button_P;
            m_MessageButton.transform.localPosition += Vector3.left * 50;
        }
        else
        {
            m_Message_Img.color = m_Message_N_Mix;
            m_Message_Img_Button.color = m_Color_Button_N;
            m_MessageButton.transform.localPosition += Vector3.right * 50;
        }
    }

    [SerializeField]
    private Text Text_SpecialOffer;
    /// <summary>
    /// Both moves take 0.4 s. The gold text is switched on only once the move back down completes.
    /// </summary>
    public void GoldMove(bool isUp)
    {
        if (isUp)
        {
            AddGold.transform.DOMove(_goldUpPos, 0.4f);
        }
        else
        {
            AddGold.transform.DOMove(_goldPos, 0.4f).OnComplete(() =>
            {
                m_Gold.gameObject.SetActive(true);
            });
        }
    }
    [SerializeField]
    private GameObject Button_ClearData;
    /// <summary>
    /// Wipes every PlayerPrefs key, then loads scene index 1 after a 0.1 s delay through delayCall.
    /// </summary>
    public void ClearData()
    {
        PlayerPrefs.DeleteAll();
        Common_Expand.delayCall(this, () =>
        {
            Application.LoadLevelAsync(1);
        }, 0.1f);
    }

    /// <summary>
    /// Returns the heart text's world position.
    /// </summary>
    public Vector2 GetHeartPos()
    {
        return m_heart.transform.position;
    }
    static Action ul;
}
