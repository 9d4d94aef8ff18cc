/*
 * Plays the one-shot "penshe" blast. On completion it asks M_GamePlay to ice the grid cell stored
 * by SetPos, then returns itself to the pool. SetPos should be called before the animation
 * completes.
 */
using UnityEngine;
using Spine;

public class IceCreamBlastEffect : MonoBehaviour
{

    [SerializeField] Spine.Unity.SkeletonAnimation m_animation;

    private int X;
    private int Y;

    // Use this for initialization
    void Start()
    {
        m_animation.state.Complete += State_Complete;
    }

    private void State_Complete(TrackEntry trackEntry)
    {
        M_GamePlay.Instance.SetItemIcing(X, Y);
        PoolMaster.GetInstance().DespawnItem(transform);
    }

    public void InitBlastEffect()
    {
        m_animation.state.SetAnimation(0, "penshe", false);
    }

    public void SetPos(int PosX, int PosY)
    {
        X = PosX;
        Y = PosY;
    }
}
