/*
 * Drives the Spine animation of a five-match bomb, stacking each new animation on a higher track.
 * setAnimation stores the board position, color and march index that the yuanjian_tiao event
 * passes to FiveMarchShine, and zhen_big shakes the camera. Hint replays a hint only while the
 * bomb is idling in xunhuan_5. When a baozha_5 animation other than baozha_xunhuan_5 completes,
 * the bomb's parent object is destroyed.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class MultyExPlosionEffect_5 : MonoBehaviour
{
    private SkeletonAnimation m_animation;
    /// <summary>
    /// nextTrack is the next free track. Each call uses a new, higher track, so nextTrack-1 is
    /// always the last one used.
    /// </summary>
    private int nextTrack = 1;
    
    /// <summary>
    /// These defaults are the same as setAnimation's parameter defaults.
    /// </summary>
    private int marchIndex = 1050;
    private Vector2 m_pos = Vector2.zero;
    private M_ItemColor color = M_ItemColor.Color_Multy;

    // Use this for initialization
    void Start()
    {
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(state_End);
        m_animation.state.Event += new Spine.AnimationState.TrackEntryEventDelegate(State_Event);
    }

    private void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.ToString() == "yuanjian_tiao")
        {
            M_GamePlay.Instance.FiveMarchShine(m_pos, color, marchIndex);
        }
        else if (e.ToString() == "zhen_big")
        {
            M_Functions.ShakeCamera(1);
        }
    }

    /// <summary>
    /// 动画结束执行
    /// </summary>
    /// <param name="trackEntry"></param>
    private void state_End(TrackEntry trackEntry)
    {
        // Matching is by name prefix, so any baozha_5 variant except the loop ends the bomb and
        // takes its parent with it.
        if (trackEntry.ToString().StartsWith(M_Functions.AniamtionAction.baozha_5) && trackEntry.ToString() != M_Functions.AniamtionAction.baozha_xunhuan_5)
            Destroy(transform.parent.gameObject);
    }

    /// <summary>
    /// 设置动画
    /// </summary>
    /// <param name="m_action"></param>
    public void setAnimation(string m_action, bool loop, int x = 0, int y = 0, M_ItemColor m_color = M_ItemColor.Color_Multy, int index = 1050)
    {
        color = m_color;
        marchIndex = index;
        m_pos = new Vector2(x, y);
        m_animation = GetComponent<SkeletonAnimation>();
        // Example: the first call plays on track 1 and leaves nextTrack at 2.
        m_animation.state.SetAnimation(nextTrack, m_action, loop);
        nextTrack++;
    }
    //检测是否已经爆炸 显示提示动画 返回bool
    public bool Hint()
    {
        // Returns false and changes nothing unless the last track used is playing xunhuan_5.
        if (m_animation == null || m_animation.state.GetCurrent(nextTrack - 1).ToString() != M_Functions.AniamtionAction.xunhuan_5)
            return false;

        // Example: with nextTrack at 2, track 1 is checked, the hint and the queued idle loop go
        // on track 2, and nextTrack becomes 3.
        m_animation.state.SetAnimation(nextTrack, M_Functions.AniamtionAction.hint_5, false);
        m_animation.state.AddAnimation(nextTrack, M_Functions.AniamtionAction.xunhuan_5, true, 0f);
        nextTrack++;
        return true;
    }

    private void OnMouseDown()
    {
        M_GamePlay.Instance.ClickItem(transform.parent.gameObject, transform.parent.localPosition);
    }

    private void OnMouseUp()
    {
        M_GamePlay.Instance.ClickUp(transform.parent.gameObject);
    }
}
