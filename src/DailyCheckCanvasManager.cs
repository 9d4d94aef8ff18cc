/*
 * Runs the seven-day daily check-in panel: Start marks the days already claimed and rolls today's
 * rewards, initilization pops the panel in and then opens the reward confirmation, and
 * ClickClaimPrize grants the rewards, advances the day counter and flies a check mark onto today's
 * gift. Rewards come from GetRandomData, which gives fixed gold and then a hammer on the first two
 * rolls ever (tracked in PlayerPrefs) and weighted random picks after that. BonusDatas, toolList
 * and m_CurrentDay are filled in Start and InitializeConfirmCanvas and read on the claim path, so
 * Start must run before initilization and the claim. ClickCloseBtn shrinks the panel, records that
 * the check is finished and destroys it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyCheckCanvasManager : MonoBehaviour
{
    #region Unity_Inspector
    [SerializeField]
    private GameObject[] dateList;
    [SerializeField]
    private GameObject[] giftList;
    [SerializeField]
    private GameObject DailyCheckCanvas;
    [SerializeField]
    private GameObject ConfirmCanvas;
    [SerializeField]
    private Color checkedText;
    [SerializeField]
    private Color checkedGift;
    [SerializeField]
    private Transform toolParent;
    [SerializeField]
    private GameObject toolPrefab;
    [SerializeField]
    private Image shade;
    [SerializeField]
    private GameObject bigCheck;
    [SerializeField]
    private SpriteScriptableObject SpriteAsset;
    [SerializeField]
    private GameObject closeBtn;
    #endregion
    #region Definition
    /// <summary>
    /// Rewards rolled in Start for today: one entry, or three on day index 6. ProcessPrize and
    /// InitializeConfirmCanvas walk it in the same order.
    /// </summary>
    private List<BonusData> BonusDatas = new List<BonusData>();
    /// <summary>
    /// Weights for the random branch of GetRandomData; index i stands for the BonusType whose value
    /// is i + 1, so only the first four types can be drawn.
    /// </summary>
    private float[] Rates = new float[] { 1, 1, 1, 1, 0, 0 };
    /// <summary>
    /// Sum of Rates (4 with these weights), computed in Start; it is the upper bound of the random
    /// draw.
    /// </summary>
    private float TotalRate;
    /// <summary>
    /// Reward icons created by InitializeConfirmCanvas, kept so ConfirmCanvasOut can animate them
    /// away.
    /// </summary>
    private List<GameObject> toolList = new List<GameObject>();
    /// <summary>
    /// Zero-based index of today's slot in dateList and giftList, read once in Start and reused
    /// after ProcessPrize has advanced the stored ID.
    /// </summary>
    private int m_CurrentDay;
    #endregion
    // Start is called before the first frame update
    void Start()
    {
        this.gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        TotalRate = 0;
        for (int i = 0, Length = Rates.Length; i < Length; i++)
        {
            TotalRate += Rates[i];
        }
        m_CurrentDay = M_GameData.GetDailyBonusID();
        // Slots before today are shown as claimed, with colours and the check child (child 0) on;
        // today and later slots are reset to white with the check hidden. Example: m_CurrentDay 3
        // marks slots 0 to 2.
        for (int i = 0; i < 7; i++)
        {
            if(m_CurrentDay <= i)
            {
                dateList[i].GetComponent<Text>().color = Color.white;
                giftList[i].GetComponent<Image>().color = Color.white;
                giftList[i].transform.GetChild(0).gameObject.SetActive(false) ;
            }
            else
            {
                dateList[i].GetComponent<Text>().color = checkedText;
                giftList[i].GetComponent<Image>().color = checkedGift;
                giftList[i].transform.GetChild(0).gameObject.SetActive(true);
            }
        }
        // bigCheck only appears after a claim, when it flies onto today's gift.
        bigCheck.gameObject.SetActive(false);
        BonusDatas.Add(GetRandomData());
        // The last day of the week gives three rewards. Each call may advance PlayerDailyTimes, so
        // a first-ever check-in on this day yields gold, then a hammer, then a random pick.
        if (m_CurrentDay == 6)
        {
            BonusDatas.Add(GetRandomData());
            BonusDatas.Add(GetRandomData());
        }
    }

    public void initilization()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopShow);
        float shadeAlphaValue = 0.49019608f;
        DailyCheckCanvas.transform.localScale = Vector3.zero;
        Color tempColor = this.shade.color;
        tempColor.a = 0;
        this.shade.color = tempColor;
        float Appear_Time = 0.3f;
        float delayTime = 0.5f;
        // After a 0.5 s delay, scales the panel from 0 to 1 and fades the shade up to the same
        // fraction of its 0.49 alpha over 0.3 s; the confirm canvas then opens 0.5 s after the
        // pop-in ends.
        DOTween.To(delegate () { return 0f; } , delegate (float val)
        {
            DailyCheckCanvas.transform.localScale = new Vector3(val,val,0);
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        },1, Appear_Time).OnComplete(delegate()
        {
            Common_Expand.delayCall(this,()=> {
                InitializeConfirmCanvas();
            },delayTime);
        }).SetDelay(delayTime);
    }
    /// <summary>
    /// Fades in the confirm canvas backdrop, plays its start animation once the fade ends, and
    /// builds one icon per rolled reward.
    /// </summary>
    private void InitializeConfirmCanvas()
    {
        ConfirmCanvas.SetActive(true);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SecretGift);
        float shadeInTime = 0.3f;
        ShadeAppear(ConfirmCanvas.GetComponent<Image>(), 0.78431374f, shadeInTime);
        Common_Expand.delayCall(this, () => {
            ConfirmCanvas.GetComponent<AnimationPlayOrder>().PlayStartAnimation();
        }, shadeInTime);

        for (int i = 0; i < BonusDatas.Count; i++)
        {
            // Each icon's sprite is looked up by the AwardType name from ConverSpriteType, its
            // count is shown as "x" plus the amount, and its Spine skeleton plays "RC" once and
            // then loops "XH" while the icon pops from scale 0 to 1.
            GameObject tool = Instantiate(toolPrefab,toolParent);
            tool.transform.localPosition = Vector3.zero;
            tool.transform.localScale = Vector3.one;
            tool.GetComponentInChildren<Image>().sprite = SpriteAsset.getFieldValue(ConverSpriteType(BonusDatas[i].Type)) as Sprite;
            tool.GetComponentInChildren<Image>().SetNativeSize();
            tool.GetComponentInChildren<Image>().transform.localScale = Vector3.one;
            tool.GetComponentInChildren<Text>().text = "x" + BonusDatas[i].Count.ToString();
            tool.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "RC",false);
            tool.GetComponentInChildren<Spine.Unity.SkeletonAnimation>().state.AddAnimation(0, "XH", true,0);
            tool.GetComponentInChildren<Image>().transform.DOScale(new Vector3(3.0f,3.0f,1.0f), 0.3f);
            toolList.Add(tool);
            DOTween.To(delegate () { return 0f; }, delegate (float val)
            {
                tool.transform.localScale = new Vector3(val, val, 0);
            }, 1, shadeInTime);
        }
    }

    /// <summary>
    /// Maps a reward to the sprite field name in SpriteAsset; any type not listed falls back to the
    /// same sprite as Tool_Hat.
    /// </summary>
    private string ConverSpriteType(BonusType type)
    {
        switch (type)
        {
            case BonusType.Gold:
                return AwardType.money.ToString();
            case BonusType.Tool_Hammer:
                return AwardType.single.ToString();
            case BonusType.Tool_Broom:
                return AwardType.oneColumn.ToString();
            case BonusType.Tool_Hat:
                return AwardType.all.ToString();
            default:
                return AwardType.all.ToString();
        }
    }

    private BonusData GetRandomData()
    {
        BonusData data = new BonusData();
        // PlayerDailyTimes defaults to 1, so a player with no saved value starts at the gold
        // reward.
        switch (PlayerPrefs.GetInt("PlayerDailyTimes",1))
        {
            case 1:
                data.Type = BonusType.Gold;
                data.Count = Random.Range(40, 80);
                PlayerPrefs.SetInt("PlayerDailyTimes", 2);
                break;
            case 2:
                data.Type = BonusType.Tool_Hammer;
                data.Count = 1;
                PlayerPrefs.SetInt("PlayerDailyTimes", 3);
                break;
            default:
                float condition = 0;
                // Weighted pick: the draw is compared with running totals of Rates. Example: 2.5
                // passes totals 1 and 2 and falls under 3, so i is 2 and the type is (BonusType)3.
                float targetValue = Random.Range(0, TotalRate);
                for (int i = 0, Length = Rates.Length; i < Length; i++)
                {
                    condition += Rates[i];
                    if (targetValue < condition)
                    {
                        data.Type = (BonusType)(i + 1);
                        // Only gold gets a random amount; other types keep the Count that
                        // BonusData starts with.
                        if(data.Type == BonusType.Gold)
                        {
                            data.Count = Random.Range(40, 80);
                        }
                        break;
                    }
                }
                break;
        }
        return data;
    }

    /// <summary>
    /// Plays the close-button out animation, then after 0.3 s shrinks the panel and fades the shade
    /// over 0.3 s before destroying this object.
    /// </summary>
    public void ClickCloseBtn()
    {
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopEnd);
        this.closeBtn.GetComponent<NewTween>().PlayOutAnimation();
        float shadeAlphaValue = 0.49019608f;
        Color tempColor = this.shade.color;
        float delayTime = 0.3f;
        float Disappear_Time = 0.3f;
        DOTween.To(delegate () { return 1f; }, delegate (float val)
        {
            DailyCheckCanvas.transform.localScale = new Vector3(val, val, 0);
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        }, 0, Disappear_Time).OnComplete(delegate () {
            // Flags the map scene that today's check is done before this object is destroyed.
            MapSceneStatus.SetFinishDailyCheck(true);
            Destroy(this.gameObject);
        }).SetDelay(delayTime);

    }

    public void ClickClaimPrize()
    {
        // A second tap before the panel closes 1.3 s later claims nothing.
        if (Common_Expand.isTimeLock("dailyCheckClaim", 1.3f))
            return;
        ProcessPrize();
        ConfirmCanvasOut();
    }

    /// <summary>
    /// Gold adds its Count, while any tool adds exactly one, using BonusType minus 2 as the
    /// M_Tool_Type value.
    /// </summary>
    private void ProcessPrize()
    {
        for (int i = 0; i < BonusDatas.Count; i++)
        {
            if (BonusDatas[i].Type == BonusType.Gold)
            {
                M_GameData.AddPlayerGold(BonusDatas[i].Count);
            }
            else
            {
                M_GameData.AddTool((M_Tool_Type)((int)BonusDatas[i].Type - 2), 1);
            }
            // Records each reward under consecutive day slots starting at today, so day 6 with
            // three rewards writes slots 6, 7 and 8.
            M_GameData.SetBonusTypes(m_CurrentDay + i, BonusDatas[i].Type);
        }
        // Advances the stored day and wraps after the seventh: 6 becomes 0.
        M_GameData.SetDailyBonusID((M_GameData.GetDailyBonusID() + 1) % 7);
    }

    /// <summary>
    /// Takes 1.3 s in total, matching the claim lock: icons leave over 1 s, the backdrop fades over
    /// the next 0.3 s, then the check mark animates in.
    /// </summary>
    private void ConfirmCanvasOut()
    {
        ConfirmCanvas.GetComponent<AnimationPlayOrder>().PlayEndAnimation();
        float shadeOutTime = 0.3f;
        float disappearTime = 1.0f;
        float checkInTime = 0.5f;
        foreach(GameObject tool in toolList)
        {
            // Relies on the tool prefab's child order: effect first, count text second, icon
            // third.
            Transform effect = tool.transform.GetChild(0);
            Transform number = tool.transform.GetChild(1);
            Transform icon = tool.transform.GetChild(2);
            DOTween.To(delegate () { return 1f; }, delegate (float val)
            {
                effect.transform.localScale = new Vector3(val, val, 0);
                number.transform.localScale = new Vector3(val, val, 0);
            }, 0, disappearTime);
            icon.transform.DOScale(icon.transform.localScale * 1.5f, disappearTime);
            // Each icon grows by 1.5 and flies up to twice the screen height with an InBack ease,
            // so it dips before leaving.
            icon.transform.DOLocalMove(new Vector3(0, Screen.height*2, 1), disappearTime).SetEase(Ease.InBack);
        }
        Common_Expand.delayCall(this, () => {
            ShadeDisappear(ConfirmCanvas.GetComponent<Image>(), 0.78431374f, shadeOutTime);
        }, disappearTime);
        Common_Expand.delayCall(this, () => {
            ConfirmCanvas.SetActive(false);
            bigCheck.gameObject.SetActive(true);
            closeBtn.GetComponent<NewTween>().PlayInAnimation();
            // The check starts ten times larger at its own position and over 0.5 s moves linearly
            // to scale 1 and to today's gift position, after which that day is coloured as
            // claimed.
            bigCheck.transform.localScale = new Vector3(10, 10, 0);
            Vector3 startScale = bigCheck.transform.localScale;
            Vector3 startPosition = bigCheck.transform.localPosition;
            Debug.Log(bigCheck.transform.localScale - startScale);
            DOTween.To(delegate () { return 0f; }, delegate (float val)
            {
                bigCheck.transform.localScale = startScale - val* (startScale - Vector3.one);
                bigCheck.transform.localPosition = startPosition - val * (startPosition - giftList[m_CurrentDay].transform.localPosition);
            }, 1, checkInTime).OnComplete(delegate () {
                dateList[m_CurrentDay].GetComponent<Text>().color = checkedText;
                giftList[m_CurrentDay].GetComponent<Image>().color = checkedGift;
            });

        }, shadeOutTime + disappearTime);
    }

    /// <summary>
    /// Fades an image's alpha from 0 up to colorVal over the given time, keeping its RGB.
    /// </summary>
    private void ShadeAppear(Image shade, float colorVal, float time)
    {
        float shadeAlphaValue = colorVal;
        Color tempColor = shade.color;
        tempColor.a = 0;
        shade.color = tempColor;
        DOTween.To(delegate () { return 0f; }, delegate (float val)
        {
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        }, 1, time);
    }
    /// <summary>
    /// Fades alpha from colorVal to 0; it starts from colorVal, not from the image's current alpha.
    /// </summary>
    private void ShadeDisappear(Image shade, float colorVal, float time)
    {
        float shadeAlphaValue = colorVal;
        Color tempColor = shade.color;
        DOTween.To(delegate () { return 1f; }, delegate (float val)
        {
            tempColor.a = val * shadeAlphaValue;
            shade.color = tempColor;
        }, 0, time);
    }
}
