/*
 * Clears Spine track 0, plays the "sikao" animation once, then queues "zs" to loop after it with
 * no delay.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class OpenAnimation : MonoBehaviour {

    SkeletonAnimation skeletonAnimation;

    void Start ()
    {
        skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
        skeletonAnimation.state.ClearTrack(0);
        skeletonAnimation.state.SetAnimation(0 , "sikao" , false);
        skeletonAnimation.state.AddAnimation(0 , "zs" , true , 0);
    }
}
