/*
 * Runs a hanging board item. It is either a sun or, for objects whose name starts with
 * "PendItem_Cloud", a cloud with a separate face animation. Spine events from its animation drive
 * LevelManager's pending sequence and the isPendingSpace flag on M_GamePlay. setItemPosition
 * records a 2 by 2 block of cells, and CheckFree collects the item only when none of them is
 * frozen, then plays the exit. The object is destroyed when an exit animation completes, or by the
 * Update timer once the sun exit is running.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 挂下物品管理器
/// </summary>
public class PendItemManager : MonoBehaviour {

    //
    // Variables
    //

    // private value
    private SquareManager[,] m_floorPool;
    private Transform m_transform;
    private M_GamePlay m_gamePlay;
    private bool isCollected;
    private bool isSmall;
    private Collections m_Collections = Collections.Key_B;
    private Spine.Unity.SkeletonAnimation m_animation;
    private float UnitScale = 160;
    private ArrayList m_checkPositions = new ArrayList();

    [SerializeField]
    private Spine.Unity.SkeletonAnimation m_faceAnimation;
    [SerializeField]
    private Transform m_face;

    // 掉落后延迟时间
    private float time = 2.25f;

    void Start()
    {
        m_gamePlay = M_GamePlay.Instance;
        m_floorPool = m_gamePlay.FloorPool;
        UnitScale = m_gamePlay.UnitScale;
        m_transform = transform;
        m_animation = GetComponent<Spine.Unity.SkeletonAnimation>();
        m_animation.state.Complete += state_End;
        m_animation.state.Event += state_Event;
        if (gameObject.name.StartsWith("PendItem_Cloud"))
        {
            // Rotating the face by the negated euler angles cancels the cloud's rotation so the
            // face stays upright. One shared random scale keeps body and face in step.
            Vector3 angle = m_transform.localRotation.eulerAngles;
            m_face.transform.localRotation = Quaternion.Euler(-angle);
            float scale = Random.Range(0.9f, 1.1f);
            m_animation.state.TimeScale = scale;
            m_faceAnimation.state.TimeScale = scale;
        }
    }

    void state_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        // Event names mark points in the animation. The drop starts pending, the floor appearing
        // raises isPendingSpace, and the item drop clears it again half a second later.
        string ret = e.ToString();

        switch (ret)
        {
            case "yun":   // 掉下
                LevelManager.Instance.StartPending();
                break;
            case "diban_ruchang":   // 空格出现
                m_gamePlay.isPendingSpace = true;
                LevelManager.Instance.PendingSpace();
                break;
            case "DL_yuanjian":   // 丢下物品
                LevelManager.Instance.PendDropItem();
                Common_Expand.delayCall(this, () => { m_gamePlay.isPendingSpace = false; }, 0.5f);
                break;
            default:
                break;
        }
    }

    void state_End(Spine.TrackEntry trackEntry)
    {
        string ret = trackEntry.ToString();

        // Either exit animation also clears isPendingSpace as the object goes.
        if (ret == "taiyang_tuichang" || ret == "yun_tuichang")
        {
            Destroy(this.gameObject);
            m_gamePlay.isPendingSpace = false;
        }
    }

    void Update()
    {
        // The object is destroyed 2.25 seconds after the sun exit starts, even if no completion
        // callback arrives.
        if (m_animation.AnimationName == "taiyang_tuichang")
        {
            // 懒得动态改可预见动画时长，多弄几个文件吧，反正挂下就生成新实例
            if (time < 0)
            {
                Destroy(this.gameObject);
            }
            else
            {
                time -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Sets the item position.
    /// </summary>
    /// <param name="m_pos">closely position</param>
    public void setItemPosition(Vector2 m_pos)
    {
        // m_pos is the lower-left cell: (3,4) gives (3,4), (4,4), (3,5), (4,5).
        m_checkPositions.Add(m_pos);
        m_checkPositions.Add(m_pos + Vector2.right);
        m_checkPositions.Add(m_pos + Vector2.up);
        m_checkPositions.Add(m_pos + Vector2.right + Vector2.up);
    }

    public void setCloud()
    {
        GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "yun_xunhuan", true);
        // Sorting order 400 for the cloud; CheckFree raises a collected item to 410.
        GetComponent<MeshRenderer>().sortingOrder = 400;
        GetComponent<Spine.Unity.SkeletonAnimation>().state.TimeScale = Random.Range(0.95f,1.0f);
    }

    /// <summary>
    /// 结束动效
    /// </summary>
    /// <param name="isItem"></param>
    public void EndAnimaiton(bool isItem)
    {
        if (isItem)
        {
            // Setting AnimationName replaces the current animation, and loop false lets it finish
            // so Update's timer applies; the item slides to the world origin over 0.45 seconds.
            m_animation.AnimationName = "taiyang_tuichang";
            m_animation.loop = false;
            transform.DOMove(Vector2.zero, 0.45f).SetEase(Ease.InSine);
        }
        else
        {
            StartCoroutine(endCloud());
        }
    }

    /// <summary>
    /// 尝试去除重合，看会不会好点
    /// </summary>
    /// <returns></returns>
    IEnumerator endCloud()
    {
        // A random delay of up to 0.15 seconds and a random speed stagger several clouds. The exit
        // plays on track 1, above the loop on track 0.
        yield return new WaitForSeconds(Random.Range(0,0.15f));
        m_animation.state.SetAnimation(1, "yun_tuichang", false);
        float speed = Random.Range(0.85f, 1.15f);
        m_animation.state.TimeScale = speed;

        if (gameObject.name.StartsWith("PendItem_Cloud"))
        {
            m_faceAnimation.state.SetAnimation(1, "yun_tuichang", false);
            m_faceAnimation.state.TimeScale = speed;
        }
        yield return new WaitForSeconds(0.35f);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.FoundSun);
    }

    /// <summary>
    /// Check whether can be collected.
    /// </summary>
    public bool CheckFree()
    {
        // Every cell must pass. Once isCollected is set, the private overload fails each cell, so
        // later calls return false when positions are set.
        for (int i = 0; i < m_checkPositions.Count; i++)
        {
            if (!CheckFree((Vector2)m_checkPositions[i])) // 4个都没冻住才可以拾取
            {
                return false;
            }
        }
        
        isCollected = true;
        EndAnimaiton(true);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start);
        GetComponent<MeshRenderer>().sortingOrder = 410;
        return true;
    }

    private bool CheckFree(Vector2 m_checkPosition)
    {
        // Rounds the position to grid indices, which must lie inside m_floorPool.
        if (isCollected || m_floorPool[Mathf.RoundToInt(m_checkPosition.x), Mathf.RoundToInt(m_checkPosition.y)].isFrozen)
            return false;
        else
            return true;
    }
}
