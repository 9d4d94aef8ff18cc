/*
 * Warms up the listed Spine skeletons in Awake: for each non-null entry it loads the animation
 * state data, instantiates a copy and sets every animation on track 0 of that copy, then
 * deactivates the copy and keeps it in _cache.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class Aux_SpinePreload : MonoBehaviour
{
    [SerializeField] private SkeletonAnimation[] _preloadList;
    private List<GameObject> _cache = new List<GameObject>();
    void Awake()
    {
        preload();
    }

    private void preload ()
    {
        for (var i = 0; i < _preloadList.Length; i++)
        {
            var one = _preloadList[i];
            if (one == null)
                continue;
            one.skeletonDataAsset.GetAnimationStateData();

            var copyOne = Instantiate(one.gameObject);
            one = copyOne.GetComponent<SkeletonAnimation>();
            one.skeletonDataAsset.GetAnimationStateData();

            // Each SetAnimation replaces the previous one on track 0, so every animation is set
            // once and the last one stays set.
            foreach(var ani in one.Skeleton.Data.Animations)
			    one.state.SetAnimation(0, ani.Name, false);
            copyOne.SetActive (false);
            _cache.Add(copyOne);
        }
    }

}
