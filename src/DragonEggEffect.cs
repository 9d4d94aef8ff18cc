/*
 * Destroys its own game object when the Spine animation on it reports its first completed pass.
 */
using Spine;
using UnityEngine;

public class DragonEggEffect : MonoBehaviour
{
    private Spine.Unity.SkeletonAnimation m_Aniamtion;

    // Use this for initialization
    void Start()
    {
        m_Aniamtion = transform.GetComponent<Spine.Unity.SkeletonAnimation>();
        m_Aniamtion.state.Complete += state_End;
    }

    private void state_End(TrackEntry trackEntry)
    {
        Destroy(this.gameObject);
    }
}
