/*
 * Drives a hero Spine skeleton: destroys its GameObject once the "5moves" animation completes, and
 * on request publishes the world position of its "Bone" child to LevelManager.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class HeroManager : MonoBehaviour {
    Transform m_transform;
    SkeletonAnimation m_animation;

    bool isReadyToPC = false;
    bool isReadyToBless = false;
    bool isEmpty = true;

	// Use this for initialization
	void Start () {
        m_transform = this.transform;
        m_animation = this.GetComponent<SkeletonAnimation>();
        m_animation.state.Complete += state_End;
    }

    void state_End(TrackEntry trackEntry)
    {
        // TrackEntry.ToString gives the animation name.
        if (trackEntry.ToString() == "5moves")
        {
            Destroy(this.gameObject);
        }

    }

    public void UpdatePos()
    {
        LevelManager.Instance.m_HeroCollectPos = m_transform.Find("Bone").position;
    }
}
