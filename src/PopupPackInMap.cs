/*
 * Shows the reward pack granted after certain levels and pays it out. InitPack picks up to three
 * gifts from the last played level, fills the item slots while keeping them hidden, subscribes to
 * the Spine animation and wires the two buttons. The animation's DJRC1–3 events then reveal the
 * slots one by one, and the end of "RC" brings in the buttons. Close grants the listed amounts
 * once, while Open plays a rewarded video and grants double. Both paths set hasAwarded and isEnd,
 * fire _onClose and start the "TC" exit animation, whose end destroys the popup; InitPack must run
 * before any click or animation callback because it sets up the buttons and the lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CommonCode;
using Spine.Unity;
using Spine;
using DG.Tweening;

/// <summary>
/// 过新关卡打包获取的礼包
/// </summary>
public class PopupPackInMap : MonoBehaviour
{
    private GameObject Button_Close;
    private GameObject Button_Open;

    /// <summary>
    /// Raised once the rewards have been granted, on either button path, just before the exit
    /// animation starts.
    /// </summary>
    public event Action _onClose;
    private Transform m_transform;
    /// <summary>
    /// Set after a grant; both grant paths check it first, so the pack is paid at most once.
    /// </summary>
    private bool hasAwarded = false;
    /// <summary>
    /// Once set, OnButtonClick ignores every further tap.
    /// </summary>
    private bool isEnd = false;
    private bool isClaimed;

    /// <summary>
    /// Item sprites indexed by gift id; the ids used here run from 0 to 6, so each id that appears
    /// in a pack needs an entry.
    /// </summary>
    public Sprite[] m_tools;

    public GameObject VideoNotReady;

    /// <summary>
    /// Parallel lists: entry i of _giftInPack is a gift id (0–4 tools, 5 gold, 6 unlimited lives,
    /// per the grant switch) and entry i of _giftCount is its amount; slot i of _treasureList
    /// displays it.
    /// </summary>
    private List<Int32> _giftInPack = new List<Int32>();
    private List<Int32> _giftCount = new List<Int32>();

    [SerializeField]
    private GameObject[] _treasureList;

    [SerializeField]
    private SkeletonAnimation m_Anim;
    [SerializeField]
    private Sprite m_ButtonSpr;
    

    public void InitPack()
    {
        m_transform = transform.Find("Scaler").Find("Scaler");


        var m_background = m_transform.Find("Background_Level");

        // Hide every slot first, so slots beyond the pack's size stay hidden.
        for (int _cnt = 0, _max = _treasureList.Length; _cnt < _max; ++_cnt)
        {
            _treasureList[_cnt].SetActive(false);
        }

        int _stage = M_GameData.getLastLevel();
        _giftInPack.Clear();
        _giftCount.Clear();
        // The pack is chosen by the last played level, and the first matching branch wins; any
        // other level leaves both lists empty, which later makes a claim throw. Example: at
        // _giftGoldLevel the pack is ids 0, 5, 0 with counts 1, 100, 1.
        if (_stage == Vals.Inst._giftStartLevel)
        {
            _giftInPack.Add(5);
            _giftInPack.Add(5);
            _giftInPack.Add(5);

            _giftCount.Add(50);
            _giftCount.Add(50);
            _giftCount.Add(100);
        }
        else if (_stage == Vals.Inst._giftGoldLevel)
        {
            _giftInPack.Add(0);
            _giftInPack.Add(5);
            _giftInPack.Add(0);

            _giftCount.Add(1);
            _giftCount.Add(100);
            _giftCount.Add(1);
        }
        else if (_stage == Vals.Inst._spOfferLevel)
        {
            _giftInPack.Add(2);
            _giftInPack.Add(0);
            _giftInPack.Add(5);

            _giftCount.Add(1);
            _giftCount.Add(1);
            _giftCount.Add(100);
        }

        // Each slot gets its sprite, a doubled native size and an x-count label, then is hidden
        // again; it shows only when its animation event fires. _treasureList needs at least as
        // many entries as the pack.
        for (int _cnt = 0, _max = _giftInPack.Count; _cnt < _max; ++_cnt)
        {
            var _giftIndex = _giftInPack[_cnt];
            _treasureList[_cnt].SetActive(true);
            var _cntTrans = _treasureList[_cnt].transform;
            var _giftImg = _cntTrans.Find("Image").GetComponent<Image>();
            _giftImg.sprite = m_tools[_giftIndex];
            _giftImg.SetNativeSize();
            _giftImg.rectTransform.sizeDelta *= 2;
            _treasureList[_cnt].setLabel("Text", "x" + _giftCount[_cnt]);
            _treasureList[_cnt].SetActive(false);
        }


        Button_Close = m_transform.Find("Background_Level").Find("Button_Close").gameObject;
        Button_Open = m_transform.Find("Background_Level").Find("Open").gameObject;

        addListener(Button_Close);
        addListener(Button_Open);

        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiPopupShow.loaded);
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._sndThrowGold.loaded);

        // Queues the looping "XH" on track 0 after whatever is playing there; the handlers below
        // react to "RC", "TC" and the DJRC events.
        m_Anim.state.AddAnimation(0, "XH", true, 0.0f);
        // state_End is bound to both End and Complete, so it may run more than once for the same
        // entry.
        m_Anim.state.End += state_End;
        m_Anim.state.Complete += state_End;
        m_Anim.state.Event += state_Event;
    }

    /// <summary>
    /// Dispatches on the finished animation's name, read from the track entry's ToString.
    /// </summary>
    private void state_End(TrackEntry trackEntry)
    {
        string name = trackEntry.ToString();
        switch (name)
        {
            case "RC":
                {
                    // When a rewarded video can be shown, the Open button appears after a random
                    // 0–0.2 s delay.
                    bool isAdsReady = Glb<Aux_UnityAndroid>.Inst.hasAdVideo(true);
                    if (isAdsReady)
                    {
                        Common_Expand.delayCall(this, () =>
                        {
                            Button_Open.SetActive(true);
                        }, UnityEngine.Random.Range(0.0f, 0.2f));
                    }
                    // Close always appears. With no video it is moved to x = 0, resized, given
                    // m_ButtonSpr and larger text, so it stands alone in place of Open.
                    Common_Expand.delayCall(this, () =>
                    {
                        Button_Close.SetActive(true);
                        if (!isAdsReady)
                        {
                            var rtf = Button_Close.GetComponent<RectTransform>();
                            rtf.anchoredPosition = new Vector3(0, rtf.anchoredPosition.y, 0);
                            rtf.sizeDelta = new Vector2(793, 286);
                            rtf.GetComponentInChildren<Text>().fontSize = 120;
                            Button_Close.GetComponent<Image>().sprite = m_ButtonSpr;
                        }
                    }, UnityEngine.Random.Range(0.0f, 0.2f));
                }
                break;
            // TC is the exit animation set by ButtonsOut; its end removes the popup.
            case "TC":
                Destroy(gameObject);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Maps the three reveal events to slot indexes 0, 1 and 2.
    /// </summary>
    private void state_Event(TrackEntry trackEntry, Spine.Event e)
    {
        switch (e.ToString())
        {
            case "DJRC1":
                ShowAnReward(0);
                break;
            case "DJRC2":
                ShowAnReward(1);
                break;
            case "DJRC3":
                ShowAnReward(2);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shows the slot with a 0.5 s fade-in from alpha 0 and sets its name text from the gift id;
    /// only gold (id 5) also writes a count label. index must be below _giftInPack.Count.
    /// </summary>
    void ShowAnReward(int index)
    {
        var _gift = _giftInPack[index];
        _treasureList[index].SetActive(true);
        _treasureList[index].GetComponent<CanvasGroup>().DOFade(0, 0.5f).From();
        var _giftImg = _treasureList[index].transform.Find("Image").GetComponent<Image>();
        _giftImg.sprite = m_tools[_gift];
        _giftImg.SetNativeSize();
        switch (_gift)
        {
            case 0:
                _treasureList[index].setLabel("Text_Name", "Lollipop");
                break;
            case 1:
                _treasureList[index].setLabel("Text_Name", "Grip Glove");
                break;
            case 2:
                _treasureList[index].setLabel("Text_Name", "Firework");
                break;
            case 3:
                _treasureList[index].setLabel("Text_Name", "Fairy Wand");
                break;
            case 4:
                _treasureList[index].setLabel("Text_Name", "Flying Saucer");
                break;
            case 5:
                _treasureList[index].setLabel("Text_Name", "Golds");
                _treasureList[index].setLabel("Text_Count", "x" + _giftCount[index]);
                break;
            case 6:
                _treasureList[index].setLabel("Text_Name", "Unlimited Life");
                break;
            default:
                break;
        }
        
    }

    /// <summary>
    /// Hides both buttons; the shown code grants nothing here and does not end the popup.
    /// </summary>
    public void AdsComplete()
    {
        Button_Open.SetActive(false);
        Button_Close.SetActive(false);

        isClaimed = true;
    }

    /// <summary>
    /// Assigns rather than adds, so each call replaces the button's onClick with OnButtonClick.
    /// </summary>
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

        Debug.Log("开礼包click@" + Time.time);
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._btnClick.loaded);
        if (go == Button_Close)
        {
            {
                if (hasAwarded)
                {
                    return;
                }

                // An empty pack means the level matched no gift case in InitPack, and that is
                // treated as an error here.
                if (_giftInPack.Count < 1)
                {
                    throw new UnityException("no pop pack!");
                }

                var _giftNum = _giftInPack.Count;
                Common_Expand.logConsole(_giftNum);
                // Each entry is granted at its listed amount; the gold-level pack, for example,
                // gives 1 Hammer, 100 gold and 1 Hammer.
                for (var _ind = 0; _ind < _giftNum; ++_ind)
                {
                    switch (_giftInPack[_ind])
                    {
                        case 0:
                            M_GameData.AddTool(M_Tool_Type.Hammer, _giftCount[_ind]);
                            break;
                        case 1:
                            M_GameData.AddTool(M_Tool_Type.ExchangeItems, _giftCount[_ind]);
                            break;
                        case 2:
                            M_GameData.AddTool(M_Tool_Type.FlyBroom, _giftCount[_ind]);
                            break;
                        case 3:
                            M_GameData.AddTool(M_Tool_Type.ResetAllItems, _giftCount[_ind]);
                            break;
                        case 4:
                            M_GameData.AddTool(M_Tool_Type.MagicCap, _giftCount[_ind]);
                            break;
                        case 5:
                            M_GameData.AddPlayerGold(_giftCount[_ind]);
                            Glb<Aux_UnityAndroid>.Inst.umengBonus_Gold(Aux_UnityAndroid.BonusID_Gold_StarPack, _giftCount[_ind]);
                            HeadInMap.Instance.refreshGold(0);
                            break;
                        case 6:
                            M_GameData.SetUnlimitedLivesTimeStamp(3600);
                            break;
                        default:
                            break;
                    }
                }
                // Records which level's pack was taken, then locks out further grants and taps
                // before notifying listeners and starting the exit.
                M_GameData.GiftLevel = M_GameData.getLastLevel();
                hasAwarded = true;
                isEnd = true;
                if (_onClose != null)
                {
                    _onClose();
                }

                ButtonsOut();
            }
        }
        else if (go == Button_Open)
        {
            // With no video available, the VideoNotReady prefab is shown and the popup stays open.
            if (!Glb<Aux_UnityAndroid>.Inst.hasAdVideo(false))
            {
                Instantiate(VideoNotReady, Vector2.zero, Quaternion.identity);
                return;
            }

            Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._GetItemReward.loaded);
            var delayTime = Vals.Inst._adsVideoAwardDelay;
            // When isTimeLock reports the shared "ads" key locked for delayTime, the tap is
            // dropped; RemoveAds' Buy uses the same key.
            if (Common_Expand.isTimeLock("ads", delayTime))
            {
                return;
            }

            // Grants every entry at double its count, and 7200 instead of 3600 for unlimited
            // lives; the gold-level pack becomes 2 Hammer, 200 gold and 2 Hammer.
            Action endFunc = () =>
            {
                // endFunc can be reached twice: once from runAdFunc's delayed call and once as
                // showAdVideo's second callback. This check keeps the grant to one.
                if (hasAwarded)
                {
                    return;
                }

                if (_giftInPack.Count < 1)
                {
                    throw new UnityException("no pop pack!");
                }

                var _giftNum = _giftInPack.Count;
                Common_Expand.logConsole(_giftNum);
                for (var _ind = 0; _ind < _giftNum; ++_ind)
                {
                    switch (_giftInPack[_ind])
                    {
                        case 0:
                            M_GameData.AddTool(M_Tool_Type.Hammer, _giftCount[_ind] * 2);
                            break;
                        case 1:
                            M_GameData.AddTool(M_Tool_Type.ExchangeItems, _giftCount[_ind] * 2);
                            break;
                        case 2:
                            M_GameData.AddTool(M_Tool_Type.FlyBroom, _giftCount[_ind] * 2);
                            break;
                        case 3:
                            M_GameData.AddTool(M_Tool_Type.ResetAllItems, _giftCount[_ind] * 2);
                            break;
                        case 4:
                            M_GameData.AddTool(M_Tool_Type.MagicCap, _giftCount[_ind] * 2);
                            break;
                        case 5:
                            M_GameData.AddPlayerGold(_giftCount[_ind] * 2);
                            Glb<Aux_UnityAndroid>.Inst.umengBonus_Gold(Aux_UnityAndroid.BonusID_Gold_StarPack, _giftCount[_ind] * 2);
                            HeadInMap.Instance.refreshGold(0);
                            break;
                        case 6:
                            M_GameData.SetUnlimitedLivesTimeStamp(7200);
                            break;
                        default:
                            break;
                    }
                }
                M_GameData.GiftLevel = M_GameData.getLastLevel();


                hasAwarded = true;
                isEnd = true;
                if (_onClose != null)
                {
                    _onClose();
                }

                // The exit starts 0.2 s after the grant.
                Common_Expand.delayCall(this, () =>
                {
                    ButtonsOut();
                }, 0.2f);
                
            };

            // Schedules endFunc after delayTime, except when Is4Ios is set.
            Action runAdFunc = () =>
            {
                if (!Glb<Aux_UnityAndroid>.Inst.Is4Ios)
                {
                    Common_Expand.delayCall(this, endFunc, delayTime);
                }
            };

            // In the Windows editor the video is skipped and the reward is granted at once.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                endFunc();
                return;
            }
            Glb<Aux_UnityAndroid>.Inst.showAdVideo(runAdFunc, endFunc);
        }
    }

    /// <summary>
    /// Plays the exit sound and switches track 0 to the non-looping "TC", whose end destroys the
    /// popup; the buttons and all slots fade out over 0.5 s. Each slot must already carry a
    /// CanvasGroup, while the buttons get one added here.
    /// </summary>
    void ButtonsOut()
    {
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._uiPopupEnd.loaded);
        m_Anim.state.SetAnimation(0, "TC", false);
        
        Button_Close.AddComponent<CanvasGroup>().DOFade(0, 0.5f);
        Button_Open.AddComponent<CanvasGroup>().DOFade(0, 0.5f);
        var amount = _treasureList.Length;
        for (var _ind = 0; _ind < amount; ++_ind)
        {
            _treasureList[_ind].GetComponent<CanvasGroup>().DOFade(0, 0.5f);
        }
    }
}
