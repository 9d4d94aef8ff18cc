/*
 * Plays Spine effect animations for five-match lightning, harvest and college skills, and acts on
 * the events they fire. The setAnimation overloads store the target position, item index and
 * skill, then start the animation, while Start subscribes the handlers. A launch event resets the
 * five-match explosion items once per pooled life, and tihuan triggers the chosen skill at the
 * target. zhen and zhen_big shake the camera. On completion, entrance animations switch to their
 * loops, and any other animation ends the effect by returning it to the pool or destroying it.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class MultyExPlosionEffect : MonoBehaviour
{
    private SkeletonAnimation m_animation;
    private Vector2 m_LightingTargetPos;//小精灵的目的位置
    /// <summary>
    /// Item index passed on to resetFiveMarchExplosionItems.
    /// </summary>
    private int index;
    /// <summary>
    /// Set by the first launch event so that later ones are ignored; ResetPoolItem clears it for
    /// reuse.
    /// </summary>
    private bool isReset = false;

    private M_CollegeSkillIndex m_skillIndex;

    // Use this for initialization
    void Start()
    {
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(state_End);
        m_animation.state.Event += delegate (TrackEntry trackEntry, Spine.Event e)
        {
            switch (e.ToString())
            {
                case "launch":
                    if (isReset)
                        break;
                    //重置  
                    isReset = true;
                    // An entry named jiesuan_shandian passes true; any other entry passes false.
                    if (trackEntry.ToString() == "jiesuan_shandian")
                        //重置5连特效炸弹
                        M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos, true);
                    else
                        //重置5连特效炸弹
                        M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos, false);
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_ER);
                    break;
                case "tihuan":
                    switch (m_skillIndex)
                    {
                        // Skill_2 does nothing here; every other listed skill calls its
                        // LevelManager handler at the stored target.
                        case M_CollegeSkillIndex.Skill_2_CreateSquareMarch:
                            break;
                        case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
                            LevelManager.Instance.CollegeSkill_Create4March(m_LightingTargetPos);
                            break;
                        case M_CollegeSkillIndex.Skill_5_CleanIce:
                            LevelManager.Instance.CollegeSkill_CleanIce(m_LightingTargetPos);
                            break;
                        case M_CollegeSkillIndex.Skill_6_CleanBlock:
                            LevelManager.Instance.CollegeSkill_CleanBlock(m_LightingTargetPos);
                            break;
                        case M_CollegeSkillIndex.Skill_7_CleanBook:
                            LevelManager.Instance.CollegeSkill_CleanBook(m_LightingTargetPos);
                            break;
                        case M_CollegeSkillIndex.Skill_8_CleanSantaGift:
                            LevelManager.Instance.CollegeSkill_CleanSantaGift(m_LightingTargetPos);
                            break;
                        case M_CollegeSkillIndex.Skill_9_CleanLock:
                            LevelManager.Instance.CollegeSkill_CleanLock(m_LightingTargetPos);
                            break;
                        case M_CollegeSkillIndex.Skill_10_CleanScorchedPlace:
                            LevelManager.Instance.CollegeSkill_CleanScorchedPlace(m_LightingTargetPos);
                            break;
                        case M_CollegeSkillIndex.Skill_11_BreakDragonEgg:
                            LevelManager.Instance.CollegeSkill_HatchDragonEgg(m_LightingTargetPos);
                            break;
                        case M_CollegeSkillIndex.Skill_12_CreateCrossMarch:
                            LevelManager.Instance.CollegeSkill_CreateCrossMarch(m_LightingTargetPos);
                            break;
                        default:
                            break;
                    }
                    break;
                case "zhen":
                    // zhen passes 0 to ShakeCamera and zhen_big passes 1.
                    M_Functions.ShakeCamera(0);
                    break;
                case "zhen_big":
                    M_Functions.ShakeCamera(1);
                    break;
            }
        };

    }

    /// <summary>
    /// 设置动画
    /// </summary>
    /// <param name="m_action"></param>
    public void setAnimation(string m_action, bool isLoop = false)
    {
        // Fetches the component itself because this may be called before Start runs.
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.SetAnimation(0, m_action, isLoop);

        // lighting_5 runs at half speed with jitter: 0.9 to 1.1 times 0.5 gives 0.45 to 0.55.
        // Other actions keep whatever timeScale the object already has.
        if (m_action == M_Functions.AniamtionAction.lighting_5)
            m_animation.timeScale = Random.Range(0.9f, 1.1f) * 0.5f;
    }

    /// <summary>
    /// 设置动画和目标位置
    /// </summary>
    /// <param name="m_action"></param>
    /// <param name="m_targetPos"></param>
    public void setAnimation(string m_action, Vector2 m_targetPos, M_CollegeSkillIndex m_skill)
    {
        // The skill is kept for the tihuan event handler in Start.
        m_skillIndex = m_skill;
        m_LightingTargetPos = m_targetPos;
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.SetAnimation(0, m_action, false);

        if (m_action == M_Functions.AniamtionAction.lighting_5)
            m_animation.timeScale = Random.Range(0.9f, 1.1f) * 0.5f;
    }

    public void setAnimation(int n, Vector2 m_targetPos)
    {
        // Uses the non-harvest animation.
        setAnimation(n, m_targetPos, false);
    }

    /// <summary>
    /// With isHarvest, the explosion items are reset at once with true and Boss_AddBlood plays.
    /// Otherwise the reset waits for the launch event of lighting_5. The speed here is 0.9 to 1.1,
    /// not halved as in the string overloads.
    /// </summary>
    public void setAnimation(int n, Vector2 m_targetPos, bool isHarvest)
    {
        index = n;
        m_LightingTargetPos = m_targetPos;
        m_animation = GetComponent<SkeletonAnimation>();
        string anim;
        if (isHarvest)
        {
            anim = M_Functions.AniamtionAction.Boss_AddBlood;
            //重置5连特效炸弹
            M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos, true);
        }
        else
        {
            anim = M_Functions.AniamtionAction.lighting_5;
        }
        m_animation.state.SetAnimation(0, anim, false);
        m_animation.timeScale = Random.Range(0.9f, 1.1f);
    }

    /// <summary>
    /// 动画结束执行
    /// </summary>
    /// <param name="trackEntry"></param>
    private void state_End(TrackEntry trackEntry)
    {
        // Entrance animations hand over to their loops and return before the effect is ended.
        if (trackEntry.ToString() == "L_ruchang")
        {
            m_animation.state.SetAnimation(0, "L_xunhuan", true);
            return;
        }
        if (trackEntry.ToString() == "lie_ruchang")
        {
            m_animation.state.SetAnimation(0, "lie_xunhuan", true);
            return;
        }

        // Pooled instances are recognized by their name prefix and go back to PoolMaster; any
        // other instance is destroyed.
        if (gameObject.name.StartsWith("MultyExplosionEffect"))
        {
            PoolMaster.GetInstance().DespawnItem(transform);
        }
        else
            Destroy(gameObject);
    }

    private void OnMouseDown()
    {
        // Clicks on the effect are forwarded to the parent item along with the parent's local
        // position.
        M_GamePlay.Instance.ClickItem(transform.parent.gameObject, transform.parent.localPosition);
    }

    private void OnMouseUp()
    {
        M_GamePlay.Instance.ClickUp(transform.parent.gameObject);
    }

    /// <summary>
    /// Has to be called when a pooled effect is reused, or its launch event stays ignored.
    /// </summary>
    public void ResetPoolItem()
    {
        isReset = false;
    }
}
