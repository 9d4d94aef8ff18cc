/*
 * Plays the daily reward screen: seven day labels, a row of box icons showing which days were
 * already claimed, and a reveal of today's label before the day's rewards go to a PopupBonus.
 * Start sums the rate weights, fills the past and future day labels, rolls one reward (three on
 * the seventh day), refreshes the box icons from stored types and starts the fade-in. BoxEntrance
 * reveals the boxes in random order, then TodayEntrance animates today's label and spawns the
 * popup. PopupBonus grants the rewards and calls Close, which refreshes the boxes, clears stored
 * types once the week wraps and fades the screen out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CommonCode;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;

public class DailyBonus : MonoBehaviour
{
    private List<BonusData> BonusDatas = new List<BonusData>();
    /// <summary>
    /// Weights for reward types 1 to 6 in order. The last two are 0, so the weighted roll never
    /// picks them, and their sum, 4, becomes TotalRate.
    /// </summary>
    float[] Rates = { 1f, 1f, 1f, 1f, 0f, 0f };

    [SerializeField]
    private GameObject PopupBonus;

    [SerializeField]
    private Image m_DownBg;
    [SerializeField]
    private Image m_Curtain;
    [SerializeField]
    private Image m_upBg;

    [SerializeField]
    private Image[] BonusIcons;

    [SerializeField]
    private GameObject[] Nomus;

    [SerializeField]
    private Text[] Days;

    private int[] m_BoxTypes = new int[M_Functions.BonusBoxCount];

    [SerializeField]
    private Sprite[] BoxIcons;

    /// <summary>
    /// These two colours have alpha 0, so the DOFade calls in Start fade the labels in from
    /// transparent.
    /// </summary>
    private Color32 Color_Day = new Color32(255, 255, 255, 0);
    private Color32 Color_AlreadyDay = new Color32(46,147,194,0);
    private Color32 Color_Today = new Color32(255, 228, 0, 255);
    private Color32 Color_TodayOutline = new Color32(232, 59, 79, 255);
    private Color32 Color_TodayShadow = new Color32(0, 0, 0, 128);

    [SerializeField]
    private CanvasGroup Lines;
    [SerializeField]
    private AnimationCurve m_Curves;
    [SerializeField]
    private AnimationCurve m_todayCurves;


    private int m_CurrentDay;

    private float TotalRate;
    private int DayTime;


    // Use this for initialization
    void Start()
    {
        Common_Expand.SetFont(this);

        TotalRate = 0;

        for (int i = 0, j = Rates.Length; i < j; i++)
        {
            TotalRate += Rates[i];

        }

        m_CurrentDay = M_GameData.GetDailyBonusID();
        // Today's label is skipped here and filled in later by TodayEntrance, once the boxes have
        // appeared.
        for (int i = 0; i < 7; i++)
        {
            if(m_CurrentDay != i && m_CurrentDay < i)
            {
                Days[i].gameObject.SetActive(true);
                Days[i].text = LanguageManager.GetInstance().GetGameText(LanguageText.Day1 + i);
                Days[i].color = Color_Day;
                Days[i].DOFade(1, 1f);
                continue;
            }
            if (m_CurrentDay != i && m_CurrentDay > i)
            {
                Days[i].gameObject.SetActive(true);
                Days[i].text = LanguageManager.GetInstance().GetGameText(LanguageText.Day1 + i);
                Days[i].color = Color_AlreadyDay;
                Days[i].DOFade(1, 1f);
            }
        }
        BonusDatas.Add(GetRandomData());
        // Day index 6, the seventh day, rolls three rewards; every other day rolls one.
        if (m_CurrentDay == 6)
        {
            BonusDatas.Add(GetRandomData());
            BonusDatas.Add(GetRandomData());
        }

        RefreshBoxes();

        OpenPopupBonus();
    }

    void RefreshBoxes()
    {
        m_BoxTypes = M_GameData.GetBonusTypes();
        
        for (var i= 0; i < M_Functions.BonusBoxCount; i++)
        {
            // A stored type of 0 keeps the unclaimed icon and hides the OK mark; any other type
            // shows OK and hides the box text. Only the first seven slots have Nomus entries, so
            // later slots get just their icon.
            BonusIcons[i].sprite = BoxIcons[m_BoxTypes[i]];

            if(m_BoxTypes[i] == 0)
            {
                if (i < 7)
                {
                    Nomus[i].transform.Find("OK").gameObject.SetActive(false);
                }
            }
            else if(i<7)
            {
                Nomus[i].transform.Find("OK").gameObject.SetActive(true);
                Nomus[i].transform.Find("Box").Find("Text").gameObject.SetActive(false);
                BonusIcons[i].color = Color.white;
            }

            BonusIcons[i].SetNativeSize();
        }
    }

    void OpenPopupBonus()
    {
        StartCoroutine(BoxEntrance());

        // The overlays start transparent and fade in over one second, the curtain only to 0.6.
        m_Curtain.color  =new Color(m_Curtain.color.r,m_Curtain.color.g,m_Curtain.color.b,0);
        m_Curtain.DOFade(0.6f, 1f);

        m_DownBg.color = new Color(m_DownBg.color.r,m_DownBg.color.g,m_DownBg.color.b,0.0f);
        m_DownBg.DOFade(1f,1f);

        m_upBg.color = new Color(m_upBg.color.r, m_upBg.color.g, m_upBg.color.b, 0.0f);
        m_upBg.DOFade(1f, 1f);

        Lines.alpha = 0.0f;
        DOTween.To(()=>Lines.alpha,x=>Lines.alpha = x,1,1f);
    }

    IEnumerator BoxEntrance()
    {
        var boxs = BonusIcons.ToList();
        // Icons 7 and 8 are removed from the random order; they come in together with the Nomus6
        // box instead.
        boxs.RemoveRange(7, 2);
        while(boxs.Count>0)
        {
            var index = Random.Range(0, boxs.Count);

            // The Nomus6 box brings in every icon from index 6 to the end at once, so the
            // seventh-day slot rises together with its extra icons.
            if(boxs[index].transform.parent.name == "Nomus6")
            {
                for(var i =6;i<M_Functions.BonusBoxCount;i++)
                {
                    BonusIcons[i].gameObject.SetActive(true);
                    BonusIcons[i].transform.DOMoveY(BonusIcons[i].transform.position.y + 50, 0.8f).SetEase(m_Curves);

                    BonusIcons[i].transform.DOScale(3.5f, 0.8f).SetEase(m_Curves);
                }
                boxs.RemoveAt(index);

            }
            else
            {
                boxs[index].gameObject.SetActive(true);
                boxs[index].transform.DOMoveY(boxs[index].transform.position.y + 50, 0.8f).SetEase(m_Curves);

                boxs[index].transform.DOScale(3.5f, 0.8f).SetEase(m_Curves);
                boxs.RemoveAt(index);
            }

            // Boxes start 0.02 s apart. After the last one, the 0.8 s wait matches the rise tween,
            // so today's label starts only once all boxes have landed.
            if (boxs.Count > 0)
            {
                yield return new WaitForSeconds(0.02f);
            }
            else
            {
                yield return new WaitForSeconds(0.8f);
            }
        }

        TodayEntrance();
    }

    private void TodayEntrance()
    {
        var today = M_GameData.GetDailyBonusID();

        Days[today].gameObject.SetActive(true);
        Days[today].text = LanguageManager.GetInstance().GetGameText(LanguageText.Today);
        Days[today].color = Color_Today;
        Days[today].fontSize = 120;

        var outline = Days[today].gameObject.AddComponent<Outline>();
        outline.effectColor = Color_TodayOutline;
        outline.effectDistance = new Vector2(6, -6);

        Days[today].gameObject.AddComponent<Shadow>().effectColor = Color_TodayShadow;

        // The label is lifted 300 units and doubled in size, then tweened back to its starting
        // place and scale 1 over 0.6 s.
        var endPos = Days[today].transform.position;

        endPos += new Vector3(0, 300, 0);

        Days[today].transform.position = endPos;

        Days[today].transform.localScale = Vector3.one * 2;

        Days[today].transform.DOScale(1, 0.6f).SetEase(m_todayCurves);
        Days[today].transform.DOMoveY(endPos.y - 300, 0.6f).SetEase(m_todayCurves).OnComplete(() =>
        {
            // A 0.2 s tween on a local timer serves as a delay before the popup is spawned.
            var timer = 0.0f;

            DOTween.To(()=>timer, x=>timer = x,1,0.2f).OnComplete(()=>
            {
                var go = Instantiate(PopupBonus, Vector2.zero, Quaternion.identity) as GameObject;

                go.GetComponent<PopupBonus>().OpenBonus(BonusDatas, this);
            });
        });
    }

    /// <summary>
    /// Called by PopupBonus after the rewards are stored. The boxes are refreshed first so the
    /// just-claimed day shows OK. Stored types are cleared only when the day counter has wrapped to
    /// 0 after the seventh day, which leaves the completed row visible while the screen fades.
    /// </summary>
    public void Close()
    {
        var timer = 0.0f;

        RefreshBoxes();

        if(M_GameData.GetDailyBonusID() == 0)
        {
            M_GameData.ResetBonusTypes();
        }

        // After 0.8 s, the screen's CanvasGroup fades over 0.8 s and the object is then destroyed.
        DOTween.To(() => timer, x => timer = x, 1, 0.8f).OnComplete(()=>
        {
            var group = gameObject.GetComponent<CanvasGroup>();

            DOTween.To(() => group.alpha, x => group.alpha = x, 0, 0.8f).OnComplete(() =>
             {
                 DestroyImmediate(gameObject);
             });
    });
    }

    BonusData GetRandomData()
    {
        var data = new BonusData();
        // The PlayerPrefs counter defaults to 1, so the first roll ever gives gold, the second a
        // hammer, and every later roll uses the weights.
        DayTime = PlayerPrefs.GetInt("PlayerDailyTimes", 1);

        switch (DayTime)
        {
            case 1:
                {
                    data.Type = BonusType.Gold;
                    // Integer Random.Range excludes the upper bound, giving 40 to 79 gold.
                    data.Count = Random.Range(40, 80);
                    PlayerPrefs.SetInt("PlayerDailyTimes", 2);
                }
                break;

            case 2:
                {

                    data.Type = BonusType.Tool_Hammer;
                    data.Count = 1;
                    PlayerPrefs.SetInt("PlayerDailyTimes", 3);
                }
                break;

            default:
                {
                    float rateCount = 0;
                    // Weighted pick over cumulative rates: with TotalRate 4, a roll of 2.5 passes
                    // totals 1 and 2 and stops at 3 (i = 2), giving type value 3. Non-gold types
                    // keep Count 1.
                    float selectedRate = Random.Range(0f, TotalRate);

                    for (int i = 0, j = Rates.Length; i < j; i++)
                    {
                        rateCount += Rates[i];

                        if (selectedRate < rateCount)
                        {
                            data.Type = (BonusType)i + 1;

                            if (data.Type == BonusType.Gold)
                            {
                                data.Count = Random.Range(40, 80);
                            }

                            break;
                        }
                    }
                }
                break;
        }

        return data;
    }

}

/// <summary>
/// One reward, its type and amount; Count stays 1 for anything but gold.
/// </summary>
public class BonusData
{
    public BonusType Type;
    public int Count = 1;
}
