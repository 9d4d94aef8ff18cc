/*
 * Drives one board cell's obstacle or special item through its hits. SetStone chooses the look and
 * hooks the Spine callbacks from the square state, and each ClearBlock call then advances the item
 * by one step, choosing its branch from m_itemManager.ItemType. Ordinary blocks step down through
 * sprites, colored stones break at once and books lose power, while gift boxes, derive boxes,
 * pearl shells, hens and ice creams switch Spine animations. The callbacks chain follow-up loops,
 * call level, effect and sound managers, or destroy the object. Most ClearBlock branches need
 * SetStone to have run first, because it assigns m_animation and m_ImageSprite.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using static SquareManager;
using DG.Tweening;

public class StoneManager : MonoBehaviour
{
    SkeletonAnimation m_animation;
    int SantaGiftCollect = 1;
    /// <summary>
    /// Its ItemType decides which ClearBlock branch a hit takes.
    /// </summary>
    public ItemManager m_itemManager;
    /// <summary>
    /// This is the sprite index for an ordinary block. SetStone sets 0 or 1 for Block1 and Block2
    /// and otherwise leaves 2, and each hit lowers it, so the block takes SpriteIndex + 1 hits.
    /// </summary>
    int SpriteIndex = 2;
    public Sprite[] m_sprites;
    private bool isShellOpenStep;           //贝壳打开动画播放中
    private bool isShellOpen;               //false:贝壳封闭；true:贝壳打开
    /// <summary>
    /// SetStone sets this for every book state. ClearBlock also treats ItemType Book as a book.
    /// </summary>
    private bool isBook;
    /// <summary>
    /// Marks colored books, which start at BookPower 0 and are checked against rNeedColletBookColor
    /// instead of rNeedColletBook.
    /// </summary>
    private bool isBookColor;
    /// <summary>
    /// A derive box hit sets this, which stops the DeriveLoop idle chain.
    /// </summary>
    private bool isDerived;
    /// <summary>
    /// Update clears this every frame, so a gift or derive box reacts to at most one hit per frame.
    /// </summary>
    private bool isBlockChange;
    private bool isOpenGift;
    private LevelManager m_levelManager;
    GameObject m_item, m_image;
    SpriteRenderer m_ImageSprite;         //石块spirte图
    Transform m_ItemTransform;            //进入再排序接口的实体
    Transform m_Trans;                    //生成的实体
    /// <summary>
    /// HenFlyEffect uses this as its target when the take-off animation completes. It stays at zero
    /// unless SetEggBearPos was called first.
    /// </summary>
    Vector2 EggBearPos = Vector2.zero;

    /// <summary>
    /// 书本数值
    /// </summary>
    public int BookPower;
    /// <summary>
    /// 贝壳
    /// </summary>
    public bool isPearlCollected; //true:珍珠已被生成出来，false：珍珠未被生成到场景中

    /// <summary>
    /// Makes a book or derive box add its task count only once, even if ClearBlock reaches that
    /// branch again.
    /// </summary>
    private bool isAddData = false;

    // Start is called before the first frame update
    void Start()
    {
        m_levelManager = LevelManager.Instance;
        transform.localScale = Vector3.one;
    }

    #region 动画回调
    //骨骼动画 循环播放时会持续调用，适用于监测播放时间的页面

    private void state_Event(TrackEntry trackEntry, Spine.Event e)
    {
        // Matches the string form of the Spine event. SetStone attaches this handler whenever the
        // Item child has a SkeletonAnimation.
        switch (e.ToString())
        {
            // Asks LevelManager to spawn a Santa gift. This relies on Start having set
            // m_levelManager.
            case "CX_yuanjian":
                m_levelManager.PositiveCreate_SantaGift();
                break;
            // Starts the pearl collect effect from this cell's position.
            case "titu":
                MoveEffectManager.Instance.PearlCollect(transform.position);
                break;
            // Runs the ice cream blast in gameplay and plays its sound.
            case "tuxue":
                M_GamePlay.Instance.IceCreamBlast(transform);
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Item_Icecream_Blast);
                break;
            // Hands the hen to the landing destroy effect, then after 0.3 s sets its mesh sorting
            // order to 100.
            case "YJxiaoshi":
                MoveEffectManager.Instance.HenLandDestroy(this);
                Common_Expand.delayCall(this, () =>
                {
                    transform.GetComponentInChildren<MeshRenderer>().sortingOrder = 100;
                }, 0.3f);
                break;
            default:
                break;
        }

    }

    //播放完毕调用结束单次播放，适用于AddAnimation（）

    private void state_End(TrackEntry trackEntry)
    {
        // This handler is subscribed to Complete, so it runs each time an animation finishes,
        // including every cycle of a looping one. One-shot animations here switch to their
        // matching loop.
        switch (trackEntry.ToString())
        {
            case "shu_3_TC":
                m_animation.AnimationState.SetAnimation(0, "shu_2_XH", true);
                break;
            case "shu_2_TC":
                m_animation.AnimationState.SetAnimation(0, "shu_1_XH", true);
                break;
            // Nothing is needed here, because ClearBlock already queues hezi_3_XH behind
            // hezi_3_TC.
            case "hezi_3_TC":
                break;
            case "hezi_2_TC":
                m_animation.AnimationState.SetAnimation(0, "hezi_1_XH", true);
                break;
            // A gift opened by SantaGiftPCing settles into the hezi_3_XH loop.
            case "hezi_1_TC":
                m_animation.AnimationState.SetAnimation(0, "hezi_3_XH", true);
                break;
            // The derive box explosion and the pearl shell exit both destroy the object when they
            // finish.
            case "baozha":
                Destroy(this.gameObject);
                break;
            case "exit":
                Destroy(this.gameObject);
                break;
            default:
                break;
        }

    }
    #endregion

    private void Update()
    {
        // Clearing the guard each frame lets a gift react again on a later frame, but never twice
        // within one frame.
        isBlockChange = false;
    }

    /// <summary>
    /// Applies one hit. For books the argument n is overwritten with BookPower, and no other branch
    /// reads it.
    /// </summary>
    public void ClearBlock(int n)
    {
        // isBook is checked first, so m_itemManager is not read for books that SetStone already
        // marked.
        if (isBook || m_itemManager.ItemType == M_ItemType.Book)
        {
            // Book hits walk BookPower down. A Book3 starts at 2, shows _bookSpr[1] on the first
            // hit and _bookSpr[0] on the second, and is counted on the third, ending at -1. Later
            // hits match no case and only lower BookPower further.
            n = BookPower;
            SpriteRenderer book = transform.Find("Item").GetComponent<SpriteRenderer>();
            GameObject breakEffect = null;
            switch (n)
            {
                case 2:
                    book.sprite = Vals.Inst._bookSpr[1];
                    breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.BookBreak_Normal, transform.position, Quaternion.identity).gameObject;
                    breakEffect.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "mianhuatang3_tuichang", false);
                    break;
                case 1:
                    book.sprite = Vals.Inst._bookSpr[0];
                    breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.BookBreak_Normal, transform.position, Quaternion.identity).gameObject;
                    breakEffect.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "mianhuatang2_tuichang", false);
                    break;
                case 0:
                    // On the final hit, a white square task is counted once. The book is then
                    // destroyed after 0.01 s unless the level still needs books of its kind (plain
                    // or colored). When there is no LevelManager, it is always destroyed.
                    if (!isAddData)
                    {
                        isAddData = true;
                        TaskSystem.GetInstance().AddDataInBuffer(ElementType.whiteSqure, 1);
                    }
                    LevelManager _LevelManager = LevelManager.Instance;
                    if (_LevelManager == null || 
                        (!_LevelManager.rNeedColletBook && !isBookColor) ||
                        (!_LevelManager.rNeedColletBookColor && isBookColor))
                    {
                        Common_Expand.delayCall(this, () =>
                        {
                            Destroy(this.gameObject);
                        }, 0.01f);
                    }
                    break;
            }
            BookPower--;
        }
        else if (m_itemManager.ItemType == M_ItemType.SantaGift)
        {
            // Same-frame guard. Otherwise the gift replays its one-shot animation and returns to
            // its loop.
            if (isBlockChange) return; ;

            isBlockChange = true;
            Debug.Log("圣诞礼物状态： 吐一个@" + Time.time);
            m_animation.AnimationState.SetAnimation(0, "hezi_3_TC", false);
            m_animation.AnimationState.AddAnimation(0, "hezi_3_XH", true, 0);
        }
        else if (m_itemManager.ItemType == M_ItemType.DeriveBox)
        {
            if (isBlockChange) return; ;
            // After the same-frame guard, the first hit counts an egg task once. It then stops the
            // idle chain through isDerived and plays the explosion with sorting order 120, after
            // which state_End destroys the object.
            if (!isAddData)
            {
                isAddData = true;
                TaskSystem.GetInstance().AddDataInBuffer(ElementType.egg, 1);
            }
            isBlockChange = true;
            isDerived = true;
            m_animation.AnimationState.SetAnimation(0, "baozha", false);
            m_animation.GetComponent<MeshRenderer>().sortingOrder = 120;
        }
        else if (m_itemManager.ItemType == M_ItemType.PearlShell)
        {
            // The first shell hit opens the shell and the next hit while open releases the pearl;
            // once the pearl is collected, further hits are ignored. isShellOpenStep records that
            // a hit happened, so the next ClosePearlShell does not close the shell.
            if (isPearlCollected)
            {
                return;
            }
            isShellOpenStep = true;
            if (isShellOpen)
            {
                isPearlCollected = true;
                // The exit animation is raised 50 in sorting order, and when it finishes,
                // state_End destroys the shell.
                m_animation.AnimationState.SetAnimation(0, "exit", false);
                MeshRenderer shellRenderer = m_animation.transform.GetComponent<MeshRenderer>();
                shellRenderer.sortingOrder += 50;
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_Start_Pearl);
            }
            else
            {
                isShellOpen = true;
                m_animation.AnimationState.SetAnimation(0, "open", false);
            }
        }
        else if (m_itemManager.ItemType == M_ItemType.Item_Hen)
        {
            // Plays the trigger once, then loops a waiting animation until BearEggs makes the hen
            // take off.
            m_animation.AnimationState.SetAnimation(0, "0_dengqifei_chufa", false);
            m_animation.AnimationState.AddAnimation(0, "0_dengqifei", true, 0);
        }
        else if (m_itemManager.ItemType == M_ItemType.IceCream)
        {
            // Restores the random speed given in SetStone and loops deng.
            m_animation.timeScale = 1f;
            m_animation.state.SetAnimation(0, "deng", true);
        }
        else if (m_itemManager.ItemType == M_ItemType.Stone_G)
        {
            // Colored stones break in one hit. A pooled color break effect plays the animation for
            // that color, and the stone is destroyed at once.
            Transform breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak_Color, transform.position, Quaternion.identity);
            breakEffect.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "shitou_tuichang_lv", false);
            Destroy(this.gameObject);
        }
        else if (m_itemManager.ItemType == M_ItemType.Stone_Y)
        {
            Transform breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak_Color, transform.position, Quaternion.identity);
            breakEffect.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "shitou_tuichang_huang", false);
            Destroy(this.gameObject);
        }
        else if (m_itemManager.ItemType == M_ItemType.Stone_B)
        {
            Transform breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak_Color, transform.position, Quaternion.identity);
            breakEffect.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "shitou_tuichang_lan", false);
            Destroy(this.gameObject);
        }
        else if (m_itemManager.ItemType == M_ItemType.Stone_R)
        {
            Transform breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak_Color, transform.position, Quaternion.identity);
            breakEffect.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "shitou_tuichang_hong", false);
            Destroy(this.gameObject);
        }
        else if (m_itemManager.ItemType == M_ItemType.Stone_V)
        {
            Transform breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak_Color, transform.position, Quaternion.identity);
            breakEffect.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "shitou_tuichang_zi", false);
            Destroy(this.gameObject);
        }
        else if (m_itemManager.ItemType == M_ItemType.Stone_O)
        {
            Transform breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak_Color, transform.position, Quaternion.identity);
            breakEffect.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "shitou_tuichang_cheng", false);
            Destroy(this.gameObject);
        }
        else
        {
            // Ordinary block: every hit spawns the break effect. The sprite steps down through
            // m_sprites until SpriteIndex falls below zero, and then the block is destroyed.
            Transform breakEffect = PoolMaster.GetInstance().SpawnItem(PoolType.StoneBreak, transform.position, Quaternion.identity);
            breakEffect.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "qiaokeli_tuichang", false);
            SpriteIndex--;
            if (SpriteIndex < 0)
            {
                Destroy(this.gameObject);
            }
            else
            {

                m_ImageSprite.sprite = m_sprites[SpriteIndex];
            }
        }

    }

    private void State_Complete(TrackEntry trackEntry)
    {
        // For shells and hens this runs alongside state_End, because SetStone adds both handlers
        // to Complete.
        switch (trackEntry.ToString())
        {
            // Open and close settle into their wait loops unless the pearl has already been
            // collected.
            case "open":
                if (isPearlCollected) return;
                m_animation.AnimationState.SetAnimation(0, "open_wait", true);

                break;
            case "close":
                if (isPearlCollected) return;
                m_animation.AnimationState.SetAnimation(0, "close_wait", true);
                break;
            // When take-off is done, the flying animation loops and the fly effect starts toward
            // EggBearPos.
            case "1_qifei":
                m_animation.AnimationState.SetAnimation(0, "2_feifeifei", true);
                MoveEffectManager.Instance.HenFlyEffect(this, EggBearPos);
                break;
            default:
                break;
        }
    }

    public void SantaGiftPCing()
    {
        // Reopens the gift box by resetting its counters and playing hezi_1_TC, which state_End
        // follows with the hezi_3_XH loop.
        SantaGiftCollect = 1;
        isOpenGift = false;
        m_animation.AnimationState.SetAnimation(0, "hezi_1_TC", false);
    }

    public void SetStone(M_SquareState state, bool isStart = false)
    {

        // Assigns m_animation from the Item child and adds the shared event and complete handlers.
        m_animation = transform.Find("Item").GetComponent<SkeletonAnimation>();
        if (m_animation != null)
        {
            m_animation.state.Complete += state_End;
            m_animation.state.Event += state_Event;

        }

        // Square states above 20 are items drawn by the Item child. Lower states are ordinary
        // blocks that use the Image child's sprite.
        if ((int)state > 20)
        {
            SpriteRenderer spriteRenderer = transform.Find("Item").GetComponent<SpriteRenderer>();
            switch (state)
            {
                // Book1, Book2 and Book3 start at BookPower 0, 1 and 2 and show the sprite with
                // the same index.
                case M_SquareState.Book1:
                    BookPower = 0;
                    isBook = true;
                    spriteRenderer.sprite = Vals.Inst._bookSpr[0];
                    break;
                case M_SquareState.Book2:
                    BookPower = 1;
                    isBook = true;
                    spriteRenderer.sprite = Vals.Inst._bookSpr[1];
                    break;
                case M_SquareState.Book3:
                    BookPower = 2;
                    isBook = true;
                    spriteRenderer.sprite = Vals.Inst._bookSpr[2];
                    break;
                case M_SquareState.DeriveBox:
                    // Starts the idle breathing chain.
                    DeriveLoop();
                    break;
                case M_SquareState.PearlShell:
                    // Shells and hens also need State_Complete for their follow-up animations.
                    m_animation.state.Complete += State_Complete;
                    break;
                case M_SquareState.Item_Hen:
                    m_animation.state.Complete += State_Complete;
                    break;
                case M_SquareState.IceCream:
                    // Each ice cream gets a random speed between 0.9 and 1.2, so they do not all
                    // animate at the same rate. ClearBlock restores the speed to 1.
                    m_animation.timeScale = UnityEngine.Random.Range(0.9f, 1.2f);
                    break;
                // Colored books take one hit and keep whatever sprite the Item child already has.
                case M_SquareState.Book_B:
                    BookPower = 0;
                    isBook = true;
                    isBookColor = true;
                    break;
                case M_SquareState.Book_R:
                    BookPower = 0;
                    isBook = true;
                    isBookColor = true;
                    break;
                case M_SquareState.Book_G:
                    BookPower = 0;
                    isBook = true;
                    isBookColor = true;
                    break;
                case M_SquareState.Book_O:
                    BookPower = 0;
                    isBook = true;
                    isBookColor = true;
                    break;
                case M_SquareState.Book_V:
                    BookPower = 0;
                    isBook = true;
                    isBookColor = true;
                    break;
                case M_SquareState.Book_Y:
                    BookPower = 0;
                    isBook = true;
                    isBookColor = true;
                    break;
                default:
                    break;
            }
        }
        else
        {
            m_item = transform.Find("Item").gameObject;
            m_image = transform.Find("Image").gameObject;
            m_ImageSprite = m_image.GetComponent<SpriteRenderer>();

            // Block1 and Block2 start lower, and any other state keeps the default index 2.
            switch (state)
            {
                case M_SquareState.Block1:
                    SpriteIndex = 0;
                    break;
                case M_SquareState.Block2:
                    SpriteIndex = 1;
                    break;
            }

            m_image.SetActive(true);
            // m_sprites needs an entry at SpriteIndex.
            m_ImageSprite.sprite = m_sprites[SpriteIndex];
        }

    }

    void DeriveLoop()
    {
        // Plays huxi once every 3 to 5 seconds and schedules itself again through delayCall, until
        // a hit sets isDerived.
        Common_Expand.delayCall(this, () =>
        {
            if (isDerived) return;
            m_animation.AnimationState.SetAnimation(0, "huxi", false);
            DeriveLoop();
        }, UnityEngine.Random.Range(3f, 5f));

    }

    public void ClosePearlShell()
    {
        if (isPearlCollected) return;
        // If the shell was hit since the last call, this only clears the flag, so a shell that was
        // just opened stays open. Otherwise an open shell plays close.
        if (isShellOpenStep)
        { 
            isShellOpenStep = false; 
        }
        else if (isShellOpen)
        {
            m_animation.AnimationState.SetAnimation(0, "close", false);
            isShellOpen = false;
        }
    }

    public void BearEggs(float waitTime)
    {
        // After waitTime seconds, plays the take-off animation, starts the egg effect and raises
        // the mesh sorting order to 150.
        Common_Expand.delayCall(this, () =>
        {
            m_animation.AnimationState.SetAnimation(0, "1_qifei", false);
            MoveEffectManager.Instance.HensBearEgg(this);
            GetComponentInChildren<MeshRenderer>().sortingOrder = 150;
        }, waitTime);
    }
    public void SetEggBearPos(Vector2 Pos)
    {
        // Must be set before the take-off animation completes, because State_Complete reads it
        // then.
        EggBearPos = Pos;
    }

    public void Land()
    {
        // Plays the landing once, then loops wait.
        m_animation.AnimationState.SetAnimation(0, "3_jiangluo", false);
        m_animation.AnimationState.AddAnimation(0, "wait", true, 0);
    }

    public void IceCreamBlast()
    {
        // Plays chufa once, then returns to the huxi loop.
        m_animation.AnimationState.SetAnimation(0, "chufa", false);
        m_animation.AnimationState.AddAnimation(0, "huxi", true, 0);
    }
    #region 鼠标操作
    private void OnMouseUp()
    {
        // Clicks count only while gameplay is in the tool-use state.
        if(M_GamePlay.Instance.m_gameState == M_GameState.useTools)
        {
            M_GamePlay.Instance.ClickUp(transform.gameObject);
        }
    }
    #endregion
}
