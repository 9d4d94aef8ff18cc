/*
 * Handles the player's swap on the 9x9 board, its animations, the board's initial setup and the
 * mouse input that starts a swap. GetInput turns a drag into a one-step direction and calls
 * SwapItemByIndex with centred indices (-4..4). SwapItemByIndex adds 4 to reach array indices
 * (0..8), trial-swaps the two ItemPool cells and asks m_marchManager.checkMatch. On a match it
 * commits the swap, resets per-turn flags through ResetGameState and runs MoveToExchange and
 * MoveToExchange2; otherwise it puts both items back. initFloor builds floors and item machines
 * from the level maps and fills ItemIndex through SetItemIndex, checkItemIndex and
 * CheckIsItemMarch before setting isReadyToStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CommonCode;
using DG.Tweening;

public partial class M_GamePlay : MonoBehaviour {

    /// <summary>
    /// Both positions are centred board indices, and adding 4 gives array indices. For example,
    /// (-4,0) becomes (0,4). The caller supplies neighbouring cells.
    /// </summary>
    private void SwapItemByIndex(Vector2 pos01, Vector2 pos02,bool isRestore)
    {
        // With no steps left, the method returns before any flag changes. This includes isClick,
        // so GetInput keeps calling it on each frame while the button is held.
        if (m_leveManager.getSteps() < 1) return;

        // This runs before the empty and locked check below. A rejected first swap still clears
        // isFirstSwap, and with limited lives (neither unlimited kind) it still uses a heart.
        if(isFirstSwap)
        {
            isFirstSwap = false;
            if(!M_GameData.IsLifeUnlimited() && !M_GameData.GetUnlimitedHealth())
            {   
                M_GameData.setHeartUse(true);
                M_GameData.SetGameStartTime();
            }
        }
        
        // MoveToExchange2 clears this flag once its move time has passed, and only the successful
        // branch starts that coroutine.
        isSwapItem = true;
       
        stopHintAnimation();
        ScoreManager.Instance.resetCombos();
        soundCombo = 0;

        isReadyToEvaluateCombos = true;
        
        // Holds the two array positions of the current swap. The failed branch clears it again.
        m_SortExchange.Clear();

        Vector2 p1 = pos01 + Vector2.one * 4;
        Vector2 p2 = pos02 + Vector2.one * 4;

        m_SortExchange.Add(p1);
        m_SortExchange.Add(p2);

        isClick = false;
        isSlide = false;
        // GetInput reads isSwapSuccess to decide whether a short slide counts as a failed swap.
        isSwapSuccess = true;

        GameObject temp_item01 = ItemPool[Mathf.RoundToInt(p1.x), Mathf.RoundToInt(p1.y)];
        GameObject temp_item02 = ItemPool[Mathf.RoundToInt(p2.x), Mathf.RoundToInt(p2.y)];
        // An empty cell, or a floor whose CanMove is false, on either side rejects the swap before
        // any item moves. No sound plays and no step is marked used.
        if (temp_item01 == null || temp_item02 == null || !FloorPool[Mathf.RoundToInt(p1.x), Mathf.RoundToInt(p1.y)].CanMove || !FloorPool[Mathf.RoundToInt(p2.x), Mathf.RoundToInt(p2.y)].CanMove)
        {
            isUseStep = false;
            
            return;
        }

        // Local pixel positions of the two cells. For example, p1 = (0,4) gives (-4*UnitScale, 0).
        Vector2 posTemp01 = (p1 - Vector2.one * 4f) * UnitScale;
        Vector2 posTemp02 = (p2 - Vector2.one * 4f) * UnitScale;


        m_typeCur = temp_item01.GetComponent<ItemManager>().ItemType;
        m_typeTar = temp_item02.GetComponent<ItemManager>().ItemType;


        // Dividing by UnitScale and adding 4 gives p1 and p2 again. This writes each item into the
        // other's cell before checkMatch runs, so the match test sees the swapped layout.
        ItemPool[Mathf.RoundToInt(posTemp01.x / UnitScale) + 4, Mathf.RoundToInt(posTemp01.y / UnitScale) + 4] = temp_item02;
        ItemPool[Mathf.RoundToInt(posTemp02.x / UnitScale) + 4, Mathf.RoundToInt(posTemp02.y / UnitScale) + 4] = temp_item01;

        // Only a swap that makes a match is kept. The else branch writes both cells back.
        if (m_marchManager.checkMatch(false))
        {
            Glb<SndMgr>.Inst.playSnd(Vals.Inst._sndList._candySwitch.loaded, -1, 1.0f);//切糖果音效
            ResetGameState();
            isUseStep = true;

            // When isAdvanceMove is true, both animations take their extended shrink branch, and
            // the wait set later becomes 0.05*(1 + 0.334*reverse) + 0.5. For example, with both
            // flags true the wait is 0.0667 + 0.5 = 0.5667 s; with both false it is 0.05 s.
            bool isAdvanceMove=isMultyExchange;
            bool isTargetRevese=false;

            // Only the target being FiveMarch flips the animations. Traced through the two move
            // methods, the item that is FiveMarch always gets the shrink-in-place animation when
            // exactly one of the two items is FiveMarch, and the other item gets the pull-back and
            // spin.
            if(m_typeCur!=M_ItemType.FiveMarch && m_typeTar==M_ItemType.FiveMarch)
            {
                isTargetRevese=true;
            }

            //类型交换
            int temp_X = temp_item01.GetComponent<ItemManager>().X;
            // Each ItemManager's X and Y are swapped so they match the cell the item now sits in
            // within ItemPool.
            int temp_Y = temp_item01.GetComponent<ItemManager>().Y;
            temp_item01.GetComponent<ItemManager>().X = temp_item02.GetComponent<ItemManager>().X;
            temp_item01.GetComponent<ItemManager>().Y = temp_item02.GetComponent<ItemManager>().Y;
            temp_item02.GetComponent<ItemManager>().X = temp_X;
            temp_item02.GetComponent<ItemManager>().Y = temp_Y;

            

            //移动
            Common_Expand.delayCall(this,()=>{MoveToExchange(temp_item02,posTemp01,0.08f,isAdvanceMove,isTargetRevese);},0.04f); 
                
            // temp_item02 starts 0.04 s later and moves for 0.08 s, so it arrives at 0.12 s.
            // temp_item01 moves for 0.13 s in a coroutine that also clears isSwapItem.
            StartCoroutine(MoveToExchange2(temp_item01, posTemp02,0.13f,isAdvanceMove,isTargetRevese));
            //特殊糖果类型检测
            if(m_leveManager.isMod_MagicBottle || m_leveManager.isMod_SpecailCollect)
            {
                
                // Each item is checked against its new array cell: temp_item01 now sits at p2 and
                // temp_item02 at p1.
                CheckSpecial(temp_item01,p2);
                CheckSpecial(temp_item02,p1);
            }
            //标志转变为转变中
            m_gameState = M_GameState.waitToCheck;
            
            //重置祝福状态
            isChangeBless = false;
            //炸弹
            isChangeBombPower = false;

            //生长机
            isGrow = false;

            //检查饼干小丑飞行
            isCookieClownFlyChecked = false;

            //检查巧克力球爆裂
            isPearlCloseChecked = false;

            //动画等待时间
            waitTime = 0.05f * (M_Functions.BoolToInt(isTargetRevese)*0.334f + 1f) + M_Functions.BoolToInt(isAdvanceMove)*0.5f;
        }
        else
        {
            // Marks the swap as not undoable and puts both items back in their original cells,
            // undoing the trial write made before checkMatch.
            isExhangeSuccess = false;
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.ExchangeFail);
            ItemPool[Mathf.RoundToInt(posTemp01.x / UnitScale) + 4, Mathf.RoundToInt(posTemp01.y / UnitScale) + 4] = temp_item01;
            ItemPool[Mathf.RoundToInt(posTemp02.x / UnitScale) + 4, Mathf.RoundToInt(posTemp02.y / UnitScale) + 4] = temp_item02;


            // The effect sits 60% of the way toward the first (dragged) cell's position and 40%
            // toward the second, shifted by GamePosOffset.
            Vector2 posEffect = posTemp01*0.6f + posTemp02*0.4f + M_Functions.GamePosOffset;
            GameObject effect_1=PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, posEffect, Quaternion.identity).gameObject;
            effect_1.GetComponent<MeshRenderer>().sortingOrder=50;

            effect_1.GetComponent<MultyExPlosionEffect>().setAnimation("huadong_huabudong",false);

            m_SortExchange.Clear();

            // swapFailed receives the items in their original cells and animates the failed
            // exchange.
            StartCoroutine(m_moveEffectManager.swapFailed(temp_item01, temp_item02));
        }
    }

    /// <summary>
    /// 重置玩家操作状态
    /// </summary>
    private void ResetGameState(){
        // Called only from the successful branch of SwapItemByIndex, before the exchange
        // animations start. It resets the per-turn flags that the later checking steps read.
        isExhangeSuccess = true;//允许撤销
        isCheckedPlaying=false;//重置消除标志
        isCheckTags = true;//开始检测目标

        
        m_marchManager.UseredTarget.Clear();

        isScoreched= true;//检测烤焦；
        isGrassGrow = true;//草开始生长
        // 重置障碍解锁记录
        m_moveEffectManager.m_CleanedLocks.Clear();
        // 调整掉落速度
        DropSpeedIndex++;
        // DropSpeeds is used as a ring. The index advances once per swap and wraps to 0 at Length,
        // and the slot it lands on is reset to minDropSpeed. For example, with Length 3 the index
        // runs 2 to 0.
        if(DropSpeedIndex>=DropSpeeds.Length)
            DropSpeedIndex = 0;
        DropSpeeds[DropSpeedIndex] = minDropSpeed;
        LastSpeedChangeTime = Time.time;

        m_leveManager.NoMoreTarget=false;

        m_leveManager.isBossSkillLaunch = false;//重置boss技能特效释放情况
        m_leveManager.isNewTurn = true;

        m_leveManager.isBatTryHurtBoss = false;
        m_leveManager.isHurtBoss = false;

        // 截取挑战关引导交换过程的新手引导
        if(m_leveManager.isGuiding&&m_leveManager.isSwapToStopGuide)
        {
            // Only a guide that is marked to stop on a swap is ended here.
            m_leveManager.GuideOver();
        }
        isNewTurnMagic = true;

        // 收起底部按钮
        _meunManager.CheckButtonsHide(true, true);
    }




    /// <summary>
    /// 特殊物品掉落检测
    /// </summary>
    /// <param name="m_item"></param>
    private void CheckSpecial(GameObject m_item,Vector2 m_pos){    
        // An item is collected only when checkSpecailDrop accepts the cell, its colour is one of
        // the six listed and its type is Specail, CookieDog or CookieClown. Collecting it empties
        // the ItemPool cell. m_pos arrives as array indices (0..8), so the int casts keep it
        // unchanged.
        M_ItemColor color = m_item.GetComponent<ItemManager>().m_Color;            
        if(checkSpecailDrop(m_pos)){
            if(color == M_ItemColor.Color_specail ||color == M_ItemColor.Color_CookieDog ||color == M_ItemColor.Color_CookieClown ||color == M_ItemColor.Color_specail_Pos1||color == M_ItemColor.Color_specail_Pos2 ||color == M_ItemColor.Color_specail_Pos3)
            {

                if(m_item.GetComponent<ItemManager>().ItemType == M_ItemType.Specail || m_item.GetComponent<ItemManager>().ItemType == M_ItemType.CookieDog || m_item.GetComponent<ItemManager>().ItemType == M_ItemType.CookieClown)
                {
                    m_moveEffectManager.SpecialCollect(m_item, 0.1f);
                    ItemPool[(int)m_pos.x, (int)m_pos.y] = null;
                }
            }
            
        }

    }

    /// <summary>
    /// 改变目标物品位置
    /// </summary>
    /// <param name="m_item"></param>
    /// <param name="m_movePosition"></param>
    private IEnumerator MoveTo(GameObject m_item,Vector2 m_movePosition,float time){
        
        // The pool cell is written when the tween starts, not when it finishes. The coroutine then
        // only waits the tween's duration.
        m_item.transform.DOLocalMove(m_movePosition,time).SetEase(Ease.InSine);

        ItemPool[Mathf.RoundToInt(m_movePosition.x / UnitScale) + 4, Mathf.RoundToInt(m_movePosition.y / UnitScale) + 4] = m_item;

        yield return new WaitForSeconds(time);
    }


    /// <summary>
    /// 交换动画
    /// </summary>
    /// <param name="m_item"></param>
    /// <param name="m_movePosition"></param>
    private void MoveToExchange(GameObject m_item,Vector2 m_movePosition,float time, bool isAdvanceMove,bool isReverse){
        // Moves the item to a local target whose z is taken from the item's world position. After
        // the move, an advance swap plays either a plain shrink (isReverse) or a pull back with a
        // spin. After `time` the item's AnimState returns to stay.
        m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.exchange;

        Vector3 m_origPos = m_item.transform.position;



        Vector3 m_target = (Vector3)m_movePosition;
        m_target.z = m_origPos.z;

        // m_origPos is reused as the local start point, so the non-reverse advance branch pulls
        // the item back to where it began.
        m_origPos = m_item.transform.localPosition;

        m_item.transform.DOLocalMove(m_target, time).OnComplete(delegate {

            if (isAdvanceMove)
            {
                if (isReverse)
                {
                    if (m_item != null)
                    {
                         m_item.transform.DOScale(0, 0.5f).SetEase(Curve_SwapItem_Advance_Scale_Up);
                    }

                    // The MeshRenderer sorting order of 150 applies only to a FiveMarch item.
                    if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch)
                    {
                        m_item.transform.Find("Item").GetComponent<MeshRenderer>().sortingOrder = 150;
                    }
                }
                else
                {
                    // The z of -200 and sorting order 200 draw the returning item above the
                    // others. The try block ignores an item with no "Item" child or no
                    // SpriteRenderer on it.
                    m_origPos.z = -200f;
                    try
                    {
                        m_item.transform.Find("Item").GetComponent<SpriteRenderer>().sortingOrder = 200;
                    }
                    catch { }

                    m_item.transform.DOLocalMove(m_origPos, 0.5f).SetEase(Curve_SwapItem_Advance_Move_Down);
                    m_item.transform.DOScale(0, 0.5f).SetEase(Curve_SwapItem_Advance_Scale_Down);
                    
                    // The fade starts 0.4 s into the 0.5 s shrink, so the sprite is gone as the
                    // scale reaches 0.
                    Common_Expand.delayCall(this, delegate
                    {
                        if (m_item != null)  MyDotweenAdd.FadeSpriteTo(m_item, 0, 0.1f, Ease.Linear);
                    }, 0.4f);

                    m_item.transform.DORotate(new Vector3(0, 0, 180), 0.5f, RotateMode.FastBeyond360).SetEase(Curve_SwapItem_Advance_Rotate_Down);
                }
            }


        });


            // Runs once the move time has passed, independent of the tween callback. The layer
            // update happens only for a normal swap, so its inner delay is 0.001 s
            // (BoolToInt(false) is 0).
            Common_Expand.delayCall(this, delegate {
            if (m_item != null)
            {
                m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.stay;
                if(!isAdvanceMove)
                    Common_Expand.delayCall(this,delegate
                    {
                        if (m_item == null) return;
                        // The layer is the destination row index, y/UnitScale + 4, which is 0..8.
                        M_Functions.SetItemLayer(m_item, Mathf.RoundToInt((m_movePosition.y / UnitScale) + 4));

                    },0.001f+M_Functions.BoolToInt(isAdvanceMove) * 0.5f);
            }
            
        }, time);
    }

    /// <summary>
    /// 上升动画
    /// </summary>
    /// <param name="m_item"></param>
    /// <param name="m_movePosition"></param>
    /// <returns></returns>
    private IEnumerator MoveToExchange2(GameObject m_item, Vector2 m_movePosition,float time, bool isAdvanceMove,bool isreverse)
    {
        // Animates the dragged item. It is lifted to z = -100 for the move and ends at z = -9 +
        // deep, so -9..-1 by row. It grows to 1.2 scale on a curve while shining. After the move
        // time it clears isSwapItem and returns AnimState to stay.
        Transform m_ItemTransform = m_item.transform;
        m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.exchange;
        Vector3 m_pos=m_ItemTransform.localPosition;
        m_pos.z = -100;
        m_ItemTransform.localPosition=m_pos;
        float posY = m_movePosition.y+100;
        if(m_pos.y-m_movePosition.y>20)
        {
            posY=posY-120;
        }
        else if(m_movePosition.y-m_pos.y>20)
        {
            posY=posY-120;
        }
        int deep=Mathf.RoundToInt((m_movePosition.y/UnitScale)+4);

        Vector3[] path =new Vector3[3];
        path[0]=m_item.transform.localPosition;
        // The final point keeps the row-based depth, so lower rows (smaller deep) sit at a smaller
        // z.
        path[2]=new Vector3(m_movePosition.x, m_movePosition.y,-9+deep);
        path[1]=path[0]*0.178569f+path[2]*0.821431f+new Vector3(0,40,0);//变换线路

      Vector3 m_origPos = m_item.transform.localPosition;

    

      // The move goes straight to path[2]. Shine and scale run for the same time, and the scale
      // tween's callback starts the advance animations.
      m_ItemTransform.DOLocalMove(path[2], time);
      m_moveEffectManager.ShineItem(m_item,0.75f,time,Curve_Shine_ItemSwap);
    
        m_ItemTransform.DOScale(1.2f, time).SetEase(Curve_SwapItem_Scale_Up).OnComplete(delegate ()
        {
        
            if (isAdvanceMove)
            {
                if (isreverse)
                {
                    // This branch is the same pull-back, spin and fade that MoveToExchange plays
                    // when isReverse is false, so the two items always play opposite variants.
                    m_origPos.z=-200f;
                    try
                    {
                        m_item.transform.Find("Item").GetComponent<SpriteRenderer>().sortingOrder = 200;
                    }
                    catch { }
                    m_item.transform.DOLocalMove(m_origPos, 0.5f).SetEase(Curve_SwapItem_Advance_Move_Down);
                    m_item.transform.DOScale(0, 0.5f).SetEase(Curve_SwapItem_Advance_Scale_Down);
                   
            
                    Common_Expand.delayCall(this, delegate
                    {
                        if (m_item != null) MyDotweenAdd.FadeSpriteTo(m_item, 0, 0.1f, Ease.Linear);
                    }, 0.4f);
                    m_item.transform.DORotate(new Vector3(0, 0, 180), 0.5f, RotateMode.FastBeyond360).SetEase(Curve_SwapItem_Advance_Rotate_Down);
                }
                else
                {
                    if (m_item != null)
                    {
                        m_item.transform.DOScale(0, 0.5f).SetEase(Curve_SwapItem_Advance_Scale_Up);
                    
                        if (m_item.GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch)
                        {
                            Common_Expand.delayCall(this,delegate
                            {
                                
                                if (m_item == null) return;
                                
                                // Applied after the 0.5 s shrink ends, pushing the FiveMarch item
                                // a further 100 units toward negative z.
                                m_item.transform.position += new Vector3(0, 0, -100);
                            },0.5f);
                        }
                        else
                        {
                            // Items other than FiveMarch brighten their sprite material's _Bright
                            // value to 0.75 over 0.4 s instead.
                            m_item.transform.Find("Item").GetComponent<SpriteRenderer>().material.DOFloat(0.75f,"_Bright", 0.4f).SetEase(Ease.InQuad);
                        }


                    }
                }
            }
            
            
        });

        yield return new WaitForSeconds(time);
        

        // Cleared after the move time of this item, which is the longer of the two exchange moves.
        isSwapItem=false;
       
        if (m_item != null)
        {
            m_item.GetComponent<ItemManager>().AnimState = M_ItemAnimState.stay;
            // Waits one frame after setting AnimState to stay before updating the sorting layer.
            // The layer is updated only for a normal swap.
            yield return null;
            if(!isAdvanceMove)
            {
                M_Functions.SetItemLayer(m_item, deep);
            }
        }
    }

    /// <summary>
    /// 初始化地板
    /// </summary>
    private IEnumerator initFloor()
    {
        // Builds the board one frame late. It creates floors and upper items from the three level
        // maps, records the preloaded items, fills ItemIndex until IfHasMarch accepts it, then
        // places item machines and sets isReadyToStart after 0.4 s.
        yield return new WaitForEndOfFrame();

        // Cleared here and refilled from m_PreLoadItems after the floor loop. SetItemIndex uses it
        // to leave preloaded cells alone.
        m_preLoadPoses.Clear();
        
        // i is the row and j the column. Pools are indexed [column,row], while the maps are
        // row-major. For example, j = 2, i = 3 reads map index 29.
        for (int i=0;i<9;i++)
        {
            for(int j=0;j<9;j++)
            {
                if (m_preLoadPoses.Contains(new Vector2(j, i)))
                {
                    Debug.Log("跳过格子：" + new Vector2(j, i));
                    continue;
                }
                
                GameObject temp_Square;

                // Alternates the two floor prefabs in a checkerboard. Cells with an odd i + j use
                // m_Floors[0].
                if ((i + j) % 2 == 1)
                {
                    temp_Square = m_Floors[0];
                }
                else
                {
                    temp_Square = m_Floors[1];
                }
                GameObject temp_Floor = Instantiate(temp_Square, Vector3.zero, Quaternion.identity);
                temp_Floor.transform.localScale = temp_Floor.transform.localScale;
                temp_Floor.transform.SetParent(m_transform);               
                // The board is centred on the parent, so column 0 sits at -4*UnitScale and column
                // 8 at +4*UnitScale.
                temp_Floor.GetComponent<RectTransform>().localPosition = new Vector2((j - 4) * UnitScale,(i - 4) * UnitScale);
                FloorPool[j,i] = temp_Floor.GetComponent<SquareManager>();
                
                int top = m_leveManager.map_Top[i * 9 + j];
                int upper = m_leveManager.map_Upper[i * 9 + j];
                int bottom = m_leveManager.map_Bottom[i * 9 + j];
                // setState takes the layers in the order upper, bottom, top, not in map order.
                FloorPool[j, i].setState((M_SquareState)upper, (M_SquareState)bottom, (M_SquareState)top);

                //物品实例化
                TryCreateASquareItem(upper, j, i, true);

               // A bottom value of MagicGrass or ScorchedPlace anywhere on the map switches on the
               // grass or scorched mode for the whole level.
               if(bottom == (int)M_SquareState.MagicGrass && !m_leveManager.isMod_MagicGrass)
                {
                    m_leveManager.isMod_MagicGrass = true;
                }
                if(!m_leveManager.isMod_Scorched && bottom == (int)M_SquareState.ScorchedPlace)
                {
                    m_leveManager.isMod_Scorched = true;
                }

                
            }
        }
        
        if(m_leveManager.isMod_SpecailCollect)
        {
            // In collect mode the level manager preloads its special items before m_PreLoadItems
            // is read below.
            m_leveManager.PreLoadSpecialItem();
        }
       
        //预设物品点机其最大池子
        ArrayList pls = m_leveManager.m_PreLoadItems;
        ArrayList fiveMarchPoses=new ArrayList();//五消位置
        
        ArrayList currentMultyItems=new ArrayList();//当前多消物品
        // Each entry is read as {type, item index, x, y}. Its cell is marked preloaded and its
        // index written. The four multi-match types are listed for IfHasMarch, and FiveMarch is
        // also listed on its own.
        for (int i = 0; i < pls.Count; i++)
        {
            int[] vals = (int[])pls[i];
            m_preLoadPoses.Add(new Vector2(vals[2], vals[3]));
            ItemIndex[vals[2], vals[3]] = vals[1];
            switch((M_ItemType)vals[0])
            {
                case M_ItemType.CrossMarch:
                currentMultyItems.Add(new Vector2(vals[2], vals[3]));
                break;
                case M_ItemType.FourMarch_Column:
                currentMultyItems.Add(new Vector2(vals[2], vals[3]));
                break;
                case M_ItemType.FourMarch_Row:
                currentMultyItems.Add(new Vector2(vals[2], vals[3]));
                break;
                case M_ItemType.FiveMarch:
                currentMultyItems.Add(new Vector2(vals[2], vals[3]));
                fiveMarchPoses.Add(new Vector2(vals[2], vals[3]));
                break;
            }
            
        }    
        //当前关卡物品初始化
        SetItemIndex();
        
        // SetItemIndex is repeated until IfHasMarch accepts the layout, with no limit on attempts.
        while (!m_marchManager.IfHasMarch(ItemIndex,currentMultyItems,fiveMarchPoses))
        {
            SetItemIndex();
        }

        // The level manager gets the finished FloorPool before expandSquare runs.
        m_leveManager.floorPool = FloorPool;
        m_leveManager.expandSquare();//地板扩展

        if(m_leveManager.isMod_ItemMachine)
        {
            // Each machine is placed in centred local space like the floors. A machine whose PosY
            // is one above ColumnTopLine for its column is also recorded in ItemMachineAtTop_X.
            int temCount = m_leveManager.Level_ItemMachineIfos.Count;
            for(int i=0;i< temCount;++i)
            {
                var temp_info = m_leveManager.Level_ItemMachineIfos[i];
                GameObject temp_itemMachine = Instantiate(Prefab_ItemMachine, Vector2.zero, Quaternion.identity);
                temp_info.Go = temp_itemMachine;
                temp_info.Manager = temp_itemMachine.GetComponent<ItemMachineManager>();
                temp_itemMachine.transform.SetParent(transform);
                temp_itemMachine.transform.localPosition = (new Vector2(temp_info.PosX,temp_info.PosY)-Vector2.one*4)*UnitScale;
                temp_itemMachine.transform.localScale = Vector2.one;

                temp_itemMachine.GetComponent<ItemMachineManager>().InitMachine(temp_info);
                Level_ItemMachinePoses.Add(new Vector2(temp_info.PosX, temp_info.PosY));

                //获取顶部物品机位置
                if(temp_info.PosY==m_leveManager.ColumnTopLine[temp_info.PosX]+1)
                {
                    Debug.Log("顶部物品机："+temp_info.PosX);
                    ItemMachineAtTop_X.Add(temp_info.PosX);
                }

                Level_ItemMachines.Add(temp_info);
            }
        }

        // The 0.4 s pause comes before isReadyToStart is set.
        yield return new WaitForSeconds(0.4f);

        isReadyToStart = true;
    }

    /// <summary>
    /// Fills every open upper cell that has no item and no preload with a random index
    /// (RandomItemIndex + 1). If checkItemIndex cannot remove a line of three, the whole fill
    /// restarts recursively, adding a stack frame each time.
    /// </summary>
    private void SetItemIndex()
    {
        for (int c = 0; c < 9; c++)
        {
            for (int r = 0; r < 9; r++)
            {
                int temp_Upper = m_leveManager.map_Upper[c* 9 + r];
                // Upper values Empty, ItemNull and Pending and above get no random piece.
                if (temp_Upper != (int)M_SquareState.Empty && temp_Upper != (int)M_SquareState.ItemNull && temp_Upper < (int)M_SquareState.Pending)//表示可以放物体的地板
                {
                    if (ItemPool[r, c] == null && !m_preLoadPoses.Contains(new Vector2(r, c)))
                    {
                        ItemIndex[r, c] = m_leveManager.RandomItemIndex() + 1;
                        // A fresh list of tried colours for each cell, keyed 0, 1, 2… in the order
                        // they were tried.
                        Dictionary<int, int> UsedIndex = new Dictionary<int, int>();
                        if (!checkItemIndex(r, c, UsedIndex))
                        {
                            Debug.Log("重新随机！");
                            SetItemIndex();
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// If the cell completes a line of three, it records the colour as tried and asks
    /// ChangeItemIndex for another, recursing until the cell is clear. A result of 100 means no
    /// untried colour is left. Then each tried colour is placed back here, and any equal neighbour
    /// one or two cells back along either index is given the other tried colours, one at a time. It
    /// returns true at the first pairing where neither cell is in a line.
    /// </summary>
    private bool checkItemIndex(int i, int j,Dictionary<int,int> UsedIndex)
    {
        if(CheckIsItemMarch(i, j))
        {

            UsedIndex.Add(UsedIndex.Count, ItemIndex[i, j]);

            int index=m_leveManager.ChangeItemIndex(UsedIndex);
            //如果该关卡没有其他颜色可以替换
            if (index == 100)
            {
                //遍历所有重复颜色的物品，替换
                Dictionary<int, int> rep = new Dictionary<int, int>();
                // count is fixed before the loop, so the loop only tries colours that were used
                // before it began.
                int count=UsedIndex.Count;
                for (int c = 0;c<count;c++)
                {
                    //重复物品
                    ItemIndex[i, j] = UsedIndex[c];
                    //修改左边相同物品
                    if (i>0 && ItemIndex[i - 1, j] == ItemIndex[i, j])
                    {
                        rep = new Dictionary<int, int>();
                        for (int cc = 0; cc < count; cc++)
                        {
                            //该位置不参与
                            if (cc == c)
                                continue;

                            ItemIndex[i - 1, j] = UsedIndex[cc];
                            //左边替换检测完毕后，如果无重复，就真确了
                            if (!CheckIsItemMarch(i - 1, j)&&!CheckIsItemMarch(i, j))
                            {
                                return true;
                            }

                        }
                        // Restores the neighbour's colour: it equalled ItemIndex[i,j], which is
                        // UsedIndex[c].
                        ItemIndex[i - 1, j] = UsedIndex[c];
                    }
                    //修改上方相同物品
                    if (j>0 &&  ItemIndex[i, j - 1] == ItemIndex[i, j])
                    {
                        rep = new Dictionary<int, int>();
                        for (int cc = 0; cc < count; cc++)
                        {
                            //该位置不参与
                            if (cc == c)
                                continue;

                            ItemIndex[i, j-1] = UsedIndex[cc];
                            //替换检测完毕后，如果无重复，就真确了
                            if (!CheckIsItemMarch(i, j - 1)&&!CheckIsItemMarch(i, j))
                            {
                                return true;
                            }

                        }
                        ItemIndex[i, j - 1] = UsedIndex[c];
                    }
                    //修改左边间隔1相同物品
                    if (i>1 &&  ItemIndex[i - 2, j] == ItemIndex[i, j])
                    {
                        rep = new Dictionary<int, int>();
                        for (int cc = 0; cc < count; cc++)
                        {
                            //该位置不参与
                            if (cc == c)
                                continue;

                            ItemIndex[i-2, j] = UsedIndex[cc];
                            //左边替换检测完毕后，如果无重复，就真确了
                            if (!CheckIsItemMarch(i-2, j)&&!CheckIsItemMarch(i, j))
                            {
                                return true;
                            }

                        }
                        ItemIndex[i-2, j] = UsedIndex[c];
                    }
                    //修改上方间隔1相同物品
                    if (j>1 && ItemIndex[i, j-2] == ItemIndex[i, j])
                    {
                        rep = new Dictionary<int, int>();
                        for (int cc = 0; cc < count; cc++)
                        {
                            //该位置不参与
                            if (cc == c)
                                continue;

                            ItemIndex[i, j-2] = UsedIndex[cc];
                            //替换检测完毕后，如果无重复，就真确了
                            if (!CheckIsItemMarch(i, j - 2)&&!CheckIsItemMarch(i, j))
                            {
                                return true;
                            }

                        }
                        ItemIndex[i, j-2] = UsedIndex[c];
                    }
                }
                // When no pairing works, ItemIndex[i,j] keeps the last tried colour and
                // SetItemIndex restarts the fill.
                return false;
            }
            // A new colour from ChangeItemIndex is tested again recursively, because it may form a
            // line of its own.
            ItemIndex[i, j] = index;
            return checkItemIndex(i, j, UsedIndex);
        }
        return true;
    }


    /// <summary>
    /// 检测物品是不是在匹配列上
    /// </summary>
    /// <param name="i"></param>
    /// <param name="j"></param>
    /// <returns></returns>
    private bool CheckIsItemMarch(int i, int j)
    {
        // Scans a five-cell window from -2 to +2 along each index and counts runs equal to the
        // centre value. Any run of three inside that window covers the centre, so a count above 2
        // means the cell is in a line. For example, 5,5,5,2,7 with the first cell as centre hits 3
        // at a = 0. Cells outside the board reset the count. Any 42 met in the window is rewritten
        // to 8 in ItemIndex itself.
        bool isMarch = false;
        int currentCount = 0;
        int index = ItemIndex[i,j];
        if (index == 42) index = 8;
        for (int a = -2; a < 3; a++)
        {
            if (i + a >= 0 && i + a < 9)
            {
                if (ItemIndex[i+a, j] == 42)
                    ItemIndex[i+a,j] = 8;
            }
            if (i + a >= 0 && i + a < 9 &&( ItemIndex[i + a,j] == ItemIndex[i, j]))
            {
                currentCount += 1;
                if (currentCount > 2) { isMarch = true;break; }
            }
            else currentCount = 0;
        }
        currentCount = 0;
        for (int a = -2; a < 3; a++)
        {
            if (j + a >= 0 && j + a < 9)
            {
                if (ItemIndex[i, j+a] == 42)
                    ItemIndex[i, j+a] = 8;
            }
            if (j + a >= 0 && j + a < 9 &&(ItemIndex[i, j + a] == ItemIndex[i, j])) 
            {
                currentCount += 1;
                if (currentCount > 2) { isMarch = true;break; }
            }
            else currentCount = 0;
        }
        return isMarch;
    }
    //鼠标控制
    void GetInput()
    {
        // Any mouse motion this frame sets isSlide. The flag is cleared only when a swap starts.
        touchSpeed = new Vector3(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));

        if (touchSpeed.magnitude > 0){
            isSlide = true;
        }
        if (Input.GetMouseButton(0))
        {
            Vector2 mous = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            lastPosition = mous;
            // The trail effect appears only when the press is within half a unit of the current
            // item, and it follows that item.
            if (moveEffect == null && currentItem != null)
            {
                if ((currentPositionByPexil - mous).magnitude < UnitScale / 2f)
                {
                    moveEffect = PoolMaster.GetInstance().SpawnItem(PoolType.ItemMoveEffect, currentPositionByPexil, Quaternion.identity);
                    PoolMaster.GetInstance().SetFollowTarget(moveEffect, currentItem.transform);
                }
            }
            if (isClick)
            {
                // Pressing outside the board cancels the drag origin, so the next press inside
                // sets a new origin.
                if (checkEdgeByPixel(mous))
                {
                    StartPos = M_Functions.Pos_Unavailable;
                    return;
                }
                //保存鼠标点击状态当鼠标首次点击时刷新所有数据
                if (StartPos == M_Functions.Pos_Unavailable)
                {
                    StartPos = mous;
                }
                else
                {
                    //鼠标按住时检测偏移量判断交换物体
                    if (Mathf.Abs(mous.x - StartPos.x) > SlideUnit && Mathf.Abs(mous.x - StartPos.x) > Mathf.Abs(mous.y - StartPos.y))//左右交换
                    {
                        // Horizontal wins only when the x offset passes SlideUnit and is larger
                        // than the y offset. Otherwise y is tested against SlideUnit alone.
                        int dx = (int)(mous.x - StartPos.x);
                        // dx/|dx| gives the direction. For example, 35.7 truncates to dx = 35,
                        // which gives +1.
                        Vector2 target = new Vector2(dx / Mathf.Abs(dx), 0);
                        // The target index is centred like currentPositionByIndex. Its pixel
                        // position is that index times UnitScale.
                        targetPositionByIndex = currentPositionByIndex + target;
                        targetPositionByPexil = targetPositionByIndex * UnitScale;
                        if (!checkEdgeByIndex(targetPositionByIndex))
                        {
                            targetItem = ItemPool[Mathf.RoundToInt(targetPositionByIndex.x + 4), Mathf.RoundToInt(targetPositionByIndex.y + 4)];

                            // SwapItemByIndex clears isClick once it passes the step check, so a
                            // press normally makes one swap attempt.
                            SwapItemByIndex(currentPositionByIndex, targetPositionByIndex,false);
                        }
                        else
                        {
                            // The analytics count is throttled per key: repeats within 0.1 s are
                            // not sent.
                            if (!Common_Expand.isTimeLock("SwapFail_OutOffEdge", 0.1f))
                                Glb<Aux_UnityAndroid>.Inst.umengEvent_Count("SwapFail_OutOffEdge");
                        }
                    }
                    else if (Mathf.Abs(mous.y - StartPos.y) > SlideUnit)//上下交换
                    {
                        int dy = (int)(mous.y - StartPos.y);
                        Vector2 target = new Vector2(0, dy / Mathf.Abs(dy));
                        targetPositionByIndex = currentPositionByIndex + target;
                        targetPositionByPexil = targetPositionByIndex * UnitScale;
                        if (!checkEdgeByIndex(targetPositionByIndex))
                        {
                            targetItem = ItemPool[Mathf.RoundToInt(targetPositionByIndex.x + 4), Mathf.RoundToInt(targetPositionByIndex.y + 4)];
                            SwapItemByIndex(currentPositionByIndex, targetPositionByIndex,false);
                        }
                        else
                        {
                            if (!Common_Expand.isTimeLock("SwapFail_OutOffEdge", 0.1f))
                                Glb<Aux_UnityAndroid>.Inst.umengEvent_Count("SwapFail_OutOffEdge");
                        }
                    }
                    else
                    {
                        // A move above 10% of SlideUnit while the mouse is moving counts as
                        // sliding on the map. A later still frame reports SwapFail_SlideShort if
                        // no swap happened, throttled to once per 0.5 s, and then resets both
                        // flags.
                        if((isSlide && (Mathf.Abs(mous.y-StartPos.y)>SlideUnit*0.1f||Mathf.Abs(mous.x-StartPos.x)>SlideUnit*0.1f)))
                        {
                            isSlideInMap=true;
                        }
                        else
                        {
                            if (isSlideInMap && !isSwapSuccess && !Common_Expand.isTimeLock("SwapFail_SlideShort", 0.5f))
                                Glb<Aux_UnityAndroid>.Inst.umengEvent_Count("SwapFail_SlideShort");

                            isSlideInMap = false;
                            isSwapSuccess=false;
                        }
                    }

                    // Each frame of a held click past the origin schedules the trail's removal
                    // 0.25 s later.
                    CleanMoveEffect(0.25f);
                }
            }
            else
            {
                Debug.Log("非点击");
            }
        }
        else
        {
            // Releasing the button ends the press and removes the trail at once.
            isClick = false;
            // Releasing the button ends the press and removes the trail at once.
            CleanMoveEffect();
        }
    }

    /// <summary>
    /// The despawn reads moveEffect when the delay ends, so it removes whatever effect is current
    /// at that moment and then sets the field to null.
    /// </summary>
    void CleanMoveEffect(float time=0)
    {
        if (moveEffect != null)
        {
            Common_Expand.delayCall(this, delegate {

                PoolMaster.GetInstance().DespawnItem(moveEffect);
                moveEffect = null;
            }, time);

        }
    }

}
