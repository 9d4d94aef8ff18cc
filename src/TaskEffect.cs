/*
 * Returns a pooled effect to PoolMaster 1.8 s after each activation, so every spawn schedules its
 * own despawn.
 */
using UnityEngine;
public class TaskEffect : MonoBehaviour
{
    private void OnEnable()
    {
        this.delayCall(() =>
        {
            PoolMaster.GetInstance().DespawnItem(transform);
        }, 1.8f);
    }
}
