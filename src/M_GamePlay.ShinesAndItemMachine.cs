/*
 * Runs the five-match blast and builds board items from numeric level IDs. FiveMarchShine
 * schedules its stages with delays: a distance-timed shine over every non-empty square, an
 * explosion effect on each item of the matching color, then block cleaning, one shared smash and
 * the removal of those items. It tracks progress in the shared counters fiveMarchCount and
 * explosionCount. GetAnimationName builds effect animation names from a type prefix and a color
 * suffix. DeriveARandomItem, ItemMachineCreateItem and TryCreateASquareItem decode item IDs:
 * values under 1000 are square or special codes, and values of 1000 and above pack an item type
 * and color. Two of them write results into the ItemPool and FloorPool grids and update counters
 * on m_leveManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     这个脚本主要控制游戏局内的一切呈现表现，包括：
///     游戏界面UI——缩放，位置
///     元件区域的呈现——一些元件的生成时间，瞬移生成
/// </summary>
public partial class M_GamePlay : MonoBehaviour
{
    /// <summary>
    ///     由5连引起的特殊效果
    ///     1.生成混乱的爆炸高光效果
    ///     2.消去高光元件
    /// </summary>
    /// <param name="pos">5连产生的位置</param>
    /// <param name="m_color">5连产生元件的颜色，Multy表示所有颜色都被闪耀</param>
    /// <param name="index">数字，如果传入的数字为特定值，则执行对应方法</param>
    public void FiveMarchShine(Vector2 pos, M_ItemColor m_color = M_ItemColor.Color_B, int index = 1050)
    {
        // An index of 1000 takes one extra off fiveMarchCount, on top of the decrement at the end
        // of the method, so such a call lowers the counter by two in total.
        if (index == 1000)
        {
            fiveMarchCount--;
        }

        m_moveEffectManager.checkSquare(pos, false);
        //遍历方格棋盘
        for (var n = 0; n < 9; n++)
        {
            // Each non-empty square shines after its grid distance from pos divided by 10 seconds.
            // For example, a square at (4,4) with pos (0,0) is about 5.66 cells away and shines
            // after about 0.57 s, so the light spreads outward as a ring.
            for (var m = 0; m < 9; m++)
            {
                //给非停止状态的方块播放光圈
                if (FloorPool[n, m].SquareState != M_SquareState.Empty)
                {
                    //获取方块位置
                    Vector2 index1 = new Vector2(n, m);
                    // The delegate keeps the square reference taken here rather than reading
                    // FloorPool again when the delay ends.
                    var m_square = FloorPool[n, m];
                    //按距离延时播放光圈动画
                    //依照消去元件的颜色，作为光圈动画的颜色
                    Common_Expand.delayCall(this, delegate { m_square.FloorShine(m_color); },
                        (index1 - pos).magnitude / 10);
                }
            }
        }

        // waitTime ends up as the largest explosion delay among the matched items. Block cleaning
        // (+1 s), the smash (+1.05 s) and removal (+1.2 s) are all offset from it, so they start
        // after the last explosion. If nothing matches, it stays 0.
        float waitTime = 0;
        //用来存储5连消去元件的类型，用来检测类型
        ArrayList m_checkPairs = new ArrayList();

        // AddMoveTerms in the loop below fills m_moveTerms. FiveMarchExplosion receives it only
        // after waitTime + 1.05 s, and it gets the list as it stands at that moment.
        m_moveTerms.Clear();
        //遍历存储的由于5连效果产生的爆炸消去位置列表
        for (var i = 0; i < m_FiveMarchMultyExploList.Count; i++)
        {
            // Positions are stored boxed in an ArrayList, so they are cast back to Vector2. The x
            // and y floats are then truncated to int to index the grid.
            Vector2 m_posIndex = (Vector2) m_FiveMarchMultyExploList[i];
            GameObject m_item = ItemPool[(int) m_posIndex.x, (int) m_posIndex.y];

            // Empty cells are skipped here. The second pass below removes them from the list.
            if (m_item == null)
            {
                continue;
            }

            //取决于5连是什么颜色，比如蓝色的5连只消去蓝色的元件，Multy会消除所有颜色元件
            if (m_item.GetComponent<ItemManager>().m_Color != m_color && m_color != M_ItemColor.Color_Multy)
            {
                // A Color_Multy blast lets every item through. Any other color passes only items
                // of that same color.
                continue;
            }

            //按距离计算的爆炸延时
            float exploTime = (m_posIndex - pos).magnitude / 10;
            //消去效果结束的总延时
            if (waitTime < exploTime)
            {
                waitTime = exploTime;
            }

            //存储5连消去元件的位置、类型和颜色
            ArrayList paramArr = new ArrayList();
            // Each entry holds the grid position, the item type and the color, in that order.
            // checkCleanBlock receives the whole collection one second after the last explosion.
            paramArr.Add(m_posIndex);
            paramArr.Add(m_item.GetComponent<ItemManager>().ItemType);
            paramArr.Add(m_item.GetComponent<ItemManager>().m_Color);
            if (!m_checkPairs.Contains(paramArr))
            {
                m_checkPairs.Add(paramArr);
            }

            //发送移动指令，5连类型为3
            AddMoveTerms(m_posIndex, 1f, .5f, 3);
            //发送消去效果的延时操作，为exploTime爆炸延时时间
            Common_Expand.delayCall(this, delegate
            {
                //播放音效-5连爆炸·儿
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_ER);
                // The sound plays before this check, so it still plays when the item is gone.
                // m_item is declared inside the loop, so each delegate tests its own item, and
                // Unity's == reports a destroyed object as null.
                if (m_item == null)
                {
                    return;
                }
                //生成元件爆炸特效
                Transform eff = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect,
                    m_item.transform.position, Quaternion.identity);

                // For example, a Color_B blast yields "5xiao_guang_lan" for the effect.
                eff.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_color, AnimationType.BaoZha_5_Guang), false);
                //重置元件
                m_item = resetFiveMarchExplosionItems(index, m_posIndex);
                // Null when another blast set off meanwhile has already taken the cell.
                if (m_item == null)
                {
                    return;
                }
                //m_item上执行移动
                m_item.GetComponent<ItemManager>().StartFiveMarchPunch(
                    FloorPool[(int) m_posIndex.x, (int) m_posIndex.y].SquareState_Top == M_SquareState.Lock1);
            }, exploTime);
        }

        //在消去效果结束1秒后清除周围的障碍
        Common_Expand.delayCall(this, delegate { m_moveEffectManager.checkCleanBlock(m_checkPairs, pos, false); },
            waitTime + 1);

        //启用存储的5连列表，开始爆炸
        var isGenerate = true;
        // The second pass walks the list from the end because entries are removed inside the loop.
        // Going backwards keeps the indices that remain valid.
        var m_fiveMarchMultyExploCount = m_FiveMarchMultyExploList.Count;
        while (m_fiveMarchMultyExploCount > 0)
        {
            m_fiveMarchMultyExploCount--;
            Vector2 m_posIndex = (Vector2) m_FiveMarchMultyExploList[m_fiveMarchMultyExploCount];

            // This reads the grid again instead of reusing the first loop's items. Later delegates
            // use the item captured here, not any replacement made by
            // resetFiveMarchExplosionItems.
            var m_item = ItemPool[(int) m_posIndex.x, (int) m_posIndex.y];

            if (m_item == null)
            {
                // Empty cells are dropped from the list for good.
                m_FiveMarchMultyExploList.Remove(m_posIndex);
                continue;
            }

            //同样检测颜色和Multy，保证只消灭对应颜色的元件
            if (m_color != M_ItemColor.Color_Multy && m_item.GetComponent<ItemManager>().m_Color != m_color)
            {
                // Items of another color are skipped without removal, so their positions stay in
                // m_FiveMarchMultyExploList after this call returns.
                continue;
            }

            // Each matched item adds one to explosionCount here. That count is taken back 0.5 s
            // after the item's removal step runs.
            explosionCount++;

            //只在第一次时执行
            if (isGenerate)
            {
                // The flag makes the smash sound and FiveMarchExplosion get scheduled once per
                // call, and only if at least one item matched. They fire at waitTime + 1.05 s,
                // between block cleaning at +1 s and removal at +1.2 s.
                isGenerate = false;
                Common_Expand.delayCall(this, delegate
                {
                    //播放音效-5连爆炸·砸
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_Bomb);
                    m_moveEffectManager.FiveMarchExplosion(m_moveTerms);
                }, waitTime + 1.05f);
            }

            // Removal runs at waitTime + 1.2 s. The chain check reads ItemPool at that moment,
            // because the cell may by then hold the item returned by resetFiveMarchExplosionItems.
            Common_Expand.delayCall(this, delegate
            {
                //检测数组中的元件是否是联爆元件并执行指令
                if (m_marchManager.checkMultyExplosion(ItemPool[(int) m_posIndex.x, (int) m_posIndex.y],
                        m_posIndex).Count > 0)
                {
                    // A non-empty result from checkMultyExplosion adds one more to explosionCount
                    // and starts doMultyExplosion. This method has no matching decrement for that
                    // extra count.
                    explosionCount++;
                    doMultyExplosion();
                }

                // The item is removed only when tryCleanLock returns false. If the call returns
                // true, the item stays in place and the cell's lock is handled instead.
                if (m_item != null && !m_moveEffectManager.tryCleanLock(m_posIndex))
                {
                    var default_StimulateDirection = 1;
                    // Columns 0 to 4 get direction 1 and columns 5 to 8 get -1. For example, x = 6
                    // gives -1.
                    if (m_posIndex.x > 4)
                    {
                        default_StimulateDirection = -1;
                    }

                    m_moveEffectManager.removeItem(m_item, m_posIndex, default_StimulateDirection, true, true);
                    // Only Normal items clear their grid cell. Other types keep their ItemPool
                    // reference after removeItem.
                    if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
                    {
                        ItemPool[(int) m_posIndex.x, (int) m_posIndex.y] = null;
                    }
                }

                //延时减少爆炸计数
                Common_Expand.delayCall(this, delegate
                {
                    // The half-second delay keeps explosionCount raised a little past the removal
                    // step.
                    explosionCount--;
                }, .5f);
            }, waitTime + 1.2f);
            // The position leaves the list once its removal is scheduled, whether or not the
            // removal later succeeds.
            m_FiveMarchMultyExploList.Remove(m_posIndex);
        }

        // Both counters drop here as soon as the stages are scheduled, before any delayed step has
        // run.
        fiveMarchCount--;
        explosionCount--;
    }

    /// <summary>
    /// 根据传值获取动画名称
    /// </summary>
    /// <param name="m_color"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private string GetAnimationName(M_ItemColor m_color, AnimationType type)
    {
        // The name is a prefix chosen by type plus a suffix chosen by color. For example,
        // BaoZha_Lie_X3 with Color_G gives "lie_baozha_lv2". A type not listed leaves the prefix
        // empty, so only the suffix is returned.
        string str = string.Empty;
        switch (type)
        {
            case AnimationType.BaoZha_Lie:
                str = "lie_baozha";
                break;
            case AnimationType.BaoZha_Cross:
                str = "L_baozha";
                break;
            case AnimationType.BaoZha_Lie_X3:
                str = "lie_baozha";
                break;
            case AnimationType.BaoZha_5:
                str = "5_baozha";
                break;
            case AnimationType.BaoZha_5_Guang:
                str = "5xiao_guang";
                break;
            default:
                break;
        }

        // Color_Bless and Color_R share "_hong", and Color_Multy reuses the "_huang" suffix of
        // Color_Y.
        switch (m_color)
        {
            case M_ItemColor.Color_B:
                str += "_lan";
                break;
            case M_ItemColor.Color_Bless:
                str += "_hong";
                break;
            case M_ItemColor.Color_G:
                str += "_lv";
                break;
            case M_ItemColor.Color_O:
                str += "_cheng";
                break;
            case M_ItemColor.Color_R:
                str += "_hong";
                break;
            case M_ItemColor.Color_V:
                str += "_zi";
                break;
            case M_ItemColor.Color_Y:
                str += "_huang";
                break;
            case M_ItemColor.Color_Multy:
                str += "_huang";
                break;
            default:
                // A color not listed returns the bare prefix, with no suffix and without the "2"
                // even for BaoZha_Lie_X3.
                return str;
        }

        // BaoZha_Lie_X3 has the same prefix as BaoZha_Lie, so the trailing "2" is what sets its
        // name apart.
        if (type == AnimationType.BaoZha_Lie_X3)
        {
            str +=  "2";
        }

        return str;
    }

    /// <summary>
    /// Unity calls this when the application gains or loses focus. Only regaining focus stops the
    /// hint animation.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
            stopHintAnimation();
    }

    /// <summary>
    ///     生成一个全新的随机元件
    /// </summary>
    public void DeriveARandomItem(int X, int Y)
    {
        Debug.Log("生成一个随机元件！");
        var newItemID = m_leveManager.GetDeriveItemID();
        // An ID of 0 means no item could be picked. The cell is set to null in ItemPool and
        // nothing is created.
        if (newItemID == 0)
        {
            Debug.LogError("未获取到正确ID，不生成新元件");
            ItemPool[X, Y] = null;
            return;
        }

        Debug.Log("新元件ID：" + newItemID);
        // IDs under 1000 are square states. The upper floor state is set first, then
        // TryCreateASquareItem builds the matching object with isStart false.
        if (newItemID < 1000)
        {
            FloorPool[X, Y].setState_Upper((M_SquareState)newItemID);
            TryCreateASquareItem(newItemID, X, Y, false);
        }
        else
        {
            // After % 1000, the tens and higher digits give the item type and the units digit
            // gives the color index plus one. For example, 1042 gives 42, which is type
            // (M_ItemType)4 with color index 1. 1030 gives color -1, which is then replaced by a
            // random color.
            newItemID %= 1000;

            var m_type = (M_ItemType) (newItemID / 10);
            var m_color = newItemID % 10 - 1;
            // Every item made here is created with a wait time of zero.
            float waitTime = 0;

            if (m_color < 0)
            {
                m_color = m_leveManager.RandomItemColor();
            }

            Debug.Log(newItemID + "=>" + m_color);
            // Types not listed here create nothing, and the ItemPool cell is left untouched.
            switch (m_type)
            {
                case M_ItemType.Normal:
                    CreateANewItemInStart(m_leveManager.CertainItem(m_color), X, Y, waitTime);
                    break;
                case M_ItemType.FiveMarch:
                    // FiveMarch ignores the decoded color and always uses m_MultyItems[1].
                    CreateANewItemInStart(m_MultyItems[1], X, Y, waitTime);
                    break;
                case M_ItemType.CrossMarch:
                    GameObject a = CreateANewItemInStart(m_MultyItems[3], X, Y, waitTime);
                    // The color is stored as the decoded index plus one, so index 0 becomes
                    // (M_ItemColor)1. setSprite is called after the color changes.
                    a.GetComponent<ItemManager>().m_Color = (M_ItemColor) (m_color + 1);
                    a.GetComponent<ItemManager>().setSprite();
                    break;
                case M_ItemType.FourMarch_Column:
                    var newItem_2 = CreateANewItemInStart(m_leveManager.CertainItem(m_color), X, Y, waitTime);
                    var itemmanager_2 = newItem_2.GetComponent<ItemManager>();
                    itemmanager_2.ItemType = M_ItemType.FourMarch_Column;
                    // Column items use sprite slot 1 and Row items use slot 0. The sprite is
                    // swapped only when that slot is set, and CreateFourMatchItem runs either way.
                    if (itemmanager_2.m_newSprChange[1] != null)
                    {
                        itemmanager_2.m_spriteRenderer.sprite = itemmanager_2.m_newSprChange[1];
                    }

                    itemmanager_2.CreateFourMatchItem(M_ItemType.FourMarch_Column);
                    break;
                case M_ItemType.FourMarch_Row:
                    var newItem_3 = CreateANewItemInStart(m_leveManager.CertainItem(m_color), X, Y, waitTime);
                    var itemmanager_3 = newItem_3.GetComponent<ItemManager>();
                    itemmanager_3.ItemType = M_ItemType.FourMarch_Row;
                    if (itemmanager_3.m_newSprChange[0] != null)
                    {
                        itemmanager_3.m_spriteRenderer.sprite = itemmanager_3.m_newSprChange[0];
                    }

                    itemmanager_3.CreateFourMatchItem(M_ItemType.FourMarch_Row);
                    break;
            }
        }
    }

    /// <summary>
    /// Decodes IDs the same way as DeriveARandomItem, but instantiates at the world origin with no
    /// parent and never touches ItemPool or FloorPool. It returns the new object, or null for any
    /// ID the branches do not handle, so the caller must place it.
    /// </summary>
    private GameObject ItemMachineCreateItem(int newItemID)
    {
        GameObject newItem = null;
        if (newItemID < 1000)
        {
            if (newItemID == 27)
            {
                // Reaching ID 27 turns the bomb-box mode on for the level. Every bomb box made
                // also raises BombsInLevel by one.
                if (m_leveManager.isMod_BombBox == false)
                {
                    m_leveManager.isMod_BombBox = true;
                }
                newItem = GameObject.Instantiate(m_Blocks[4], Vector3.zero, Quaternion.identity);
                newItem.GetComponent<ItemManager>().SetBombBox(m_leveManager.BombStepInLevel, true);
                newItem.GetComponent<StoneManager>().SetStone(M_SquareState.BombBox);

                m_leveManager.BombsInLevel++;
            }
            else if (newItemID == 15)
            {
                newItem = GameObject.Instantiate(m_SpecialItems[0], Vector3.zero, Quaternion.identity);
                newItem.GetComponent<ItemManager>().setSpecialAnim(M_SpecialAnim.Pumpking);

                // slot is the first of the three collection entries equal to Specail_P, and 0 if
                // none is. It picks which SpecialNeeds entry goes down and the color, which is the
                // enum value slot steps after Color_specail_Pos1.
                var slot = 0;
                for (var num = 0; num < 3; num++)
                {
                    if (m_leveManager.m_Collections[num] == Collections.Specail_P)
                    {
                        slot = num;
                        break;
                    }
                }

                m_leveManager.SpecialNeeds[slot]--;

                m_leveManager.m_specailItemInGame++;
                newItem.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos1 + slot;
            }
            else if (newItemID == 35)
            {
                Debug.Log("生成随机元件");
                newItem = GameObject.Instantiate(m_SpecialItems[3], Vector3.zero, Quaternion.identity);
                newItem.GetComponent<StoneManager>().SetStone(M_SquareState.DeriveBox);
            }
            else if (newItemID == 39)
            {
                newItem = GameObject.Instantiate(m_SpecialItems[7], Vector3.zero, Quaternion.identity);
                var itemManager =
                    newItem.GetComponent<ItemManager>();
                CookieClowns.Add(itemManager);
                var slot = 0;
                // Slots 0 and 2 are tested directly. Any other case falls to slot 1 without
                // checking that slot holds CookieClown.
                if (m_leveManager.m_Collections[0] == Collections.CookieClown)
                {
                    itemManager.m_Color = M_ItemColor.Color_specail_Pos1;
                }
                else if (m_leveManager.m_Collections[2] == Collections.CookieClown)
                {
                    itemManager.m_Color = M_ItemColor.Color_specail_Pos3;
                    slot = 2;
                }
                else
                {
                    itemManager.m_Color = M_ItemColor.Color_specail_Pos2;
                    slot = 1;
                }

                m_leveManager.SpecialNeeds[slot]--;
                m_leveManager.m_specailItemInGame++;
            }
        }
        else
        {
            // Same type-and-color decoding as DeriveARandomItem, including a random color when the
            // units digit is 0.
            newItemID %= 1000;
            var m_type = (M_ItemType) (newItemID / 10);
            var m_color = newItemID % 10 - 1;

            if (m_color < 0)
            {
                m_color = m_leveManager.RandomItemColor();
            }

            switch (m_type)
            {
                case M_ItemType.Normal:
                    newItem = GameObject.Instantiate(m_leveManager.CertainItem(m_color), Vector3.zero,
                        Quaternion.identity);
                    break;
                case M_ItemType.FiveMarch:
                    newItem = GameObject.Instantiate(m_MultyItems[1], Vector3.zero, Quaternion.identity);
                    break;
                case M_ItemType.CrossMarch:
                    newItem = GameObject.Instantiate(m_MultyItems[3], Vector3.zero, Quaternion.identity);
                    newItem.GetComponent<ItemManager>().m_Color = (M_ItemColor) (m_color + 1);
                    newItem.GetComponent<ItemManager>().setSprite();
                    break;
                case M_ItemType.FourMarch_Column:
                    newItem = GameObject.Instantiate(m_leveManager.CertainItem(m_color), Vector3.zero,
                        Quaternion.identity);
                    var itemManager_1 = newItem.GetComponent<ItemManager>();
                    itemManager_1.ItemType = M_ItemType.FourMarch_Column;
                    if (itemManager_1.m_newSprChange[1] != null)
                    {
                        itemManager_1.m_spriteRenderer.sprite = itemManager_1.m_newSprChange[1];
                    }

                    itemManager_1.CreateFourMatchItem(M_ItemType.FourMarch_Column);
                    break;
                case M_ItemType.FourMarch_Row:
                    newItem = GameObject.Instantiate(m_leveManager.CertainItem(m_color), Vector3.zero,
                        Quaternion.identity);
                    var itemManager_2 = newItem.GetComponent<ItemManager>();
                    itemManager_2.ItemType = M_ItemType.FourMarch_Row;
                    if (itemManager_2.m_newSprChange[0] != null)
                    {
                        itemManager_2.m_spriteRenderer.sprite = itemManager_2.m_newSprChange[0];
                    }

                    itemManager_2.CreateFourMatchItem(M_ItemType.FourMarch_Row);
                    break;
            }
        }

        return newItem;
    }

    /// <summary>
    /// 根据层级id在格子上生成对应元件</summary>
    /// <param name="mapIndex_Up">层级id</param>
    /// <param name="j">循环次数i</param>
    /// <param name="i">循环次数j</param>
    /// <param name="isStart">是否启用时间判定</param>
    private void TryCreateASquareItem(int mapIndex_Up, int j, int i, bool isStart)
    {
        // Since && binds before ||, this covers IDs 2 to 4 and 22 to 24. IDs below 20 use
        // m_Blocks[0] and the others use m_Blocks[2]. The grid is centered on column and row 4, so
        // j = 0 gives x = -4 * UnitScale.
        if (mapIndex_Up > 1 && mapIndex_Up < 5 || mapIndex_Up > 21 && mapIndex_Up < 25)
        {
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);

            //小于20使用0号，否则使用2号
            GameObject g2 = GameObject.Instantiate(m_Blocks[mapIndex_Up < 20 ? 0 : 2], Vector3.zero, Quaternion.identity);
            // The parent is set before localPosition because localPosition is measured relative to
            // the parent.
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            // The row index i is passed to SetItemLayer for each placed object.
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        //为BOSS关使用
        else if (mapIndex_Up == 11)
        {
            // ID 11 only records the boss center, shifted by one on both axes, and places nothing
            // in ItemPool.
            m_BossCenter = new Vector2(j + 1, i + 1);
        }
        else if (mapIndex_Up == 26)
        {
            if (m_leveManager.isMod_SantaGift == false)
            {
                m_leveManager.isMod_SantaGift = true;
            }

            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);

            GameObject g2 = GameObject.Instantiate(m_Blocks[3], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone(M_SquareState.SantaGift);
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 27)
        {
            if (m_leveManager.isMod_BombBox == false)
            {
                m_leveManager.isMod_BombBox = true;
            }

            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_Blocks[4], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            // Here the second SetBombBox argument is !isStart, while ItemMachineCreateItem always
            // passes true.
            g2.GetComponent<ItemManager>().SetBombBox(m_leveManager.BombStepInLevel, !isStart);
            g2.GetComponent<StoneManager>().SetStone(M_SquareState.BombBox);

            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
            //炸弹数量
            m_leveManager.BombsInLevel++;
        }
        //南瓜
        else if (mapIndex_Up == 15)
        {
            // Pumpkins use the same slot search and counter updates as in ItemMachineCreateItem,
            // and are placed directly into the grid.
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_SpecialItems[0], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<ItemManager>().setSpecialAnim(M_SpecialAnim.Pumpking);
            var slot = 0;
            for (var num = 0; num < 3; num++)
            {
                if (m_leveManager.m_Collections[num] == Collections.Specail_P)
                {
                    slot = num;
                    break;
                }
            }

            m_leveManager.SpecialNeeds[slot]--;
            m_leveManager.m_specailItemInGame++;
            g2.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos1 + slot;
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 115)
        {
            // ID 115 updates the pumpkin counters without spawning anything. ID 139 does the same
            // for CookieClown.
            var slot = 0;
            for (var num = 0; num < 3; num++)
            {
                if (m_leveManager.m_Collections[num] == Collections.Specail_P)
                {
                    slot = num;
                    break;
                }
            }

            m_leveManager.SpecialNeeds[slot]--;
            m_leveManager.m_specailItemInGame += 1;
        }
        //小小丑
        else if (mapIndex_Up == 139)
        {
            var slot = 0;
            for (var num = 0; num < 3; num++)
            {
                if (m_leveManager.m_Collections[num] == Collections.CookieClown)
                {
                    slot = num;
                    break;
                }
            }

            m_leveManager.SpecialNeeds[slot]--;
            m_leveManager.m_specailItemInGame += 1;
        }
        else if (mapIndex_Up == 35)
        {
            Debug.Log("生成随机元件");
            // This and the following special items use CreateANewItemInStart with a random delay
            // of 0 to 0.5 s.
            GameObject g2 = CreateANewItemInStart(m_SpecialItems[3], j, i, Random.Range(0f, 0.5f));
            g2.GetComponent<StoneManager>().SetStone(M_SquareState.DeriveBox, false);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 36)
        {
            Debug.Log("生成姜饼狗");
            GameObject g2 = CreateANewItemInStart(m_SpecialItems[4], j, i, Random.Range(0f, 0.5f));
            ItemPool[j, i] = g2;
            // The cookie dog covers two cells. The item sits at (j, i), and a new floor goes at (j
            // + 1, i), placed at x = (j - 3) * UnitScale, one column to the right. The floor
            // prefab alternates with (i + j) % 2.
            GameObject myFloorPrefab = m_Floors[(i + j) % 2];
            GameObject g = GameObject.Instantiate(myFloorPrefab, Vector3.zero, Quaternion.identity);
            g.transform.localScale = g.transform.localScale;
            g.transform.SetParent(m_transform);
            g.GetComponent<RectTransform>().localPosition = new Vector2( //x轴
                (j - 3) * UnitScale,
                //y轴
                (i - 4) * UnitScale);

            // The floor in the right-hand cell is replaced, and its bottom state is read from the
            // 9-wide, row-major map_Bottom at index j + 1 + i * 9.
            FloorPool[j + 1, i] = g.GetComponent<SquareManager>();
            FloorPool[j + 1, i]
                .setState(M_SquareState.CookieDog, (M_SquareState)m_leveManager.map_Bottom[j + 1 + i * 9]);
            // m_preLoadPoses gets the right-hand cell and CookieDogPoses gets the dog's own cell.
            m_preLoadPoses.Add(new Vector2(j + 1, i));
            CookieDogPoses.Add(new Vector2(j, i));
            // The color follows the same slot checks as the cookie clown, but SpecialNeeds and
            // m_specailItemInGame are not changed here.
            if (m_leveManager.m_Collections[0] == Collections.CookieDog)
            {
                g2.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos1;
            }
            else if (m_leveManager.m_Collections[2] == Collections.CookieDog)
            {
                g2.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos3;
            }
            else
            {
                g2.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos2;
            }
        }
        //生成珍珠贝
        else if (mapIndex_Up == 37)
        {
            GameObject g2 = CreateANewItemInStart(m_SpecialItems[5], j, i, Random.Range(0f, 0.5f));
            // Each pearl shell's StoneManager is added to PearlShells as it is created.
            PearlShells.Add(g2.GetComponent<StoneManager>());

            g2.GetComponent<StoneManager>().SetStone(M_SquareState.PearlShell);
            ItemPool[j, i] = g2;
        }
        //生成小小丑
        else if (mapIndex_Up == 39)
        {
            GameObject g2 = CreateANewItemInStart(m_SpecialItems[7], j, i, Random.Range(0f, 0.5f));
            var itemManager = g2.GetComponent<ItemManager>();
            CookieClowns.Add(itemManager);
            var slot = 0;
            if (m_leveManager.m_Collections[0] == Collections.CookieClown)
            {
                itemManager.m_Color = M_ItemColor.Color_specail_Pos1;
            }
            else if (m_leveManager.m_Collections[2] == Collections.CookieClown)
            {
                itemManager.m_Color = M_ItemColor.Color_specail_Pos3;
                slot = 2;
            }
            else
            {
                itemManager.m_Color = M_ItemColor.Color_specail_Pos2;
                slot = 1;
            }

            m_leveManager.SpecialNeeds[slot]--;
            m_leveManager.m_specailItemInGame++;
            ItemPool[j, i] = g2;
        }
        //生成Hen龙障碍物
        else if (mapIndex_Up == 40)
        {
            // Reaching ID 40 turns the dragon mode on for the level.
            if (m_leveManager.isMod_Dragon == false)
            {
                m_leveManager.isMod_Dragon = true;
            }

            GameObject g2 = CreateANewItemInStart(m_SpecialItems[8], j, i, Random.Range(0f, 0.5f));
            g2.GetComponent<StoneManager>().SetStone(M_SquareState.Item_Hen);
            ItemPool[j, i] = g2;
        }
        //生成冰淇淋
        else if (mapIndex_Up == 44)
        {
            GameObject g2 = CreateANewItemInStart(m_SpecialItems[9], j, i, Random.Range(0f, 0.5f));
            g2.GetComponent<StoneManager>().SetStone(M_SquareState.IceCream);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 54)
        {
            // IDs 54 to 59 use m_Blocks[5] to m_Blocks[10], and 61 to 66 use m_Blocks[11] to
            // m_Blocks[16]. For example, 61 gives m_Blocks[11]. IDs matched by no branch create
            // nothing and leave ItemPool untouched.
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_Blocks[5], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 55)
        {
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_Blocks[6], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 56)
        {
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_Blocks[7], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 57)
        {
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_Blocks[8], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 58)
        {
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_Blocks[9], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 59)
        {
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_Blocks[10], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 61)
        {
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_Blocks[11], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 62)
        {
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_Blocks[12], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 63)
        {
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_Blocks[13], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 64)
        {
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_Blocks[14], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 65)
        {
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_Blocks[15], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
        else if (mapIndex_Up == 66)
        {
            var pos = new Vector3( //x轴
                (j - 4) * UnitScale,
                //y轴
                (i - 4) * UnitScale);
            GameObject g2 = GameObject.Instantiate(m_Blocks[16], Vector3.zero, Quaternion.identity);
            g2.transform.parent = m_transform;
            g2.transform.localPosition = pos;
            g2.GetComponent<StoneManager>().SetStone((M_SquareState)mapIndex_Up, isStart);
            M_Functions.SetItemLayer(g2, i);
            ItemPool[j, i] = g2;
        }
    }
}
