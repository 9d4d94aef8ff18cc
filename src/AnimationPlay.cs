/*
 * Forwards mouse presses and releases on an item's child collider to M_GamePlay, passing the
 * parent object and its local position. While LevelManager.isGuiding is set, a parent outside the
 * ActivePosMin_Guide to ActivePosMax_Guide rectangle is ignored. A press passes only in the
 * playing state; a release passes in playing or useTools. Start must run first, because both
 * handlers use the cached transform and level manager.
 */
using UnityEngine;

public class AnimationPlay : MonoBehaviour
{

    /// <summary>
    /// Cached in Start and read by both mouse handlers.
    /// </summary>
    private Transform m_tranform;
    private Transform m_NormalTransform;
    private LevelManager m_levelManager;

    // Use this for initialization
    void Start()
    {
        m_tranform = transform;
        m_levelManager = LevelManager.Instance;
    }

    void OnMouseDown()
    {
        // The parent's position is read as a Vector2, so its z is dropped; a point exactly on a
        // bound still counts as inside.
        Vector2 m_pos = this.m_tranform.parent.localPosition;
        if (m_levelManager.isGuiding)
        {
            if ((m_pos.x < m_levelManager.ActivePosMin_Guide.x) || (m_pos.x > m_levelManager.ActivePosMax_Guide.x)
                || (m_pos.y < m_levelManager.ActivePosMin_Guide.y) || (m_pos.y > m_levelManager.ActivePosMax_Guide.y))
                return;
        }

        if (M_GamePlay.Instance.m_gameState == M_GameState.playing)
        {
            M_GamePlay.Instance.ClickItem(this.transform.parent.gameObject, this.transform.parent.localPosition);
        }
        else
        {
            Debug.Log("状态锁");
            // A press outside the playing state sends a counted analytics event only when
            // Common_Expand.isTimeLock returns false for this key and 1 s.
            if (!Common_Expand.isTimeLock("SwapFail_StateLock", 1f))
            {
                Glb<Aux_UnityAndroid>.Inst.umengEvent_Count("SwapFail_ClickFail_StateLock");
            }
        }
    }

    void OnMouseUp()
    {
        Vector2 m_pos = this.m_tranform.parent.localPosition;
        if (m_levelManager.isGuiding)
        {
            if ((m_pos.x < m_levelManager.ActivePosMin_Guide.x) || (m_pos.x > m_levelManager.ActivePosMax_Guide.x)
                || (m_pos.y < m_levelManager.ActivePosMin_Guide.y) || (m_pos.y > m_levelManager.ActivePosMax_Guide.y))
                return;
        }

        // A release is also accepted in useTools, so a release can still reach ClickUp after its
        // press was blocked.
        if (M_GamePlay.Instance.m_gameState == M_GameState.playing || M_GamePlay.Instance.m_gameState == M_GameState.useTools)
        {
            M_GamePlay.Instance.ClickUp(this.transform.parent.gameObject);
        }
    }
}
