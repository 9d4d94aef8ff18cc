/*
 * Drives a Spine pack animation: when pack_RC finishes it loops pack_XH, and ClosePack plays
 * pack_TC after a 0.4 s wait, whose completion destroys the parent object.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class PackInMap : MonoBehaviour
{
    private M_VungleAds m_PackId;

    private SkeletonAnimation m_Animation;

    private void Start()
    {
        this.m_Animation = base.transform.GetComponent<SkeletonAnimation>();
        // The Complete handler is attached here, so state_End reacts only after Start has run.
        this.m_Animation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(this.state_End);
    }

    private void state_End(TrackEntry trackEntry)
    {
        string a;
        // The track entry's string form is matched against the animation names used with
        // SetAnimation; any other name is ignored.
        if ((a = trackEntry.ToString()) != null)
        {
            if (!(a == "pack_RC"))
            {
                if (a == "pack_TC")
                {
                    UnityEngine.Object.Destroy(base.transform.parent.gameObject);
                }
            }
            else
            {
                this.m_Animation.state.SetAnimation(1, "pack_XH", true);
            }
        }
    }

    public void ClosePack()
    {
        base.StartCoroutine(this.Close());
    }

    private IEnumerator Close()
    {
        yield return new WaitForSeconds(0.4f);
        this.m_Animation.state.SetAnimation(2, "pack_TC", false);
    }

    private void Update()
    {
    }

    public void SetPack(M_VungleAds m_packId)
    {
        this.m_PackId = m_packId;
    }
}
