using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using Spine;

public class PopupManager : MonoBehaviour
{
    #region 按钮
    GameObject Button_Close;
    GameObject Button_Play;
    #endregion

    #region Transform

    Transform Part_Level;
    Transform m_transform;

    #endregion

    #region Text

    [SerializeField]
    Text Text_CDTime;
    [SerializeField]
    Text Text_GiftCount;
    [SerializeField]
    Text Text_Play;
    [SerializeField]
    Text Text_Describe;

    #endregion

    #region 变量

    private int m_level;
    AsyncOperation async;

    int loadingTipIndex = M_Functions.RandomLoading;

    bool isEnd = false;
    #endregion

    /// <summary>
    /// 礼包图片machine亮紫
    /// </summary>
    [SerializeField]
    [Space(10)]
    UnityEngine.UI.Image _titleBg_B;
    [SerializeField]
    GameObject GetMore;

    [SerializeField]
    GameObject _imgNoGift;

    [SerializeField]
    SkeletonAnimation _aniGift;

    [SerializeField]
    Image _buttonClose;

    [SerializeField]
    Image[] _titleBgs;
    [SerializeField]
    Image[] _preitems;
    [SerializeField]
    Text[] _textLevel;

    [SerializeField]
    Sprite[] _titleBg_BSprs;
    [SerializeField]
    Sprite[] _preItemSprs;
    [SerializeField]
    Sprite[] _buttonPlaySprs;

    [SerializeField]
    GameObject Timer;
    [SerializeField]
    GameObject NoNetwork;
    [SerializeField]
    GameObject HardImages;
    [SerializeField]
    Image Light;
    [SerializeField]
    Image xvLight;
    [SerializeField]
    RectTransform CDBar;

    [SerializeField]
    Image noNetCutain;
    [SerializeField]
    SkeletonAnimation m_NoNetAnimation;

    [SerializeField]
    float _preItemLayoutDis = 360f;


    bool isFailQuit = false;
    bool _isGiftReady = false;

    private int GiftCount = 3;
    private int CDTime = 0;
    Vector2 SizeCDBar = Vector2.zero;

    IEnumerator _coGiftColor;
    Color32[] textDescribeColor = {
        new Color32(88, 217, 10, 255) ,
        new Color32(86, 50, 29, 255) };
    Color32[] lightColor = {
        new Color32(222, 255, 159, 255) ,
        new Color32(253, 255, 81, 255) };
    Color32[] xvLightColor = {
        new Color32(142, 255, 41, 255) ,
        new Color32(255, 252, 2, 255) };
    Color32[] playTextOutlineColor = {
        new Color32(174, 13, 56, 128),
        new Color32(4, 172, 45, 128)};
    void Awake()
    {
        Common_Expand.SetFont(this);
        Text_Play.text = LanguageManager.GetInstance().GetGameText(LanguageText.Level_Start);
        Text_Describe.text = LanguageManager.GetInstance().GetGameText(LanguageText.FreeBoosters);
        for (int i = 0; i < _preitems.Length; i++)
        {
            _preitems[i].gameObject.SetActive(false);
        }
    }

    // Use this for initialization
    void Start()
    {
        Common_Expand.init(M_GameData.m_PreItemUse, false);
        Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_PreStartLevel);
    }



    public void InitLevel(int n)
    {
        m_level = n;
        var _isHardLevel = Common_Expand.isHardLevel(m_level);
        M_Functions.isHardLevel = _isHardLevel;
        var idx = M_Functions.BoolToInt(_isHardLevel);
        initCanvas();
        if (Common_Expand.isHardLevel(m_level))
        {
            HardImages.SetActive(true);
            for (int i = 0, imax = _titleBgs.Length; i < imax; i++)
            {
                _titleBgs[i].gameObject.SetActive(false);
            }
        }
        // idx is 1 for a hard level and 0 otherwise. It selects the matching entry in every
        // two-element colour and sprite array below.
        _textLevel[idx].gameObject.SetActive(true);
        _textLevel[1 - idx].gameObject.SetActive(false);
        Text_Describe.color = textDescribeColor[idx];
        Light.color = lightColor[idx];
        xvLight.color = xvLightColor[idx];
        Text_Play.GetComponent<Outline>().effectColor = playTextOutlineColor[idx];
        _titleBg_B.sprite = _titleBg_BSprs[idx];
        _textLevel[idx].text = LanguageManager.GetInstance().GetGameText(LanguageText.Goals_Level) + " " + m_level;
        Button_Play.GetComponent<Image>().sprite = _buttonPlaySprs[idx];

        InitLevelInfo();
        UIMovement.GetInstance().UI_MoveIn_Popup(transform.Find("Scaler").gameObject);
    }

    void initCanvas()
    {
        m_transform = transform.Find("Scaler").Find("Scaler");
        Part_Level = m_transform.Find("Background_Level");

        Button_Close = Part_Level.Find("Button_Close").gameObject;
        Button_Play = Part_Level.Find("Play").gameObject;


        addListener(Button_Close);
        addListener(Button_Play);
        // On the first gift at the gift start level, Close and Play stay hidden for 1.2 seconds so
        // the gift intro can play first.
        if (M_GameData.rwIsFirstGift && m_level == Vals.Inst._giftStartLevel)
        {
            Button_Close.SetActive(false);
            Button_Play.SetActive(false);
            Common_Expand.delayCall(this, () =>
            {
                Button_Close.SetActive(true);
                Button_Play.SetActive(true);
            }, 1.2f);
        }
        int star = M_GameData.getLevelStar(m_level);
        Transform starTf = Part_Level.Find("Stars_lighting");
        if (star < 3)
        {
            starTf.Find("Star3").GetComponent<Image>().enabled = false;
        }
        if (star < 2)
        {
            starTf.Find("Star2").GetComponent<Image>().enabled = false;
        }

        if (star < 1)
        {
            starTf.Find("Star1").GetComponent<Image>().enabled = false;
        }
        // The array is sized 4 so that item indices 1 to 3, set later by the gift, can be used
        // directly.
        M_GameData.m_PreItemUse = new bool[4];
    }


    void InitLevelInfo()
    {
        if (m_level < Vals.Inst._giftStartLevel)
        {
            _aniGift.gameObject.SetActive(false);
        }
        else
        {
            _imgNoGift.SetActive(false);
            _aniGift.gameObject.SetActive(false);

            GiftCount = M_GameData.GetPreGiftAdsCount();
            CDTime = M_GameData.GetRewardAdsCDTime(AdsCDType.Ads_PreGift);
            SizeCDBar = CDBar.sizeDelta;
            if (GiftCount < 1)
            {
                // If the cooldown has under 3 seconds left, it is treated as done and the count is
                // refilled at once, with no timer shown.
                if (CDTime < 3)
                {
                    M_GameData.ResetPreGiftAdsCount();
                    GiftCount = 3;
                }
                else
                {
                    Timer.SetActive(true);
                    refreshCDTime();
                }
            }
            Text_GiftCount.text = "x" + GiftCount;
            Common_Expand.delayCall(this, showGift, 0.4f);
        }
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
            // Closing from the replay scene still loads a scene; isFailQuit makes loadSence pick
            // the level-out scene instead.
            if (Application.loadedLevelName == Config.Scenes_LevelReplay)
            {
                isFailQuit = true;
                loadLevel();
            }
        }
        else if (go == Button_Play)
        {
            M_GameData.UpdateHeart();
            if (M_GameData.getHeart() > 0 || M_GameData.IsLifeUnlimited())
            {
                PlayerPrefs.SetInt("MapLevel", m_level);
                Glb<Aux_UnityAndroid>.Inst.umengLevel(m_level, Aux_UnityAndroid.eUmengLevelState.Start);
                loadLevel();
                // isEnd is set only after loading starts, which blocks any further clicks.
                isEnd = true;
                UIMovement.GetInstance().UI_MoveOut_Popup(transform.Find("Scaler").gameObject);
                exitGift();
            }
            else
            {
                // With no hearts and no unlimited lives the popup stays open, and the extra-hearts
                // popup is spawned on top.
                Instantiate(GetMore, Vector2.zero, Quaternion.identity);
            }
            Glb<Aux_UnityAndroid>.Inst.showAdBanner(false, true);
        }

    }

    void loadLevel()
    {
        GameObject canvas = null;
        if (Application.loadedLevelName == Config.Scenes_LevelReplay)
        {
            canvas = Instantiate(M_GamePlay.Instance.LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;

        }
        else
        {
            canvas = Instantiate(MapSource.Instance.m_LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
        }
        canvas.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromMap, loadingTipIndex);
        canvas.GetComponent<LoadingManager>().m_popupManager_Map = this;
    }

    public void LoadLevelScene()
    {
        StartCoroutine(loadSence());
    }
    public IEnumerator loadSence()
    {
        // All tweens are killed before the scene changes so that none keeps running against
        // objects being destroyed.
        DOTween.KillAll();
        if (isFailQuit)
        {
            async = Application.LoadLevelAsync(Config.Scenes_LevelOut);
        }
        else
        {
            async = Application.LoadLevelAsync(Config.Scenes_LevelReplay);
        }
        yield return async;
    }

    public int getProgress()
    {
        int num = 0;
        if (async != null)
            num = (int)(async.progress * 100);
        return num;
    }

    void showGift()
    {
        _aniGift.gameObject.SetActive(true);
        Text_GiftCount.DOFade(1, 0.5f);
        Spine.AnimationState.TrackEntryDelegate NoGiftHandle = (TrackEntry a) =>
        {
            // The handler compares the finished entry's text with "RC3" to pick which loop to play
            // next. Only after an intro with gifts left finishes can the gift be opened.
            if (a.ToString() == "RC3")
            {
                _aniGift.state.SetAnimation(1, "XH3", true);
            }
            else
            {
                _aniGift.state.SetAnimation(1, "XH", true);
                _isGiftReady = true;
            }
        };
        
        if (M_GameData.rwIsFirstGift)
        {
            _aniGift.state.SetAnimation(0, "RC2", false).Complete += NoGiftHandle;
            // The first-gift intro is held on its first frame for 0.2 seconds, then resumed.
            _aniGift.state.TimeScale = 0;
            Common_Expand.delayCall(this, () =>
            {
                _aniGift.state.TimeScale = 1;
            }, 0.2f);
        }
        else if (GiftCount < 1)
        {
            _aniGift.state.SetAnimation(0, "RC3", false).Complete += NoGiftHandle;
        }
        else
        {
            // No intro is set on this path, so the handler waits for whatever animation completes
            // next.
            _aniGift.state.Complete += NoGiftHandle;
        }
    }

    /// <summary>
    /// 广告durationTime小时后复活动态刷新时间
    /// </summary>
    void refreshCDTime()
    {
        Text_CDTime.text = M_Functions.IntToTimeType_Hour(CDTime);
        // The bar width runs from 35 when the full cooldown remains up to 944 when it reaches
        // zero; with half the cooldown left it is 35 + 0.5 * 909 = 489.5.
        SizeCDBar.x = 35 + (1 - CDTime * 1f / M_Functions.AdsCDTimeInSeconds) * 909;
        CDBar.sizeDelta = SizeCDBar;

        // This re-arms itself once per second, counting CDTime down, until it drops below 1, then
        // refills the gift count to 3 and fades the timer out.
        Common_Expand.delayCall(this, () =>
        {
            CDTime--;
            if (CDTime < 1)
            {
                M_GameData.ResetPreGiftAdsCount();
                GiftCount = 3;
                Text_GiftCount.text = "x" + GiftCount;
                // The refilled gift can be opened now.
                _aniGift.state.SetAnimation(1, "XH", true);
                _isGiftReady = true;
                MyDotweenAdd.FadeTo(Timer, 0f, 0.2f, Ease.Linear);
                Common_Expand.delayCall(this, () =>
                {
                    Timer.SetActive(false);
                }, 0.2f);
            }
            else
            {
                refreshCDTime();
            }
        }, 1f);
    }

    void openGift()
    {
        _isGiftReady = false;
        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._GetItemReward.loaded);
        var fCoShowGift = new System.Action(() =>
        {
            _aniGift.gameObject.SetActive(false);
            List<int> allItemIdxs = new List<int>(new[] { 1, 2, 3 });
            List<int> itemIdxs = new List<int>(4);
            // The int overload of Random.Range excludes the upper bound, so this always yields 1
            // or 2 items.
            var num = UnityEngine.Random.Range(1, 3);
            for (int i = 0; i < num; i++)
            {
                // The picked index is removed from the pool, so one gift never repeats an item;
                // index 0 is never granted here.
                var idx = Common_Expand.randGet(allItemIdxs);
                allItemIdxs.Remove(idx);
                M_GameData.m_PreItemUse[idx] = true;
                itemIdxs.Add(idx);
            }
            Vector3 pos = Vector2.zero;
            if (num % 2 == 1)
            {
                // With an odd count the middle icon sits at x = 0, so the first one starts num / 2
                // spacings to the left; for num = 1 it starts at 0.
                pos.x = -_preItemLayoutDis * (num / 2);
            }
            else
            {
                // With an even count the icons straddle x = 0; for num = 2 and a spacing of 360
                // the first one starts at -180.
                pos.x = -_preItemLayoutDis * (num / 2) + _preItemLayoutDis * 0.5f;
            }
            for (int i = 0; i < num; i++)
            {
                var p = _preitems[i];
                p.gameObject.SetActive(true);
                p.sprite = _preItemSprs[itemIdxs[i]];
                p.SetNativeSize();

                // This adds i spacings to a running x, so the offsets pile up (0, then 1, then 2
                // more). That stays even only while num is at most 2.
                pos.x += _preItemLayoutDis * i;
                if (itemIdxs[i] == 3)
                {
                    // Item 3 is shifted down 25 units compared with the other items.
                    p.transform.localPosition = pos - Vector3.up * 25f;
                }
                else
                {
                    p.transform.localPosition = pos;
                }
            }
        });
        if (M_GameData.rwIsFirstGift)
        {
            M_GameData.rwIsFirstGift = false;
        }
        _aniGift.state.SetAnimation(2, "TC2", false);
        Common_Expand.delayCall(this, fCoShowGift, 0.382f);
    }
    void exitGift()
    {
        _aniGift.state.SetAnimation(2, "TC", false);
        if (_coGiftColor != null)
        {
            return;
        }
        // The coroutine keeps the gift skeleton's alpha in step with the popup's fading
        // CanvasGroup. The null check keeps it from being started twice.
        StartCoroutine(_coGiftColor = coGiftColor());
        Text_GiftCount.DOFade(0, 0.8f);
    }

    IEnumerator coGiftColor()
    {
        CanvasGroup m_canvasGroup = transform.Find("Scaler").GetComponent<CanvasGroup>();
        if (m_canvasGroup == null)
        {
            yield break;
        }
        while (true)
        {
            _aniGift.Skeleton.a = m_canvasGroup.alpha;
            yield return null;
        }
    }

    bool isGiftOpened = false;

    public void ui_btnGift()
    {
        if (isEnd)
            return;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // While offline, repeated taps within 0.5 seconds are ignored, so the no-network
            // notice does not stack.
            if (Common_Expand.isTimeLock("ads", 0.5f))
            {
                return;
            }
            NoNetwork.SetActive(true);
            noNetCutain.DOFade(.45f, 0.4f);
            Common_Expand.delayCall(this, () =>
            {
                noNetCutain.DOFade(0f, 0.4f);
            }, 1.6f);
            m_NoNetAnimation.state.SetAnimation(0, "animation", false).Complete += (TrackEntry te) =>
            {
                NoNetwork.SetActive(false);
            };
            return;
        }
        if (!_isGiftReady)
        {
            return;
        }
        if (Common_Expand.isTimeLock("ads", 0.6f))
        {
            return;
        }

        Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_ClickLevelPack);
        // In the editor, or when no interstitial ad is available, the gift opens straight away
        // with no ad.
        if (Application.platform == RuntimePlatform.WindowsEditor || !Glb<Aux_UnityAndroid>.Inst.hasAdIntertitial(Aux_UnityAndroid.PAGE_MAIN))
        {
            if (isGiftOpened)
                return;
            // isGiftOpened makes the gift open only once, even though the ad callback and the
            // fallback timer below can both run delayFunc.
            isGiftOpened = true;
            openGift();
            return;
        }
        var delayFunc = new System.Action(() =>
        {
            if (isGiftOpened)
                return;
            isGiftOpened = true;
            Common_Expand.delayCall(this, openGift, 0.2f);
        });
        Glb<Aux_UnityAndroid>.Inst.isAdInterPlaying = false;
        Glb<Aux_UnityAndroid>.Inst.showAdInter(Aux_UnityAndroid.PAGE_GIFT, delayFunc);        
        if (Glb<Aux_UnityAndroid>.Inst.Is4Ios)
        {
            // 进入回调了
        }
        else
        { 
            // Off iOS, delayFunc also runs after 0.3 seconds no matter what the ad callback does;
            // the isGiftOpened guard keeps this from opening the gift twice.
            Common_Expand.delayCall(this, () =>
            {
                delayFunc();
            }, 0.3f);
        }

    }
}
