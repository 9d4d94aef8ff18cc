/*
 * Plays a one-shot lightning animation. At its "launch" event it asks M_GamePlay to reset
 * five-match explosion items for the stored index and target, and plays an explosion sound. The
 * object destroys itself when the animation completes. setAnimation must be called first, so that
 * index and target are set before the event fires.
 */
using UnityEngine;
using Spine;

public class LightManager : MonoBehaviour
{


    private Spine.Unity.SkeletonAnimation m_animation;
    private Vector2 m_LightingTargetPos;
    private int index = 0;
    // Use this for initialization
    void Start()
    {
        m_animation = GetComponent<Spine.Unity.SkeletonAnimation>();
        m_animation.state.Complete += state_End;
        m_animation.state.Event += state_Event;
    }

    void state_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.ToString() == "launch")
        {
            // An entry named "jiesuan_shandian" gets the overload with the extra true argument;
            // other entries get the two-argument call.
            if (trackEntry.ToString() == "jiesuan_shandian")
            {
                M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos, true);
            }
            else
            {
                M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos);
            }
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_ER);
        }

    }

    public void setAnimation(int n, Vector2 m_targetPos)
    {
        setAnimation(n, m_targetPos, false);
    }

    /// <summary>
    /// isHarvest chooses harvestLightning over lighting_5. The playback speed is a random 0.9 to
    /// 1.1 times 0.5, which gives 0.45 to 0.55, so effects started together drift apart.
    /// </summary>
    public void setAnimation(int n, Vector2 m_targetPos, bool isHarvest)
    {
        index = n;
        m_LightingTargetPos = m_targetPos;
        m_animation = GetComponent<Spine.Unity.SkeletonAnimation>();
        string m_action = M_Functions.AniamtionAction.lighting_5;
        if (isHarvest)
            m_action = M_Functions.AniamtionAction.harvestLightning;

        m_animation.state.SetAnimation(1, m_action, false);
        m_animation.state.Complete += state_End;
        m_animation.timeScale = Random.Range(0.9f, 1.1f) * 0.5f;
    }

    private void state_End(TrackEntry trackEntry)
    {
        Destroy(transform.gameObject);
    }

}
