/*
 * Holds one board square's state in three layers and derives the movement flags isEmpty,
 * isBlocked, CanMove and isLock from them. The layers are a bottom overlay (frozen, cookie, grass,
 * scorched), a main layer (blocks, stones, books, boss pieces and other obstacles) and a top lock
 * layer. setState applies them in the order main, bottom, top, and clearing the top lock re-runs
 * the main layer so its flags return. cleanBlock and cleanLock step obstacles and locks down one
 * stage after a clear, and the boss methods overwrite the main layer while a boss stands on the
 * square. FloorShine and MultyCreateShine flash the floor sprite with DOTween and fade it back to
 * the first floor colour.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SquareManager : MonoBehaviour
{
    public GameObject[] m_Blocks;
    /// <summary>
    /// Bottom-layer sprites indexed by setState_Bottom: 0–3 for Frozen1–Frozen4, 5 for MagicGrass,
    /// and 6 and 7 for Cookie1 and Cookie2, so the array needs at least eight entries.
    /// </summary>
    public Sprite[] m_lowerSprites;


    private Transform m_transform;
    /// <summary>
    /// Reassigned in Start from the child named "Lower", so an inspector value only matters for
    /// calls made before Start runs.
    /// </summary>
    public SpriteRenderer m_lowerSpriteRender;
    /// <summary>
    /// Second bottom overlay, shown only for ScorchedPlace; every other bottom state below 100
    /// hides it.
    /// </summary>
    public SpriteRenderer m_lowerSpriteRender2;

    /// <summary>
    /// Top layer: only Lock1–Lock3 are kept as they are; any other value below 100 is reset to
    /// Normal by setState_Top.
    /// </summary>
    public M_SquareState SquareState_Top = M_SquareState.Normal;
    /// <summary>
    /// Main layer: ItemNull and unhandled values below 100 become Normal, and values of 100 or more
    /// deactivate the square.
    /// </summary>
    public M_SquareState SquareState = M_SquareState.Normal;
    /// <summary>
    /// Bottom layer: values of 100 or more are stored but change no sprite or flag, and unhandled
    /// lower values become Normal.
    /// </summary>
    public M_SquareState SquareState_Down = M_SquareState.Normal;

    /// <summary>
    /// 判断方块能不能交换
    /// </summary>
    public bool CanMove = true;

    /// <summary>
    /// 判断方块为空
    /// </summary>
    public bool isEmpty;

    /// <summary>
    /// 判断方块是否被锁
    /// </summary>
    public bool isLock;

    /// <summary>
    /// 判断方块是否有障碍
    /// </summary>
    public bool isBlocked;

    //能不能通过地图
    public bool CanPass;

    //是否被冰封
    public bool isFrozen;

    //判断是否是大魔王受击坐标
    public bool isBossHurtPosition;

    //判断是否是大魔王坐标
    public bool isBossPosition;

    //判断是否可以被奇怪的东西长草（魔法草地）
    public bool isModGrow;

    /// <summary>
    /// Index 0 is the resting colour that both shine tweens return to; FloorShine reads up to index
    /// 8 and MultyCreateShine reads index 3.
    /// </summary>
    [SerializeField]
    private Color[] FloorColors;

    [SerializeField]
    private Material m_origMaterial;

    [SerializeField]
    private SpriteRenderer m_floorSprite;

    // Use this for initialization
    void Start()
    {

        // Scale is reset before the Lower child lookup; if that child is missing, Find returns
        // null and the GetComponent call throws.
        m_transform = transform;
        m_transform.localScale = Vector3.one;
        m_lowerSpriteRender = m_transform.Find("Lower").GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Sets the state.
    /// </summary>
    /// <param name="newState">New state.</param>
    public void setState(M_SquareState newState, M_SquareState newState_Bottom, M_SquareState newState_Top = M_SquareState.Normal)
    {
        // Order matters: the main layer first, then bottom, then top, so a Lock1–Lock3 top state
        // overrides the main layer's flags. For example, setState(Block1, Normal, Lock2) ends with
        // isLock true and CanMove false. With the default Normal top, setState_Top calls
        // setState_Upper again, recomputing the flags and clearing CanPass.
        setState_Upper(newState);
        setState_Bottom(newState_Bottom);
        setState_Top(newState_Top);
    }

    public void setState_Bottom(M_SquareState newState)
    {
        SquareState_Down = newState;
        // Values of 100 and above are stored unchanged and skip every sprite and flag change
        // below.
        if ((int)SquareState_Down >= 100)
        {
            return;
        }
        switch (SquareState_Down)
        {
            // Frozen1–Frozen4 each show their own sprite, 0 to 3, on the first overlay and mark
            // the square frozen.
            case M_SquareState.Frozen1:
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[0];
                m_lowerSpriteRender2.enabled = false;
                isFrozen = true;
                break;

            case M_SquareState.Frozen2:
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[1];
                m_lowerSpriteRender2.enabled = false;
                isFrozen = true;
                break;

            case M_SquareState.Frozen3:
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[2];
                m_lowerSpriteRender2.enabled = false;
                isFrozen = true;
                break;

            case M_SquareState.Frozen4:
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[3];
                m_lowerSpriteRender2.enabled = false;
                isFrozen = true;
                break;

            //red
            case M_SquareState.Cookie1:
                // The cookie states also count as frozen, and they reset the overlay's scale to
                // one, which the frozen states leave as it is.
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[6];
                m_lowerSpriteRender.transform.localScale = Vector3.one;
                m_lowerSpriteRender2.enabled = false;
                isFrozen = true;
                break;

            //blue
            case M_SquareState.Cookie2:
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[7];
                m_lowerSpriteRender.transform.localScale = Vector3.one;
                m_lowerSpriteRender2.enabled = false;
                isFrozen = true;
                break;

            // MagicGrass shows sprite 5 but clears isFrozen, unlike the frozen and cookie states.
            case M_SquareState.MagicGrass:
                m_lowerSpriteRender.enabled = true;
                m_lowerSpriteRender.sprite = m_lowerSprites[5];
                m_lowerSpriteRender2.enabled = false;
                isFrozen = false;
                break;

            // ScorchedPlace switches to the second overlay and, unlike the other bottom states,
            // resets the movement flags to those of a Normal square; isFrozen keeps its previous
            // value.
            case M_SquareState.ScorchedPlace:
                m_lowerSpriteRender.enabled = false;
                m_lowerSpriteRender2.enabled = true;

                isEmpty = false;
                isBlocked = false;
                CanMove = true;
                isLock = false;
                break;

            default:
                // Any other bottom state below 100 is stored as Normal and hides both overlays.
                SquareState_Down = M_SquareState.Normal;
                m_lowerSpriteRender.enabled = false;
                m_lowerSpriteRender2.enabled = false;
                isFrozen = false;
                break;
        }
    }

    /// <summary>
    ///设置上层状态
    /// </summary>
    /// <param name="newState">New state.</param>
    public void setState_Upper(M_SquareState newState)
    {
        // CanPass is cleared on every main-layer change, so SetSquareCanPass has to be called
        // again after any setState_Upper, including the one made by setState_Top's default case.
        CanPass = false;
        if (newState == M_SquareState.ItemNull)
            SquareState = M_SquareState.Normal;
        else
            SquareState = newState;
        // A main state of 100 or more turns the square into a disabled hole; isLock keeps its
        // previous value here.
        if ((int)SquareState >= 100)
        {
            gameObject.SetActive(false);
            isEmpty = true;
            isBlocked = true;
            CanMove = false;
        }
        else
        {
            // Reactivates the object in case an earlier Empty state, or one of 100 or more,
            // disabled it.
            gameObject.SetActive(true);

            switch (SquareState)
            {
                case M_SquareState.Normal:
                    isEmpty = false;
                    isBlocked = false;
                    CanMove = true;
                    isLock = false;
                    break;

                //ice
                case M_SquareState.Lock1:
                    // Lock1 and Book1 are not kept on the main layer: each recurses once into the
                    // Normal case, so SquareState ends as Normal.
                    setState_Upper(M_SquareState.Normal);
                    break;

                //pig
                case M_SquareState.Lock2:
                    // On the main layer, Lock2 and Lock3 block the square and also set isLock,
                    // while the obstacle cases below leave it false.
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = true;
                    break;

                //egg
                case M_SquareState.Lock3:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = true;
                    break;

                // Empty deactivates the object like the 100-and-above case, but also clears
                // isLock.
                case M_SquareState.Empty:

                    gameObject.SetActive(false);
                    isEmpty = true;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                // Blocks, stones, BossBlock, Book2, Book3 and the remaining obstacle cases share
                // one flag set: occupied, blocked, immovable and unlocked. cleanBlock steps the
                // Block, Stone, Book and PearlShell states down and leaves the others unchanged.
                case M_SquareState.Block1:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                case M_SquareState.Block2:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                case M_SquareState.Block3:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                case M_SquareState.Stone_G:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                case M_SquareState.Stone_B:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                case M_SquareState.Stone_Y:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                case M_SquareState.Stone_R:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                case M_SquareState.Stone_O:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                case M_SquareState.Stone_V:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                //大魔王
                case M_SquareState.Boss:
                    // Boss moves like a Normal square, while BossBlock, which setBossPosition
                    // sets, blocks it.
                    isEmpty = false;
                    isBlocked = false;
                    CanMove = true;
                    isLock = false;
                    break;

                //大魔王
                case M_SquareState.BossBlock:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                //books3
                case M_SquareState.Book1:
                    setState_Upper(M_SquareState.Normal);

                    break;

                //book2
                case M_SquareState.Book2:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                //book1
                case M_SquareState.Book3:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                //圣诞挂件
                case M_SquareState.SantaGift:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                //彩色炸弹
                case M_SquareState.ColorBomb:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;
                //饼干狗
                case M_SquareState.CookieDog:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;
                //马卡龙
                case M_SquareState.Macaroon:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;
                //吹泡泡蚌
                case M_SquareState.PearlShell:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;
                //买玩道具小鸡
                case M_SquareState.Item_Hen:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;
                //冰淇淋
                case M_SquareState.IceCream:
                    isEmpty = false;
                    isBlocked = true;
                    CanMove = false;
                    isLock = false;
                    break;

                default:
                    // Unhandled states below 100 are stored as Normal with Normal flags.
                    SquareState = M_SquareState.Normal;
                    isEmpty = false;
                    isBlocked = false;
                    CanMove = true;
                    isLock = false;
                    break;
            }
        }
    }

    /// <summary>
    ///设置顶部道具种类
    /// </summary>
    /// <param name="newState">New state.</param>
    public void setState_Top(M_SquareState newState)
    {
        SquareState_Top = newState;
        if ((int)SquareState_Top >= 100)
        {
            return;
        }

        switch (SquareState_Top)
        {
            //冰
            case M_SquareState.Lock1:
                // A top Lock1 instantiates M_GamePlay.Instance.m_Blocks[1] on this square as a
                // child. Each call does this, so cleanLock stepping down from Lock2 also spawns
                // one.
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = true;
                GameObject ice = Instantiate(M_GamePlay.Instance.m_Blocks[1], transform.position, Quaternion.identity) as GameObject;
                ice.GetComponent<LockManager>().SetLock(SquareState_Top, true);
                ice.transform.parent = transform;
                break;
            //猪盒子
            case M_SquareState.Lock2:
                // Lock2 and Lock3 on top only set the flags; no overlay object is created here.
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = true;
                break;

            //鸡盒子
            case M_SquareState.Lock3:
                isEmpty = false;
                isBlocked = true;
                CanMove = false;
                isLock = true;
                break;

            // Clearing the top lock resets the lock flags, then re-applies the current main state
            // so an obstacle underneath blocks again. For example, cleanLock on Lock1 with
            // SquareState Block2 ends with CanMove false.
            default:
                SquareState_Top = M_SquareState.Normal;
                isLock = false;
                isBlocked = false;
                CanMove = true;
                setState_Upper(SquareState);
                break;
        }
    }

    /// <summary>
    /// 能不能通过地图
    /// </summary>
    public void SetSquareCanPass()
    {
        CanPass = true;
    }

    /// <summary>
    /// 大魔王占位方块
    /// </summary>
    public void setBossPosition()
    {
        // The main layer is overwritten with BossBlock without saving the previous state, and
        // resetBossPosition restores Normal instead of that state.
        isBossPosition = true;
        switch (SquareState)
        {
            case M_SquareState.Lock1:
                try
                {
                    Destroy(transform.Find("Lock(Clone)").gameObject);
                }
                catch { }
                break;
        }
        setState_Upper(M_SquareState.BossBlock);
    }

    /// <summary>
    /// 大魔王占位方块 复原
    /// </summary>
    public void resetBossPosition()
    {
        // Only squares marked by setBossPosition are changed, so it can be called across the whole
        // board.
        if (isBossPosition)
        {
            Debug.Log("reset a boss pos:" + this.transform.localPosition);
            isBossPosition = false;
            setState_Upper(M_SquareState.Normal);
        }
    }

    /// <summary>
    /// 大魔王受击方块
    /// </summary>
    public void setBossHurtPosition()
    {
        isBossHurtPosition = true;
    }

    /// <summary>
    /// 大魔王受击方块 复原
    /// </summary>
    public void resetBossHurtPosition()
    {
        if (isBossHurtPosition)
        {
           
            isBossHurtPosition = false;
        }
    }

    /// <summary>
    /// 消除后，方块改变
    /// </summary>
    public void cleanBlock()
    {
        // Steps the main layer down one stage per call: Block3→Block2→Block1→Normal and
        // Book3→Book2→Normal, while stones, Book1 and PearlShell go straight to Normal. Other
        // states, Normal included, stay as they are. Each step goes through setState_Upper, which
        // also clears CanPass.
        switch (SquareState)
        {
            case M_SquareState.Block3:
                setState_Upper(M_SquareState.Block2);
                break;
            case M_SquareState.Block2:
                setState_Upper(M_SquareState.Block1);
                break;
            case M_SquareState.Block1:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Stone_G:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Stone_Y:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Stone_B:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Stone_R:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Stone_V:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Stone_O:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Book3:
                setState_Upper(M_SquareState.Book2);
                break;
            case M_SquareState.Book2:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.Book1:
                setState_Upper(M_SquareState.Normal);
                break;
            case M_SquareState.PearlShell:
                setState_Upper(M_SquareState.Normal);
                break;

        }

    }

    /// <summary>
    /// 消除顶部上锁的盒子
    /// </summary>
    public void cleanLock()
    {
        Debug.Log(SquareState_Top);
        // Steps the top lock down one stage per call, Lock3→Lock2→Lock1→Normal; the last step runs
        // setState_Top's default, which re-applies the main layer.
        switch (SquareState_Top)
        {
            case M_SquareState.Lock3:
                setState_Top(M_SquareState.Lock2);
                break;
            case M_SquareState.Lock2:
                setState_Top(M_SquareState.Lock1);
                break;
            case M_SquareState.Lock1:
                setState_Top(M_SquareState.Normal);
                break;

        }
    }

    public void setModGrow()
    {
        isModGrow = true;
        // Only enables the overlay with whatever sprite it already has; no sprite is assigned
        // here.
        m_lowerSpriteRender.enabled = true;
    }

    public void FloorShine(M_ItemColor index)
    {
        // The colour index is the enum's integer value, with 12 mapped to 8; any other value above
        // 8 logs an error and gets no other mapping. For example, 12 tints to FloorColors[8] over
        // 0.1 s, then fades back to FloorColors[0] over 0.1 s.
        int ind = (int)index;
        if (ind == 12)
        {
            ind = 8;
        }
        if (ind > 8)
        {
            Debug.LogError("没找到颜色！");

        }

        m_floorSprite.DOColor(FloorColors[ind], 0.1f).SetEase(Ease.OutCubic).OnComplete(() =>

        {

            m_floorSprite.DOColor(FloorColors[0], 0.1f).SetEase(Ease.InCubic);
        }
);
    }

    public void MultyCreateShine()
    {
        // Tints toward FloorColors[3] with its alpha scaled by a random 0.3–1.2, over 0.05–0.15 s,
        // then fades back to FloorColors[0] over 0.8 s. For example, alpha 1 with factor 0.5 gives
        // 0.5.
        Color flColor = FloorColors[3];
        flColor.a *= (Random.Range(0.3f, 1.2f));

        m_floorSprite.DOColor(flColor, 0.1f * Random.Range(0.5f, 1.5f)).SetEase(Ease.InCubic).OnComplete(() =>

        {

            m_floorSprite.DOColor(FloorColors[0], 0.8f).SetEase(Ease.OutCubic);
        }
);
    }
}
