/*
 * Shows the rewards rolled by DailyBonus and grants them on claim. OpenBonus localizes the texts,
 * slides the panel in and schedules each reward's reveal. ClaimPrize adds gold or tools and stores
 * each reward's type for its box slot. It then advances the day counter modulo 7 and tells the
 * DailyBonus screen and the map to close.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using CommonCode;

public class PopupBonus : MonoBehaviour
{
    private DailyBonus m_Manager;
    /// <summary>
    /// Slot positions for three rewards; a single reward uses the middle one.
    /// </summary>
    private Vector2[] Poses = new[] { new Vector2(-256, 150), new Vector2(87, 150), new Vector2(456, 150) };

    [SerializeField]
    private GameObject m_Scaler;

    [SerializeField]
    private GameObject m_light;

    [SerializeField]
    private GameObject[] Go_Bonus;

    [SerializeField]
    private Text[] Bonus_Numbers;
    [SerializeField]
    private Image[] Bonus_Icons;
    [SerializeField]
    private Sprite[] Sprite_Icons;

    private int currentDay;

    private int count = 1;
    [SerializeField]
    private Text Describe;
    [SerializeField]
    private Text GetBonus;

    private List<BonusData> m_bonus = new List<BonusData>();


    public void OpenBonus(List<BonusData> bonus, DailyBonus manager)
    {

		Common_Expand.SetFont(this);


        Describe.text = LanguageManager.GetInstance().GetGameText(LanguageText.TextBonus2);

        GetBonus.text = LanguageManager.GetInstance().GetGameText(LanguageText.GetBonus);

        currentDay = M_GameData.GetDailyBonusID();

        UIMovement.GetInstance().UI_MoveIn(m_Scaler);

        m_Manager = manager;
        m_bonus = bonus;
        count = m_bonus.Count;
        for (var i = 0; i < count; i++)
        {
            ShowBonus(i);
        }
    }

    void ShowBonus(int index)
    {
        Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._GetItemReward.loaded);


        var timer = 0.0f;

        if (count > 1)
        {
            Go_Bonus[index].GetComponent<RectTransform>().anchoredPosition = Poses[index];
        }
        else
        {
            Go_Bonus[index].GetComponent<RectTransform>().anchoredPosition = Poses[1];
        }

        // Each reveal waits 0.6 s plus a random extra of up to 0.15 s per reward, for example 0.6
        // to 1.05 s with three, so the items pop in unevenly.
        DOTween.To(() => timer, x => timer = x, 1,0.6f+Random.Range(0f, 0.15f * count)).OnComplete(()=>
        {
            Go_Bonus[index].SetActive(true);

            Bonus_Numbers[index].gameObject.SetActive(true);

            Bonus_Numbers[index].DOFade(0, 1f).SetEase(Ease.InCirc).From();

            Bonus_Numbers[index].text = "x" + m_bonus[index].Count.ToString();

            // Sprite_Icons starts at type value 1, so the index is the type minus 1.
            Bonus_Icons[index].sprite = Sprite_Icons[(int)m_bonus[index].Type - 1];

            Bonus_Icons[index].SetNativeSize();

            // Only a reveal that finds the light still off schedules it, switching it on 0.3 s
            // later at the origin.
            if (!m_light.activeInHierarchy) {
                timer = 0.0f;
                DOTween.To(() => timer, x => timer = x, 1, 0.3f).OnComplete(() => {
                    m_light.SetActive(true);
                    m_light.transform.position = Vector2.zero;
                });
            }
        });
    }

    public void ClaimPrize()
    {
        // Repeated taps within the 0.9 s lock are ignored.
        if (Common_Expand.isTimeLock("PopupBonus", 0.9f))
        {
            return;
        }

        UIMovement.GetInstance().UI_MoveOut(m_Scaler);

        for (var i = 0; i < count; i++)
        {
            if (m_bonus[i].Type == BonusType.Gold)
            {
                M_GameData.AddPlayerGold(m_bonus[i].Count);
                
                Glb<Aux_UnityAndroid>.Inst.umengBonus_Gold(Aux_UnityAndroid.BonusID_Gold_Daily,m_bonus[i].Count);
            }
            else
            {
                // Non-gold types map to the tool enum by subtracting 2 from the type value.
                M_GameData.AddTool((M_Tool_Type)m_bonus[i].Type - 2,1);
            }


            // Slots are numbered from today's day, so three seventh-day rewards fill slots 6, 7
            // and 8.
            M_GameData.SetBonusTypes(currentDay+i, m_bonus[i].Type);
        }

        // Day 6 wraps to 0, which makes the Close call below clear the stored box types.
        M_GameData.SetDailyBonusID((M_GameData.GetDailyBonusID()+1) % 7);
        HeadInMap.Instance.refreshGold();

        m_Manager.Close();
        
		MapsManager._inst.DailyBonusClose();
	}
}
