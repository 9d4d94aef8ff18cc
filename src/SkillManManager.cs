/*
 * Runs the college-skill panel: a collection counter with a fill bar, icons chosen by skill, and a
 * Spine character whose animations and events drive the skill launch. InitSkill must run first. It
 * caches LevelManager, sets the needed count and sprites, subscribes the handlers and freezes the
 * character, then after 3.2 s plays "RC" followed by a looping "XH". AddCollegeCollection adds
 * progress and, from the idle "XH" loop, plays "XH_SJ". StartLaunchSkill plays "ZHAOHUAN", and
 * that animation's "zhaohuan" event triggers the launch in LevelManager. After a win or a loss,
 * collections and launches are ignored.
 */
using System;
using DG.Tweening;
using Spine.Unity;
using Spine;
using UnityEngine;
using UnityEngine.UI;

public class SkillManManager : MonoBehaviour
{
    /// <summary>
    /// Stays 12 until InitSkill copies NeedCount.
    /// </summary>
    private int m_CollectCountNeed = 12;
    private int m_CollectCountHave = 0;

    /// <summary>
    /// The fill runs from Min to Min plus Changes times the collected ratio, capped at Max; with 0,
    /// 1 and 1 it is the plain ratio.
    /// </summary>
    private float _MinFillAmount = 0f;
    private float _MaxFillAmount = 1f;
    private float _FillChanges = 1f;

    private float m_CurrentFills = 0f;
    private float m_FinalFills = 0f;

    [SerializeField] private Text Text_CollectCount;
    [SerializeField] private Image Image_CollectBar;
    [SerializeField] private Image Image_CollectOrig;
    [SerializeField] private Image Image_CollectFinal;
    [SerializeField] private Image Image_CollectFill;

    private LevelManager m_levelManager;
    private M_CollegeSkill m_skill = new M_CollegeSkill();

    [SerializeField] private Sprite[] m_iconList = new Sprite[6];
    [SerializeField] private Sprite[] m_barList = new Sprite[3];

    [SerializeField] private SkeletonAnimation m_Anim_SkillMan;
    [SerializeField] private Transform m_scaler;
    [SerializeField] private GameObject talk;
    [SerializeField] private Transform talkPoint;

    private bool isFilling = false;
    /// <summary>
    /// Set by ManWinRC and ManLoseRC; it stops AddCollegeCollection and StartLaunchSkill.
    /// </summary>
    private bool isEnd = false;

    /// <summary>
    /// Tint applied to the whole panel while a skill launches.
    /// </summary>
    private Color LaunchSkillColor = new Color(201f / 255, 209f / 255, 220f / 255);

    public void InitSkill(M_CollegeSkill skill)
    {
        m_levelManager = LevelManager.Instance;
        m_skill = skill;
        m_CollectCountNeed = m_skill.NeedCount;
        // Publishes the character's world position to LevelManager.
        m_levelManager.m_CollegeCollectionPos = m_Anim_SkillMan.transform.position;
        // Only three skill indices have art; any other logs an error and keeps the current
        // sprites.
        switch (m_skill.Index)
        {
            case M_CollegeSkillIndex.Skill_1_PositiveCreate:
                Image_CollectOrig.sprite = m_iconList[0];
                Image_CollectFinal.sprite = m_iconList[1];
                Image_CollectBar.sprite = m_barList[0];
                break;
            case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
                Image_CollectOrig.sprite = m_iconList[2];
                Image_CollectFinal.sprite = m_iconList[3];
                Image_CollectBar.sprite = m_barList[1];
                break;
            case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
                Image_CollectOrig.sprite = m_iconList[4];
                Image_CollectFinal.sprite = m_iconList[5];
                Image_CollectBar.sprite = m_barList[2];
                break;
            default:
                Debug.LogError("无效学院技能，请检查配置！");
                break;
        }

        // Native size is reapplied because the two icons may differ in size.
        Image_CollectOrig.SetNativeSize();
        Image_CollectFinal.SetNativeSize();

        // Shows the starting 0/need count.
        RefreshCollections();

        m_Anim_SkillMan.state.Event += state_Event;
        m_Anim_SkillMan.state.Complete += state_Complete;

        // 锁定动画 开场静止
        m_Anim_SkillMan.state.TimeScale = 0;
        m_Anim_SkillMan.gameObject.transform.localScale *= 1;
        talk.SetActive(false);

        // After 3.2 s the character becomes visible, plays "RC" once, then loops "XH".
        Common_Expand.delayCall(this, () =>
        {
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.AFengEnter);
            m_Anim_SkillMan.gameObject.GetComponent<MeshRenderer>().enabled = true;
            m_Anim_SkillMan.state.SetAnimation(0, "RC", false);
            m_Anim_SkillMan.state.AddAnimation(0, "XH", true, 0);
            m_Anim_SkillMan.state.TimeScale = 1;
        }, 3.2f);
    }

    void state_Complete(TrackEntry trackEntry)
    {
        // Entries are matched by name. After "ZHAOHUAN", "XH_SJ" or "5bu" completes, the "XH" loop
        // is queued again.
        switch (trackEntry.ToString())
        {
            case "ZHAOHUAN":
                Debug.Log("技能结束：" + trackEntry.ToString() + "@" + Time.time);
                // While the launch flag is still set, this only logs; otherwise isFilling is
                // cleared.
                if (m_levelManager.isCollegeSkillLaunching)
                {
                    Debug.Log("技能触发：" + m_Anim_SkillMan.state.GetCurrent(0).ToString() + "@" + Time.time);
                }
                else
                {
                    isFilling = false;
                }
                m_Anim_SkillMan.state.AddAnimation(0, "XH", true, 0);
                break;
            case "XH_SJ":
                m_Anim_SkillMan.state.AddAnimation(0, "XH", true, 0);
                break;
            case "5bu":
                m_Anim_SkillMan.state.AddAnimation(0, "XH", true, 0);
                break;
            default:
                break;
        }
    }

    void state_Event(TrackEntry trackEntry, Spine.Event e)
    {
        Debug.Log(e.ToString());
        // The "zhaohuan" event shows the talk bubble for 1 s, plays the call and fly sounds, and
        // asks the head UI and LevelManager to launch the skill. "yuanjian_RC" plays only the
        // get-up sound.
        switch (e.ToString())
        {
            case "zhaohuan":
                talk.SetActive(true);
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CallFriend);
                Common_Expand.delayCall(this, () => { talk.SetActive(false); }, 1f); //失活对话框！
                Debug.Log("技能QQ" + Time.time);
                m_levelManager.m_UIHeadManager.LaunchSkill();
                m_levelManager.DoLaunchCollegeSkill();
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Skill_fly);
                break;
            case "yuanjian_RC":
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.GetUp);
                break;
            default:
                break;
        }
    }

    private void RefreshCollections()
    {
        // 显示数量
        if (m_CollectCountHave > m_CollectCountNeed)
        {
            m_CollectCountHave = m_CollectCountNeed;
        }
        Text_CollectCount.text = m_CollectCountHave + "/" + m_CollectCountNeed;

        // 刷新填充条
        m_FinalFills = _MinFillAmount + _FillChanges * ((float)m_CollectCountHave / m_CollectCountNeed);
        if (m_FinalFills > _MaxFillAmount) m_FinalFills = _MaxFillAmount;
        Image_CollectFill.DOFillAmount(m_FinalFills, 0.75f);
    }

    public void FinalFiveStep()
    {
        // Replaces the current track-0 entry; its completion queues "XH" again.
        m_Anim_SkillMan.state.SetAnimation(0, "5bu", false);
    }

    public void AddCollegeCollection(int n)
    {
        if (isEnd) return;
        m_CollectCountHave += n;

        // Collections above the need are dropped, so the counter never shows more than need/need.
        if (m_CollectCountHave > m_CollectCountNeed)
        {
            m_CollectCountHave = m_CollectCountNeed;
        }

        // Any call that leaves the count below the need clears the launch flag.
        if (m_levelManager.isCollegeSkillLaunching && m_CollectCountHave < m_CollectCountNeed)
        {
            Debug.Log("结束!");
            m_levelManager.isCollegeSkillLaunching = false;
        }
        Debug.Log("Loop is " + m_Anim_SkillMan.state.GetCurrent(0).loop);

        // The "XH_SJ" reaction runs only when track 0 is in the idle "XH" loop and no launch is
        // under way.
        switch (m_Anim_SkillMan.state.GetCurrent(0).ToString())
        {
            case "XH":
                if (!m_levelManager.isCollegeSkillLaunching)
                {
                    Debug.Log("技能触发：" + m_Anim_SkillMan.state.GetCurrent(0).ToString() + "@" + Time.time);
                    m_Anim_SkillMan.state.SetAnimation(0, "XH_SJ", false);
                    Common_Expand.isTimeLock("voiceLaunchSkill", 0.5f);
                }
                break;
            default:
                break;
        }

        RefreshCollections();

        // The scale is reset to 0.7 and running tweens are killed before the punch, so repeated
        // calls don't stack. Only a positive n punches.
        Image_CollectOrig.transform.localScale = Vector2.one * 0.7f;
        Image_CollectOrig.transform.DOKill();
        if (n > 0)
        {
            Image_CollectOrig.transform.DOPunchScale(Vector3.one * 0.4f, 0.4f, 1, 1);
        }
    }

    public void StartLaunchSkill()
    {
        Debug.Log("Go here2");
        if (isEnd) return;
        Debug.Log(isFilling + "/" + m_Anim_SkillMan.state.GetCurrent(0).ToString() + "@" + Time.time);
        Common_Expand.isTimeLock("voiceLaunchSkill", 0.5f);
        // "ZHAOHUAN" replaces whatever is on track 0 at once, and the panel tints over 0.2 s.
        m_Anim_SkillMan.state.SetAnimation(0, "ZHAOHUAN", false);
        MyDotweenAdd.DoColor(this.gameObject, LaunchSkillColor, 0.2f);
    }

    public void EndLaunchSkill()
    {
        // Returns the panel to white over 0.5 s after a launch.
        MyDotweenAdd.DoColor(this.gameObject, Color.white, 0.5f);
    }
    
    public void ManLoseRC()
    {
        // Win and lose both play their clip and then lock the panel through isEnd.
        m_Anim_SkillMan.state.SetAnimation(0, "lose_RC", false);
        isEnd = true;
    }

    public void ManWinRC()
    {
        m_Anim_SkillMan.state.SetAnimation(0, "win_RC", false);
        isEnd = true;
    }
}
