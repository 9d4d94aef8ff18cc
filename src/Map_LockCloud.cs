using UnityEngine;
using Spine.Unity;

/// <summary>
/// The lock cloud over the next map segment. MapsManager starts its "TC" animation; CloudOut
/// removes the cloud when that animation completes.
/// </summary>
public class Map_LockCloud : MonoBehaviour
{
    public void CloudOut()
    {
        var anim = GetComponentInChildren<SkeletonAnimation>();
        var entry = anim == null ? null : anim.state.GetCurrent(0);
        if (entry == null)
        {
            Destroy(gameObject);
            return;
        }
        entry.Complete += (e) => {
            Destroy(gameObject);
        };
    }
}
