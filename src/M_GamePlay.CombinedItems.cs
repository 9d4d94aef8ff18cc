/*
 * Turns finished matches into special pieces and then sets off special pieces in chains on the
 * board held in ItemPool and FloorPool, which is indexed 0 to 8 on each axis. CreateMultyItems may
 * swap a matched piece for a new object or a cross piece, gives it a special ItemType based on
 * which creation list holds its position, and then drops that position from m_ItemPoint_All.
 * doMultyExplosion walks entries shaped as [position, move id, affected positions...], plays the
 * effect for each move id and schedules doMultyExplosionInList. doMultyExplosionInList clears the
 * affected cells, queues chained explosions for special pieces it reaches, and passes its removal
 * list to doMultyExplosionInList_Part2 for staggered removal. explosionCount is raised before each
 * delayed step and lowered when that step completes, so it stays above zero while explosions are
 * still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;
using DG.Tweening;

public partial class M_GamePlay : MonoBehaviour
{
    #region 组合元件部分

    /// <summary>
    /// Builds the cross piece at a board cell and writes it into ItemPool, replacing whatever
    /// reference was there. Every call also adds one TLBomb to the task buffer and plays the
    /// creation sound. The spawn point comes from the piece in the cell, or from the floor tile
    /// when the cell is empty, so FloorPool needs an entry for any cell passed in.
    /// </summary>
    public GameObject CreateCrossItem(Vector2 m_pos, M_ItemColor m_color)
    {
        taskSystem.AddDataInBuffer(ElementType.TLBomb, 1);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Cross);
        var m_CenterPos = Vector3.zero;
        // The position is rounded before use, e.g. (3.0001, 5.9999) reads cell (3, 6).
        if (ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] != null)
        {
            m_CenterPos = ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)].transform.position;
        }
        else
        {
            m_CenterPos = FloorPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)].transform.position;
        }

        //生成元件
        var m_Item = Instantiate(m_MultyItems[3], m_CenterPos, Quaternion.identity);
        // Parenting and the ItemPool write happen here, so a caller gets back an object that is
        // already registered on the board.
        m_Item.transform.SetParent(m_transform);
        ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = m_Item;
        var m_itemManage = m_Item.GetComponent<ItemManager>();
        m_itemManage.m_Color = m_color;
        m_itemManage.setSprite();
        return m_Item;
    }

    /// <summary>
    /// Coroutine that finishes a special piece at m_pos, where m_item is the matched piece at that
    /// spot. If isOrigMultyItem is true or the piece is already special, a new object replaces it
    /// before its type is set. A plain piece that is not the origin keeps its object and only has
    /// its type changed. The coroutine ends by removing m_pos from m_ItemPoint_All and lowering
    /// explosionCount after a short wait.
    /// </summary>
    public IEnumerator CreateMultyItems(Vector2 m_pos, GameObject m_item, bool isOrigMultyItem = false)
    {
        // The colour enum is treated as one-based here, because CertainItem below is given
        // ColorIndex - 1.
        var ColorIndex = (int) m_item.GetComponent<ItemManager>().m_Color; //取得颜色下标
        // Read before m_item is replaced, because the replacement is spawned at this value.
        var m_ItemPos = (Vector2) m_item.transform.localPosition;       
        // 等原来的元件生长特效播放完
        if (isOrigMultyItem)
        {
            yield return new WaitForSeconds(0.4f);
        }
        if (isOrigMultyItem || m_item.GetComponent<ItemManager>().ItemType != M_ItemType.Normal)
        {
            
            GameObject Item;
            //判断中心处是否有特殊元件被移走 然后在上面生成一个十字元件
            if (m_ItemPoint_CrossMarch.Contains(m_pos))
            {
                // CreateCrossItem already parents the object and writes ItemPool, and the lines
                // after this branch do both again for either branch.
                Item = CreateCrossItem(m_pos, m_item.GetComponent<ItemManager>().m_Color);
            }
            else
            {
                Item = Instantiate(m_leveManager.CertainItem(ColorIndex - 1), m_ItemPos, Quaternion.identity); //生成元件
            }
            Item.transform.parent = m_transform;
            if (m_item != null) //播放生成元件后的动画
            {
                // A SquareMarch piece goes to StartASquareMarch instead of being destroyed; any
                // other old piece is destroyed at once.
                if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.SquareMarch)
                {
                    m_moveEffectManager.StartASquareMarch(m_item, m_pos);
                }
                else
                {
                    Destroy(m_item);
                }
            }
            m_item = Item;
            // This uses a truncating cast, not RoundToInt; for whole-number grid positions both
            // give the same cell.
            ItemPool[(int) m_pos.x, (int) m_pos.y] = m_item;
            var isMoveAction = false;
            // isMoveAction is true only for five-match positions, and it is passed to convergeTo.
            if (m_ItemPoint_FiveMarch.Contains(m_pos))
            {
                isMoveAction = true;
            }
            // convergeTo gives back one count when the centre piece settles.
            explosionCount++;
            m_moveEffectManager.convergeTo(m_item, m_pos, m_pos, true, isMoveAction);

        }
        //判断是否属于特殊元件生成的位置
        if (m_ItemPoint_CrossMarch.Contains(m_pos))
        {
            // This check runs for both replaced and kept pieces, and it is separate from the
            // else-if chain below, so a cross position can also receive a four or square type.
            m_item.GetComponent<ItemManager>().ItemType = M_ItemType.CrossMarch;
        }
        //皮蛋行消生成位置
        if (m_ItemPoint_FourMarchRow.Contains(m_pos))
        {
            // A position in m_ItemPoint_FourMarchRow gets type FourMarch_Column, sprite slot 1 and
            // a columnBomb task entry. The column list in the next branch gives the row versions.
            // Only the first matching branch of this chain runs.
            taskSystem.AddDataInBuffer(ElementType.columnBomb, 1);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Four);
            var m_manager = m_item.GetComponent<ItemManager>();
            m_manager.ItemType = M_ItemType.FourMarch_Column;
            // If that slot of m_newSprChange is empty, the current sprite is kept and only the
            // type changes.
            if (m_manager.m_newSprChange[1] != null)
            {
                m_manager.m_spriteRenderer.sprite = m_manager.m_newSprChange[1];
            }

            m_item.GetComponent<ItemManager>().CreateFourMatchItem(M_ItemType.FourMarch_Column);
        }
        //皮蛋列消生成位置
        else if (m_ItemPoint_FourMarchColumn.Contains(m_pos))
        {
            taskSystem.AddDataInBuffer(ElementType.rowBomb, 1);
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Four);
            var m_manager = m_item.GetComponent<ItemManager>();
            m_manager.ItemType = M_ItemType.FourMarch_Row;
            if (m_manager.m_newSprChange[0] != null)
            {
                m_manager.m_spriteRenderer.sprite = m_manager.m_newSprChange[0];
            }
            m_item.GetComponent<ItemManager>().CreateFourMatchItem(M_ItemType.FourMarch_Row);
        }
        else if (m_ItemPoint_SquareMarch.Contains(m_pos))
        {
            // A square position only gets its type, with no sound or task entry.
            m_item.GetComponent<ItemManager>().ItemType = M_ItemType.SquareMarch;
        }
        // After removal the cell is no longer reserved, so later explosions in
        // doMultyExplosionInList may clear the piece on it.
        m_ItemPoint_All.Remove(m_pos);
        yield return new WaitForSeconds(0.05f);
        explosionCount--;
    }
    #endregion

    #region 多重消除

    /// <summary>
    ///调用多重消除
    /// </summary>
    private void doMultyExplosion()
    {
        // Works on the shared fields. doMultyExplosionInList clears both fields later, but the
        // loop here has already read its entries by then, because that call is delayed.
        doMultyExplosion(m_MultyExplosionList, m_MultyExplosionMarch);
    }

    /// <summary>
    ///根据传入的多重消除对数进行消除
    /// </summary>
    /// <param name="MultyExplosionPair"></param>
    public void doMultyExplosion(ArrayList MultyExplosionPair)
    {
        // Unpacks the pair format that checkMultyExplosion returns: element 0 is the entry list
        // and element 1 is the march list.
        doMultyExplosion(MultyExplosionPair[0] as ArrayList, MultyExplosionPair[1] as ArrayList);
    }

    /// <summary>
    ///根据传入的多重消除列表和对应多重消除时必须经过的位置进行消除
    /// </summary>
    /// <param name="MultyExplosionList"></param>
    /// <param name="MultyExplosionMarch"></param>
    private void doMultyExplosion(ArrayList MultyExplosionList, ArrayList MultyExplosionMarch)
    {
        // Each entry of MultyExplosionList is an ArrayList laid out as [board position, move id,
        // then the board positions it affects]. Entries are handled from last to first. Each one
        // spawns its effect right away but clears its cells in a call scheduled 0.01 s later.
        var m_ExploedItemsTemp = new ArrayList();

        // The count is decremented before it is used as an index, so three entries are read at
        // indexes 2, 1 and 0.
        var multyExploCount = MultyExplosionList.Count; //临时多重消除次数

        //循环多重消除列表
        while (multyExploCount > 0)
        {
            multyExploCount--;
            var isFiveMarch = false;
            float explosionWaitTime;
            ArrayList newExplosionMarch;
            ArrayList newExplosionList;
            var MultyExplosion = (ArrayList) MultyExplosionList[multyExploCount];
            //获得本次特殊元件列表点位
            var m_pos = (Vector2) MultyExplosion[0]; 
            var m_item = ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)]; //获得本次特殊元件列表物体对象
            // An item already in m_ExploedItems was set off by an earlier entry or chain, so
            // repeats are skipped. Empty cells are skipped as well.
            if (m_ExploedItems.Contains(m_item) || m_item == null) //跳过该循环 进入下一次循环
            {
                continue;
            }
            //当位于十字位置的 锁1物体 处于警报情况下 无法消除
            if (FloorPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)].SquareState_Top != M_SquareState.Lock1)
            {
                m_ExploedItems.Add(m_item);
            }
            m_ExploedItemsTemp.Add(m_item);
               
            //获得对数的调控数据
            var m_moveID = (int) MultyExplosion[1];

            // Board cells run from 0 to 8, and subtracting 4 centres them; e.g. cell (6, 2)
            // becomes (2, -2). This is scaled by UnitScale and shifted by the game offset to give
            // world positions. The AddMoveTerms calls add the 4 back so they receive board
            // coordinates.
            var centerPos_X = Mathf.RoundToInt(m_pos.x) - 4;
            var centerPos_Y = Mathf.RoundToInt(m_pos.y) - 4;
            Vector2 scorePos = new Vector2(centerPos_X, centerPos_Y) * UnitScale + M_Functions.GamePosOffset;

            explosionWaitTime = 0.2f;

            // The small negative z moves the effect slightly off the board plane.
            var centerV3 = new Vector3(centerPos_X, centerPos_Y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3;
            
            GameObject m_MultyEff ;

            //播放对应的特效
            switch (m_moveID)
            {
                // Continue plays nothing, but the entry still goes through the clearing step
                // scheduled below.
                case (int) M_MoveID.Continue:

                    break;
                //x5特效
                case (int) M_MoveID.MultyEx_Cross:
                    // Cross gives 600 points at the centre. Its sound plays only when isTimeLock
                    // returns false for the key Explosion_Cross with 0.25.
                    m_MultyEff = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, centerV3, Quaternion.identity).gameObject;
                    m_MultyEff.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Cross));

                    explosionWaitTime = 0.2f;

                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 4), 1.2f, 1.5f, 3);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    m_leveManager.addScore(600, scorePos, 0.2f, Common_Expand.getScoreColor(m_item));
                    if (!Common_Expand.isTimeLock("Explosion_Cross", 0.25f))
                    {
                        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Cross);
                    }
                    
                    break;
                //L4横的
                case (int) M_MoveID.MultyEx_Four_Lie:
                    m_MultyEff = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, centerV3, Quaternion.identity).gameObject;
                    m_MultyEff.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie));

                    explosionWaitTime = 0.2f;

                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 4), 1.0f, 1.5f, 2);
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 3), 0.5f, 1.5f);
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 5), 0.5f, 1.5f);

                    m_moveEffectManager.Explosion(m_moveTerms);
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Four);
                    break;
                //L4竖的
                case (int) M_MoveID.MultyEx_Four_Lie_Reverse:
                    // Same animation as the horizontal case, but the effect is rotated 90 degrees
                    // and the two side move terms are at x plus or minus one instead of y plus or
                    // minus one.
                    m_MultyEff = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, centerV3, Quaternion.Euler(0, 0, 90)).gameObject;
                    m_MultyEff.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie));

                    explosionWaitTime = 0.2f;

                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 4), 1.0f, 1.5f, 2);
                    AddMoveTerms(new Vector2(centerPos_X + 3, centerPos_Y + 4), 0.5f, 1.5f);
                    AddMoveTerms(new Vector2(centerPos_X + 5, centerPos_Y + 4), 0.5f, 1.5f);

                    m_moveEffectManager.Explosion(m_moveTerms);
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Four);
                    break;
                // Lightning only pushes a move term, with no pooled effect and no sound.
                case (int) M_MoveID.MultyEx_Four_Lightning:
                    explosionWaitTime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 4), 1.2f, 1.5f, 3);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    break;
                
                case (int) M_MoveID.MultyEx_Five_HuangGuan:
                    // isFiveMarch makes doMultyExplosionInList add lightning to every affected
                    // piece and wait 0.9 s before removal; this case spawns no effect or move
                    // terms.
                    isFiveMarch = true;
                    explosionWaitTime = 0.2f;
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_Show);
                    break;
                case (int) M_MoveID.MultyEx_Five_BaoZha:
                    m_MultyEff = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, centerV3, Quaternion.identity).gameObject;
                    m_MultyEff.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_5));

                    explosionWaitTime = 0.2f;
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_Show);
                    
                    break;
                case (int) M_MoveID.MultyEx_Color_Four_Cross:
                    m_MultyEff = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, centerV3, Quaternion.identity).gameObject;
                    m_MultyEff.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie));

                    // Two line effects share the centre, the second rotated 90 degrees, and four
                    // neighbour move terms are added around the centre term.
                    var m_MultyEff1 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, centerV3, Quaternion.Euler(0, 0, 90)).gameObject;
                    m_MultyEff1.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie));

                    explosionWaitTime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 4), 1.2f, 1.5f, 3, true);
                    AddMoveTerms(new Vector2(centerPos_X + 3, centerPos_Y + 4), 0.6f, 1.5f, 4);
                    AddMoveTerms(new Vector2(centerPos_X + 5, centerPos_Y + 4), 0.6f, 1.5f, 4);
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 3), 0.6f, 1.5f, 4);
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 5), 0.6f, 1.5f, 4);

                    //多重消除一个元件的显示效果
                    m_moveEffectManager.Explosion(m_moveTerms);
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Four);

                    break;
                    
                case (int) M_MoveID.MultyEx_Color_Four_else:
                    // Places three horizontal effects across columns x-1 to x+1 and three vertical
                    // effects across rows y-1 to y+1, skipping any that would fall outside the
                    // centred range -4 to 4. E.g. at board column 8 (centred 4), the x+1 effect is
                    // skipped and two horizontal effects remain.
                    for (var index = -1; index < 2; index++)
                    {
                        if (index + centerPos_X >= -4 && index + centerPos_X <= 4)
                        {
                            m_MultyEff = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(index + centerPos_X, centerPos_Y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.identity).gameObject;
                            m_MultyEff.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie));
                            
                        }
                    }

                    for (var index = -1; index < 2; index++)
                    {
                        if (index + centerPos_Y >= -4 && index + centerPos_Y <= 4)
                        {
                            m_MultyEff = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, new Vector3(centerPos_X, index + centerPos_Y, -0.01f) * UnitScale + M_Functions.GamePosOffsetV3, Quaternion.Euler(0, 0, 90)).gameObject;
                            m_MultyEff.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie));
                            
                        }
                    }

                    explosionWaitTime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 4), 1.2f, 1.5f, 5, true);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Four);
                    break;
                case (int) M_MoveID.MultyEx_Color_Five_BaoZha:
                    m_MultyEff =PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, centerV3, Quaternion.identity).gameObject;
                    // The effect is scaled to double size, and this case gives 1500 points.
                    m_MultyEff.transform.localScale *= 2;
                    m_MultyEff.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Cross));

                    explosionWaitTime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 4), 2f, 1.5f, 5, true);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    m_leveManager.addScore(1500, scorePos, 0.2f, Common_Expand.getScoreColor(m_item));
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Cross);
                    break;
                case (int) M_MoveID.MultyEx_Color_Four_Four:
                    // Uses the X3 line animation in both orientations, the second rotated 90
                    // degrees.
                    var m_MultyEff_2 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, centerV3, Quaternion.identity).gameObject;
                    m_MultyEff_2.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie_X3));

                    var m_MultyEff1_2 = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, centerV3, Quaternion.Euler(0, 0, 90)).gameObject;
                    m_MultyEff1_2.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Lie_X3));

                    explosionWaitTime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 4), 1.5f, 1.5f, 4, true);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Cross);
                    break;
                case (int) M_MoveID.MultyEx_Color_Five_Color:
                    m_MultyEff = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, centerV3, Quaternion.identity).gameObject;
                    m_MultyEff.transform.localScale *= 2;
                    m_MultyEff.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Cross));

                    explosionWaitTime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 4), 2f, 1.5f, 5, true);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Cross);
                    break;
                //闪电特效
                case (int) M_MoveID.MultyEx_Five_BaoZha_Effect_PARTICLE:
                    // This case instantiates m_lightning directly instead of taking an object from
                    // PoolMaster.
                    var lightning = Instantiate(m_lightning, centerV3, Quaternion.identity);
                    lightning.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_5));

                    explosionWaitTime = 0.2f;
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_Show);
                    break;

                case (int) M_MoveID.MultyEx_Five_BaoZha_Effect_CROSS_X3:
                    m_MultyEff = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, centerV3, Quaternion.identity).gameObject;
                    m_MultyEff.transform.localScale *= 2;
                    m_MultyEff.GetComponent<MultyExPlosionEffect>().setAnimation(GetAnimationName(m_item.GetComponent<ItemManager>().m_Color, AnimationType.BaoZha_Cross));

                    explosionWaitTime = 0.2f;
                    m_moveTerms.Clear();
                    AddMoveTerms(new Vector2(centerPos_X + 4, centerPos_Y + 4), 2f, 1.5f, 5, true);
                    m_moveEffectManager.Explosion(m_moveTerms);
                    break;
                default:
                    break;
            }
            if (isHarvest)
            {
                // In harvest the wait is multiplied by a random factor from 1 to 4, so 0.2 s
                // becomes between 0.2 and 0.8 s.
                explosionWaitTime *= Random.Range(1f, 4f);
            }           

            //获取新的列表对象
            newExplosionMarch = (MultyExplosion.Clone() as ArrayList);
            // Removing the first two elements of a copy leaves only the affected positions, e.g.
            // [(3,4), id, (2,4), (4,4)] becomes [(2,4), (4,4)]. The original entry stays intact
            // inside newExplosionList.
            newExplosionMarch.RemoveAt(0);
            newExplosionMarch.RemoveAt(0);
            newExplosionList = new ArrayList();
            newExplosionList.Add(MultyExplosion);
            // Raised once for each scheduled entry; doMultyExplosionInList_Part2 lowers it once
            // the last removal for that entry is due.
            explosionCount ++;
            // The lambda captures locals declared inside the loop body, so each delayed call keeps
            // its own item, position and id.
            Common_Expand.delayCall(this, () => doMultyExplosionInList(explosionWaitTime, m_item, m_pos, newExplosionMarch, newExplosionList, isFiveMarch, m_moveID), 0.01f);
        }
        // Lowers the count once per call, matching the increment doMultyExplosionInList makes
        // before it schedules a chained doMultyExplosion.
        explosionCount--;
    }

    /// <summary>
    /// 根据传入的对应属性确定消除列表 并展示展示动画
    /// </summary>
    /// <param name="METime">特效的等待时间</param>
    /// <param name="m_item0">多重消除元件</param>
    /// <param name="m_pos0">特殊元件的对应位置坐标</param>
    /// <param name="MultyExplosionMarch">多重消除路线</param>
    /// <param name="MultyExplosionList">多重消除列表</param>
    /// <param name="isFiveMarchMultyExplosion">是否是五消引起的连锁偿还</param>
    /// <param name="index">引起此次多重消除的类型编码</param>
    private void doMultyExplosionInList(float METime, GameObject m_item0, Vector2 m_pos0, ArrayList MultyExplosionMarch, ArrayList MultyExplosionList, bool isFiveMarchMultyExplosion, int index)
    {
        // Rounding lets the position match Vector2 keys in m_ItemPoint_All and serve as an array
        // index.
        var m_pos1 = new Vector2(Mathf.RoundToInt(m_pos0.x), Mathf.RoundToInt(m_pos0.y));
        //消除的对象
        var m_removePairs = new ArrayList();

        //叫传播的对象
        var centerPos = Vector2.zero;
        // centerPos adds up the positions of the cleared cells and posCount counts them; Part2
        // divides to get their average.
        var posCount = 0;
        //判断此处必须是数组中的点
        if (!m_ItemPoint_All.Contains(m_pos1) && m_item0 != null)
        {
            //通过多重消除找到对应的五消物体
            if (m_item0.GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch)
            {
                var m_fiveColor = (M_ItemColor) (m_leveManager.RandomItemColor() + 1);
                // Gathers every piece of the random colour that is not already in m_wholeMarch or
                // m_MultyExplosionMarch into m_FiveMarchMultyExploList, which this method adds to
                // but never clears.
                for (var x = 0; x < 9; x++)
                {
                    for (var y = 0; y < 9; y++)
                    {
                        if (ItemPool[x, y] != null)
                        {
                            if (ItemPool[x, y].GetComponent<ItemManager>().m_Color == m_fiveColor &&
                                !m_wholeMarch.Contains(new Vector2(x, y)) &&
                                !m_MultyExplosionMarch.Contains(new Vector2(x, y)))
                            {
                                m_FiveMarchMultyExploList.Add(new Vector2(x, y));                                     
                            }
                        }
                    }
                }   
                // The count goes up only when the scan found at least one target.
                if (m_FiveMarchMultyExploList.Count > 0)
                {
                    explosionCount ++;
                }
                //加入五消多重消除列表
                FiveMarchIndex = (int) M_MoveID.MultyEx_Five_BaoZha_Effect_PARTICLE;
                // The five piece plays its own animation with its cell and chosen colour. It is
                // not added to m_removePairs, so it stays in the scene even though its ItemPool
                // cell is cleared below.
                m_item0.transform.Find("Item").GetComponent<MultyExPlosionEffect_5>().setAnimation(GetAnimationName(m_fiveColor, AnimationType.BaoZha_5),
                    false, Mathf.RoundToInt(m_pos1.x), Mathf.RoundToInt(m_pos1.y), m_fiveColor, (int) M_MoveID.MultyEx_Five_BaoZha_Effect_PARTICLE);

                var meshR = m_item0.transform.Find("Item").GetComponent<MeshRenderer>();
                // Raising sortingOrder draws the piece above its neighbours during the animation.
                meshR.sortingOrder++;
            }
            else
            {
                var t_pairs = new ArrayList();
                t_pairs.Add(m_item0);
                t_pairs.Add(m_pos1);
                m_removePairs.Add(t_pairs);
            }
            centerPos = centerPos + m_pos1;
            posCount++;
            //消除的对象的元件与点数组对象之间断开联系
            ItemPool[Mathf.RoundToInt(m_pos1.x), Mathf.RoundToInt(m_pos1.y)] = null;
            ScoreManager.Instance.addCombos();
        }

        //用于检查多重消除的检验位置
        var t_march = MultyExplosionMarch.Clone() as ArrayList;
        //将检索到的位置添加到总路线中
        m_marchManager.tryGatherMarch(m_wholeMarch, MultyExplosionMarch, null);

        //清空多重消除的行动线路和对象点
        m_MultyExplosionMarch.Clear();
        // Clearing these shared fields is safe for the current step, because doMultyExplosion
        // finished reading them before this delayed call ran.
        m_MultyExplosionList.Clear();

        //检索对象空间
        var m_checkPairs = new ArrayList();

        // For each affected position, the loop records a check triple and then decides whether to
        // chain, remove or leave the piece.
        for (var index0 = 0; index0 < t_march.Count; index0++)
        {
            var t_pos = (Vector2) t_march[index0];
            var t_item = ItemPool[Mathf.RoundToInt(t_pos.x), Mathf.RoundToInt(t_pos.y)];  //找到行动路线中的物体
            if (t_item != null) //判断是否为空对象
            {
                //此时的t_item就是被必须的点如果不为这些点必须布为null
                //将点和点上的对象加入检索数组
                var temp = new ArrayList();
                temp.Add(t_pos);
                // Each triple is [position, ItemType, colour], and the full set goes to
                // checkCleanBlock together with the centre.
                temp.Add(t_item.GetComponent<ItemManager>().ItemType);
                temp.Add(t_item.GetComponent<ItemManager>().m_Color);
                if (!m_checkPairs.Contains(temp))
                {
                    m_checkPairs.Add(temp);
                }
                //判断时是否是五消触发的多重消除
                if (isFiveMarchMultyExplosion)
                {
                    //给物体添加闪电特效
                    Debug.Log("元件五消效果添加");
                    // In a five-match chain, every piece on the path gets a looping lightning
                    // animation on track 1, parented to the piece so it follows it.
                    var lightning = Instantiate(m_lightning, Vector2.zero, Quaternion.identity);
                    lightning.transform.SetParent(t_item.transform);
                    lightning.transform.localPosition = Vector2.zero;
                    lightning.GetComponent<SkeletonAnimation>().state.SetAnimation(1, M_Functions.AniamtionAction.putong_xunhuan_5, true);
                }
            }
            else if (FloorPool[Mathf.RoundToInt(t_pos.x), Mathf.RoundToInt(t_pos.y)].SquareState ==M_SquareState.BossBlock) //判断是否为Boss方块
            {
                var temp = new ArrayList();
                temp.Add(t_pos);
                temp.Add(M_ItemType.Boss);
                temp.Add(M_ItemColor.Color_Null);
                if (!m_checkPairs.Contains(temp))
                {
                    m_checkPairs.Add(temp);
                }
            }
            else if(FloorPool[Mathf.RoundToInt(t_pos.x), Mathf.RoundToInt(t_pos.y)].SquareState ==M_SquareState.Macaroon){
                var temp = new ArrayList();
                temp.Add(t_pos);
                temp.Add(M_ItemType.Macaroon);
                temp.Add(M_ItemColor.Color_Null);
                if (!m_checkPairs.Contains(temp))
                {
                    m_checkPairs.Add(temp);
                }
            }

            //如果多重消除时是要炸开下一个特殊元件的话那么不加入循环行列
            if (t_item != m_item0)
            {
                //如果此物体上有特殊元件的话那么不生成
                if (t_item != null)
                {
                    // A non-empty result means this piece is special. It then sets off its own
                    // chain instead of being removed here.
                    var m_newMultyExplosionPair = m_marchManager.checkMultyExplosion(t_item, new Vector2(Mathf.RoundToInt(t_pos.x), Mathf.RoundToInt(t_pos.y)));
                    //如果还有新的多重消除那么把数据传递出去
                    if (m_newMultyExplosionPair.Count > 0)
                    {
                        explosionCount ++;
                        // The delay grows with distance from the trigger: 0.075 s per cell, plus
                        // 0.2 s unless the move is Color_Five_BaoZha or Cross. E.g. three cells
                        // away after a Four_Lie gives 0.225 + 0.2 = 0.425 s.
                        var time = 0.075f * (m_pos0 - t_pos).magnitude;
                        if (index != (int)M_MoveID.MultyEx_Color_Five_BaoZha && index != (int)M_MoveID.MultyEx_Cross)
                        {
                            time += 0.2f;
                        }
                        Common_Expand.delayCall(this, () =>
                        {
                            doMultyExplosion(m_newMultyExplosionPair);
                        }, time);
                    }
                    else if (!m_ItemPoint_All.Contains(t_pos) && t_item != null)
                    {
                        var t_pairs = new ArrayList();
                        t_pairs.Add(t_item);
                        t_pairs.Add(t_pos);
                        m_removePairs.Add(t_pairs);
                        centerPos = centerPos + t_pos;
                        posCount++;
                        ItemPool[Mathf.RoundToInt(t_pos.x), Mathf.RoundToInt(t_pos.y)] = null;
                        ScoreManager.Instance.addCombos();
                    }
                }
            }
            else if (!m_ItemPoint_All.Contains(t_pos) && t_item != null)
            {
                // This runs when the path reaches the trigger piece itself; it cannot chain again
                // and is removed like a plain piece.
                var t_pairs = new ArrayList();
                t_pairs.Add(t_item);
                t_pairs.Add(t_pos);
                m_removePairs.Add(t_pairs);
                centerPos = centerPos + t_pos;
                posCount++;
                ItemPool[Mathf.RoundToInt(t_pos.x), Mathf.RoundToInt(t_pos.y)] = null;
                ScoreManager.Instance.addCombos();
            }
            else if (m_ItemPoint_All.Contains(t_pos) && t_item != null)
            {
                // A trigger piece on a reserved cell is added to the removal list, but its
                // ItemPool cell, the centre sum and the combo count are not touched.
                var t_pairs = new ArrayList();
                t_pairs.Add(t_item);
                t_pairs.Add(t_pos);
                m_removePairs.Add(t_pairs);
            }
        }
        //五消引起的连锁反应 先调整之后执行领炸处理
        //调整中心点


        if (isFiveMarchMultyExplosion)
        {
            // Five-match chains wait 0.9 s, so the lightning plays before any removal starts.
            Common_Expand.delayCall(this, () =>
            {
                doMultyExplosionInList_Part2(posCount, centerPos, m_removePairs, m_checkPairs, index, isFiveMarchMultyExplosion);
            }, 0.9f);
        }
        else
        {
            doMultyExplosionInList_Part2(posCount, centerPos, m_removePairs, m_checkPairs, index, isFiveMarchMultyExplosion);
        }
    }

    /// <summary>
    /// Averages the cleared positions, then removes each piece after a delay that grows with its
    /// distance from that centre. explosionCount is lowered once the slowest removal is due.
    /// </summary>
    private void doMultyExplosionInList_Part2(int posCount, Vector2 centerPos, ArrayList m_removePairs, ArrayList m_checkPairs, int index, bool isFiveMarchMultyExplosion)
    {
        // With posCount 0 the centre stays at the zero vector, and with 1 it is already the single
        // position; e.g. (2,4) and (4,4) average to (3,4).
        if (posCount > 1)
        {
            centerPos = centerPos / posCount;
        }

        //找到找到一个点到其他点之间存在多重消除的情况
        var time = 0f;

        //调整等待时间差
        var soundMultyExplosion = true;
        // Cross and Color_Five_BaoZha already played Explosion_Cross in doMultyExplosion, and
        // their removals are made silent here.
        if (index == (int)M_MoveID.MultyEx_Cross || index == (int)M_MoveID.MultyEx_Color_Five_BaoZha)
        {
            soundMultyExplosion = false;
        }
        var towards = 1;
        // On a board with columns 0 to 8, a centre x above 4.5 lies right of the middle column,
        // and then towards is -1 for removeItem.
        if (centerPos.x > 4.5f)
        {
            towards = -1;

        }
        for (var i = 0; i < m_removePairs.Count; i++)
        {
            var t_pair = (ArrayList) m_removePairs[i];
            var t_item = (GameObject) t_pair[0];
            //找到五消连锁的格子进行调整
            if (isFiveMarchMultyExplosion && t_item.GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch)
            {
                Debug.Log("《《《《《《《《《《《《《《又一个五消消除！！");

                FiveMarchIndex = (int) M_MoveID.MultyEx_Five_BaoZha_Effect_PARTICLE;
                t_item.transform.Find("Item").GetComponent<MultyExPlosionEffect_5>().setAnimation(M_Functions.AniamtionAction.baozha_5 + "_huang",
                    false, 0, 0, M_ItemColor.Color_Multy, (int) M_MoveID.MultyEx_Five_BaoZha_Effect_PARTICLE);

                var meshR = t_item.transform.Find("Item").GetComponent<MeshRenderer>();
                meshR.sortingOrder++;
            }
            else
            {
                var m_removePos = (Vector2) t_pair[1];
                var m_item = (GameObject) t_pair[0];
                //此时为计算点击的只是中心点偏移的idx
                //找到一个点到其他点之间存在多重消除的情况
                var t_time = 0.125f * (m_removePos - centerPos).magnitude;
                if (index != (int) M_MoveID.MultyEx_Color_Five_BaoZha && index != (int) M_MoveID.MultyEx_Cross)
                {
                    t_time += 0.2f;
                }
                if (t_time > time)
                {
                    time = t_time;
                }
                Common_Expand.delayCall(this, () =>
                {
                    // The object may have been destroyed before the delayed call runs, and Unity's
                    // == treats a destroyed object as null.
                    if (m_item != null)
                    {
                        //移除
                        m_moveEffectManager.removeItem(m_item, m_removePos, towards, false, soundMultyExplosion);
                    }
                }, t_time);                
            }
        }

        //先提前执行检索

        m_moveEffectManager.checkCleanBlock(m_checkPairs, centerPos);
        // Matches the increment made when this entry was scheduled, and fires together with the
        // slowest removal.
        Common_Expand.delayCall(this, () =>
        {
            explosionCount --;
        }, time);
    }





    #endregion
}
