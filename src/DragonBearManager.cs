/*
 * Loops the "chufa" animation when InitBearEffect is called. On each completed pass it asks
 * M_GamePlay to place a bear egg at its position minus GamePosOffsetV3, then returns itself to the
 * pool.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class DragonBearManager : MonoBehaviour
{


    [SerializeField] SkeletonAnimation m_animation;

    // Use this for initialization
    void Start()
    {
        m_animation.state.Complete += State_Complete;
    }

    private void State_Complete(TrackEntry trackEntry)
    {
        M_GamePlay.Instance.BearEgg(this.transform.position - M_Functions.GamePosOffsetV3);
        PoolMaster.GetInstance().DespawnItem(transform);
    }

    public void InitBearEffect()
    {
        m_animation.state.SetAnimation(0, "chufa", true);
    }
}
