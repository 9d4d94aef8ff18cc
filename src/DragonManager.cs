/*
 * Drives a Spine dragon. ShowDragon loops "LD_XH" and DragonCollect plays "baoza_2" once. When
 * that entry ends or completes, the dragon loops "LD_fei", moves to sorting order 150 and plays
 * the fly sound. EggBreak spawns the break-effect prefab at a given point.
 */
using UnityEngine;
using Spine;

public class DragonManager : MonoBehaviour
{


    private Spine.Unity.SkeletonAnimation m_Aniamtion;
    private Transform m_transform;
    public GameObject DragonEggBreakEffect;
    // Use this for initialization
    void Start()
    {
        m_transform = transform;
        m_Aniamtion = m_transform.GetComponent<Spine.Unity.SkeletonAnimation>();
        // End and Complete share one handler, so the switch runs on both.
        m_Aniamtion.state.End += state_End;
        m_Aniamtion.state.Complete += state_End;
    }


    private void state_End(TrackEntry trackEntry)
    {
        // Only the "baoza_2" entry, matched by name, leads on to the fly loop.
        if (trackEntry.ToString() == "baoza_2")
        {
            m_Aniamtion.state.SetAnimation(0, "LD_fei", true);
            m_transform.GetComponent<MeshRenderer>().sortingOrder = 150;
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_Bird_Fly);
        }
    }

    public void ShowDragon()
    {
        m_Aniamtion.state.SetAnimation(0, "LD_XH", true);
    }

    public void DragonCollect()
    {
        m_Aniamtion.state.SetAnimation(0, "baoza_2", false);
    }

    public void EggBreak(Vector3 m_pos)
    {
        Instantiate(DragonEggBreakEffect, m_pos, Quaternion.identity);
    }
}
