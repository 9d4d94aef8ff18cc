/*
 * Shows a lock over a board square using two children. "Item" is a Spine animation used while the
 * lock enters, and "Image" is a static picture shown once the lock is in place. SetLock either
 * plays the entrance, after which the completion handler switches to the loop and shows the image,
 * or jumps straight to the looping state. While the parent square's top state is a lock, Update
 * ties the image's depth to the square's height. CleanLock removes the lock with a pooled puff
 * effect when the remaining count reaches zero or below.
 */
using UnityEngine;

public class LockManager : MonoBehaviour {
   
    private Spine.Unity.SkeletonAnimation m_animation;
    private GameObject m_Anim;
    private GameObject m_Image;
    private int Locks;
    private RectTransform m_ItemRect;
    private Transform m_ImageTrans;

    private float checkTime = 0.2f;
    
    // Use this for initialization
    void Start ()
    {
        m_animation = transform.Find("Item").GetComponent<Spine.Unity.SkeletonAnimation>();
        m_animation.state.Complete += state_End;
        m_ItemRect = transform.parent.GetComponent<RectTransform>();
        m_ImageTrans = transform.Find("Image");
    }

    /// <summary>
    /// Reads the name of the animation now current on the finished track. Entrance names swap to
    /// their matching loop and show the image, and exit names destroy the lock.
    /// </summary>
    void state_End(Spine.TrackEntry trackEntry)
    {
        string ret = m_animation.state.GetCurrent(trackEntry.trackIndex).ToString();

        switch (ret)
        {
            case "shengzi_ruchang":
                    m_animation.state.SetAnimation(0,"shengzi_xunhuan", false);
                    m_Anim.SetActive(false);
                    m_Image.SetActive(true);
                break;
            case "shengzi_ruchang_zhong":
                    m_animation.state.SetAnimation(0, "shengzi_xunhuan_zhong", false);
                    m_Anim.SetActive(false);
                    m_Image.SetActive(true);
                    break;
            case "shengzi_ruchang_xiao":
                    m_animation.state.SetAnimation(0, "shengzi_xunhuan_xiao", false);
                    m_Anim.SetActive(false);
                    m_Image.SetActive(true);
                    break;
            case "shengzi_tuichang":
                Destroy(this.gameObject);
                break;
            case "shengzi_tuichang_zhong":
                Destroy(this.gameObject);
                break;
            case "shengzi_tuichang_xiao":
                Destroy(this.gameObject);
                break;
            default:
                break;
        }
    }

    void Update()
    {
        if (transform.parent.GetComponent<SquareManager>().SquareState_Top == M_SquareState.Lock1
            || transform.parent.GetComponent<SquareManager>().SquareState_Top == M_SquareState.Lock2
            || transform.parent.GetComponent<SquareManager>().SquareState_Top == M_SquareState.Lock3)
        {
            if (m_ItemRect == null)
            {
                m_ItemRect = transform.parent.GetComponent<RectTransform>();
            }
            if (m_ImageTrans == null)
            {
                m_ImageTrans = transform.Find("Image");
            }

            // Depth follows the parent's anchored y: y 320 gives z = 320 / 160 - 5.5 = -3.5, while
            // x and y stay fixed.
            m_ImageTrans.localPosition = new Vector3(-1.9f, -7.5f, m_ItemRect.anchoredPosition.y / 160.0f - 5.5f);
        }
    }

    /// <summary>
    /// Stores the remaining lock count. A positive count changes nothing else, while zero or less
    /// removes the lock.
    /// </summary>
    public void CleanLock(int n)
    {
        Locks = n;
        string str = string.Empty;
        if (Locks > 0)
        {
        }
        else
        {
            m_Image.SetActive(false);
            // puff
            Transform puff = PoolMaster.GetInstance().SpawnItem(PoolType.IceBoxBreak, transform.position, Quaternion.identity);
            // The effect is taken from the pool at the lock's position and plays its exit
            // animation.
            puff.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "zhao_tuichang", false);
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Sets the lock animation.
    /// </summary>
    /// <param name="state">Type of the lock.</param>
    /// <param name="isStart">If set to <c>true</c> is start.</param>
    public void SetLock(M_SquareState state,bool isStart)
    {
        m_animation = transform.Find("Item").GetComponent<Spine.Unity.SkeletonAnimation>();
        // m_Image and m_Anim are assigned only here, so SetLock must run before CleanLock or any
        // completion callback uses them.
        m_Image = transform.Find("Image").gameObject;
        m_Anim = transform.Find("Item").gameObject;
        string str = string.Empty;

        if (isStart)
        {
            // With the empty suffix this starts the plain entrance, which reaches its loop only
            // through state_End; the else branch loops at once.
            m_animation.state.SetAnimation(0, "shengzi_ruchang"+str, false);
            m_Anim.SetActive(true);
            m_Image.SetActive(false);
        }
        else
        {
            m_animation.state.SetAnimation(0, "shengzi_xunhuan" + str, true);
            m_Image.SetActive(true);
            m_Anim.SetActive(false);
        }
    }
}
