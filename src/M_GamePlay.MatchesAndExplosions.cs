/*
 * Resolves what happens after a board check: detected matches are exploded, scored and turned into
 * special items, and otherwise the game returns to play, starts a queued color bomb or moves a
 * harvest phase on. checkMatch chooses the branch. destroyAndCreatNewItems sends work either to
 * the five-match path (doFiveMarchExpolosin, which spawns lightning that later calls
 * resetFiveMarchExplosionItems) or to the ordered path (doOrderExplosions, which calls
 * doPairExplosionInOrderGroup for each matched set). Grid cells are indexed 0..8 on both axes, and
 * a cell's local position is (index - 4) * UnitScale. Shared fields such as ItemPool,
 * m_ItemPoint_All, explosionCount and fiveMarchCount link the stages, and m_gameState tells the
 * rest of the loop which stage is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class M_GamePlay : MonoBehaviour
{
    /// <summary>
    /// Converts a world-space point into centre-relative grid units and applies the edge test. For
    /// example, offset.x + 5 * UnitScale becomes 5, which is past 4.6, so the point counts as off
    /// the board.
    /// </summary>
    public bool checkEdgeByPixel(Vector2 position)
    {
        position -= M_Functions.GamePosOffset;
        return checkEdgeByIndex(position / UnitScale);
    }

    /// <summary>
    /// Expects centre-relative grid units, where cell indices 0..8 map to -4..4. The 4.6 limit
    /// leaves a margin of just over half a cell beyond the outermost cells before a point counts as
    /// an edge.
    /// </summary>
    public bool checkEdgeByIndex(Vector2 position)
    {
        if (Mathf.Abs(position.x) > 4.6f || Mathf.Abs(position.y) > 4.6f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Called once a board check is due. The result of m_marchManager.checkMatch picks one of three
    /// outcomes: explode the matches, continue or end the harvest phase, or return control to the
    /// player. Each branch sets m_gameState so the rest of the loop knows what to wait for.
    /// </summary>
    private void checkMatch()
    {
        if (m_marchManager.checkMatch())
        {
            // On the first harvest pass, while steps remain, the step-change coroutine runs before
            // anything is exploded. isFirstHarvest is cleared so that later passes fall through to
            // the normal explosion path.
            if (isHarvest && isFirstHarvest && m_leveManager.getSteps() > 0)
            {
                m_gameState = M_GameState.justWait;
                StartCoroutine(HarvestStepChange(HarvestOrigCount));
                isFirstHarvest = false;
                return;
            }

            // isMarchSucces lets a later no-match pass know a cascade just finished, so it can go
            // straight back to waitToPlay.
            isMarchSucces = true;
            m_gameState = M_GameState.justWait;

            destroyAndCreatNewItems();

            // isUseStep is set by a player move. The move counter is charged here, only after a
            // match is confirmed, and is charged once because the flag is cleared straight after.
            if (isUseStep)
            {
                m_leveManager.moveOnce();
                isNewMoveCheck = true;
                isUseStep = false;
            }
        }
        else
        {
            // In harvest mode a board with no matches either starts another step change, if steps
            // remain, or finishes the level through HarvestEnd.
            if (isHarvest)
            {
                if (m_leveManager.getSteps() > 0)
                {
                    m_gameState = M_GameState.justWait;
                    StartCoroutine(HarvestStepChange(HarvestOrigCount));
                }
                else
                {
                    m_gameState = M_GameState.levelComplete;
                    m_leveManager.HarvestEnd();
                }
            }
            else
            {
                // Queued color bombs start one per no-match pass, oldest first. The
                // waitToColorBomb check keeps a second bomb from starting while one is already
                // running. The started bomb is also taken out of m_ColorBombs, which holds the
                // bombs still on the board.
                if (m_BombStartList.Count > 0 && m_gameState != M_GameState.waitToColorBomb)
                {
                    m_BombStartList[0].Bomb_Go.GetComponent<ColorBombManager>().BombStart();
                    m_gameState = M_GameState.waitToColorBomb;

                    if (m_ColorBombs.Contains(m_BombStartList[0]))
                    {
                        m_ColorBombs.Remove(m_BombStartList[0]);
                    }

                    m_BombStartList.RemoveAt(0);
                }
                else if (isMarchSucces)
                {
                    m_gameState = M_GameState.waitToPlay;
                    waitTime = -1;
                    isMarchSucces = false;
                }
                else
                {
                    if (!isNewMoveCheck)
                    {
                        m_gameState = M_GameState.waitToPlay;
                        waitTime = -1;
                    }

                    isResetAllItems = false;
                    m_gameState = M_GameState.waitToPlay;
                    isSquareMarchCheck = false;
                }

                // Restarts the idle countdown that decides when a hint is shown, once control is
                // about to return to the player.
                waitHintTime = HintTime;
            }
        }
    }

    /// <summary>
    /// Shortcut for the non-harvest call.
    /// </summary>
    private void destroyAndCreatNewItems()
    {
        destroyAndCreatNewItems(false);
    }

    /// <summary>
    /// explosionCount is reset here and then incremented once for the branch that starts. The
    /// ordered path pays back that extra count with its final decrement in doOrderExplosions. When
    /// no five-match explosion starts, the state moves to waitToCreateNew with a 0.1 s waitTime so
    /// new items are created afterward. The five-match path sets its own state instead.
    /// </summary>
    private void destroyAndCreatNewItems(bool isHarvest)
    {
        bool haveFiveMarchExplosion = false;

        explosionCount = 0;

        bool fiveMarchTag = false;

        // A swap of two specials: checkExchangeExplosion fills the explosion lists. A non-empty
        // five-match list takes the five-match path, and FiveMarch2FourMarch is reset so that
        // four-match conversions start again with a column.
        if (isExchangeMarch)
        {
            isExchangeMarch = false;
            fiveMarchTag = true;
            m_marchManager.checkExchangeExplosion(targetItem, currentItem);

            if (m_FiveMarchMultyExploList.Count > 0)
            {
                explosionCount++;
                doFiveMarchExpolosin();
                haveFiveMarchExplosion = true;
                FiveMarch2FourMarch = 0;
            }
            else
            {
                explosionCount++;
                doMultyExplosion();
            }
        }
        else if (isToolMarch)
        {
            // Plain reference assignment, so both fields now point at the same ArrayList of
            // positions the tool hits.
            m_FiveMarchMultyExploList = m_toolDestryItem;
            explosionCount++;
            doFiveMarchExpolosin();
            haveFiveMarchExplosion = true;
        }
        else
        {
            explosionCount++;
            StartCoroutine(doOrderExplosions());
        }

        if (!haveFiveMarchExplosion)
        {
            m_gameState = M_GameState.waitToCreateNew;
            waitTime = 0.1f;
        }
    }

    /// <summary>
    /// Starts a five-match style explosion, either from a tool or from a matched five-item. It
    /// works out the origin cell (LocalPos), a color and an index. fiveMarchCount is set to the
    /// number of target cells, and the state is set to waitToFiveMarchExplosion. For tools it then
    /// spawns one lightning per target. The index is passed through to the lightning effect and
    /// later read by resetFiveMarchExplosionItems.
    /// </summary>
    private void doFiveMarchExpolosin()
    {
        Vector2 LocalPos;
        int index;
        Vector2 origFiveMPos = M_Functions.Pos_Unavailable;

        // For tools, the origin is one cell above the tool target. The target's item type picks
        // the index (1001, 1002 or 1003), and any other type keeps 1000.
        if (isToolMarch)
        {
            LocalPos = m_toolTargetPos + Vector2.up;
            index = 1000;

            m_FiveMarchColor = m_toolTarget.GetComponent<ItemManager>().m_Color;

            switch (m_toolTarget.GetComponent<ItemManager>().ItemType)
            {
                case M_ItemType.CrossMarch:
                    index = 1001;
                    break;

                case M_ItemType.FourMarch_Column:
                    index = 1002;
                    break;

                case M_ItemType.FourMarch_Row:
                    index = 1002;
                    break;

                case M_ItemType.SquareMarch:
                    index = 1003;
                    break;
            }
        }
        else
        {
            // Walks a shallow copy of m_wholeMarch, because ItemPool entries are cleared and items
            // are removed during the loop. LocalPos and index default to the first entry of
            // m_MultyExplosionList, which holds a position at [0] and an int at [1].
            ArrayList markMulyList =
                (ArrayList) m_wholeMarch.Clone();
            bool haveFiveMarch = false;
            LocalPos = (Vector2) ((ArrayList) m_MultyExplosionList[0])[0];

            m_FiveMarchColor = M_ItemColor.Color_Multy;
            index = (int) ((ArrayList) m_MultyExplosionList[0])[1];

            Vector2 fiveTempPos = Vector2.zero;

            for (int i = 0; i < markMulyList.Count; i++)
            {
                Vector2 pos = (Vector2) markMulyList[i];
                Debug.Log(pos.ToString() + haveFiveMarch);
                GameObject item = ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)];
                if (item != null)
                {
                    // Only the first FiveMarch item found becomes the effect origin. Its pool cell
                    // is emptied so the item is not treated as a normal piece afterward.
                    if (!haveFiveMarch && item.GetComponent<ItemManager>().ItemType == M_ItemType.FiveMarch)
                    {
                        haveFiveMarch = true;
                        LocalPos = pos;
                        fiveTempPos = pos;
                        m_multyExplosionEffect_5 =
                            item.transform.Find("Item").GetComponent<MultyExPlosionEffect_5>();
                        ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] = null;
                    }
                    else
                    {
                        // Every other matched item is animated away. The color keeps being
                        // overwritten, so the last non-five item decides m_FiveMarchColor. Items
                        // at x > 4 move left (-1) and the rest move right.
                        m_FiveMarchColor = item.GetComponent<ItemManager>().m_Color;

                        origFiveMPos = pos;

                        int moveDir = 1;
                        if (pos.x > 4)
                        {
                            moveDir = -1;
                        }

                        m_moveEffectManager.removeItem(item, pos, moveDir, true, true);
                    }
                }
            }

            FiveMarchIndex = index;
            // Plays the color-specific five-match animation at the five-item's cell. It then
            // raises the renderer's sorting order by one so the effect draws above neighbouring
            // pieces. The effect reference is cleared afterward so the next five-match has to find
            // its own.
            m_multyExplosionEffect_5.setAnimation(
                GetAnimationName(m_FiveMarchColor, AnimationType.BaoZha_5), false, Mathf.RoundToInt(fiveTempPos.x),
                Mathf.RoundToInt(fiveTempPos.y), m_FiveMarchColor, index);
            MeshRenderer mr = m_multyExplosionEffect_5.transform.GetComponent<MeshRenderer>();
            mr.sortingOrder = mr.sortingOrder + 1;

            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_Show);

            m_multyExplosionEffect_5 = null;
        }

        // fiveMarchCount is counted down by resetFiveMarchExplosionItems as each lightning lands.
        fiveMarchCount = m_FiveMarchMultyExploList.Count;
        m_gameState = M_GameState.waitToFiveMarchExplosion;

        // m_CheckPoses1050 collects [position, Normal] pairs, but only when the index is 1050.
        m_CheckPoses1050.Clear();

        // Lightning for tools is spaced out by row. Targets in the same row as the first target
        // fire at once. A target in another row is handed to Common_Expand.delayCall with a delay
        // of duration * order * random(0.8..1.2), and order rises with each delayed target. For
        // example, with duration 0.1 the third delayed target fires after about 0.24 to 0.36 s.
        if (isToolMarch)
        {
            int lastY = 100;
            float duration = 0.1f;

            //优化，如果消除的太多了（开始优化方式是个数），则将时间间隔设低一点，因为这个方法没办法批量运算。
            if (m_FiveMarchMultyExploList.Count > 8)
            {
                // For more than 8 targets the spacing shrinks toward 0.05 s. For example, 10
                // targets give 0.05 + 0.005 = 0.055 s.
                duration = 0.05f + 0.05f / m_FiveMarchMultyExploList.Count;
            }

            int oddCountOrder = 1;
            for (int i = 0, m_FiveMarchMultyExploListCount = m_FiveMarchMultyExploList.Count;
                i < m_FiveMarchMultyExploListCount;
                i++)
            {
                Vector2 m_posIndex = (Vector2) m_FiveMarchMultyExploList[i];
                int thisY = Mathf.RoundToInt(m_posIndex.y);

                if (lastY == 100)
                {
                    lastY = thisY;
                }

                // The bolt runs from the origin cell's local position to the target floor's local
                // position. The difference vector sets both its length and its angle in
                // createHarvestLightning.
                Action fun = () =>
                {
                    Vector2 m_posIndex2 = FloorPool[Mathf.RoundToInt(m_posIndex.x), thisY].transform.localPosition;
                    Vector2 localPosition = (LocalPos - Vector2.one * 4f) * UnitScale;
                    Vector2 temp = m_posIndex2 - localPosition;
                    float lengthY = temp.magnitude / 450f;
                    StartCoroutine(createLighting(localPosition, temp, m_posIndex, index));
                    if (index == 1050)
                    {
                        ArrayList al2 = new ArrayList();
                        al2.Add(m_posIndex);
                        al2.Add(M_ItemType.Normal);
                        m_CheckPoses1050.Add(al2);
                    }
                };

                if (thisY != lastY)
                {
                    float delayTime = duration * oddCountOrder++ * UnityEngine.Random.Range(0.8f, 1.2f);
                    Common_Expand.delayCall(this, () =>
                    {
                        lastY = thisY;
                        fun.Invoke();
                    }, delayTime);
                }
                else
                {
                    fun.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// Non-harvest wrapper. It waits for the whole lightning coroutine to finish.
    /// </summary>
    private IEnumerator createLighting(Vector2 localPosition, Vector2 temp, Vector2 m_posIndex, int index)
    {
        yield return createHarvestLightning(localPosition, temp, m_posIndex, index, false);
    }

    /// <summary>
    /// The first bolt after isFirstLightning is set appears at once and clears the flag. Later
    /// bolts wait a random 0 to 0.6 s so they don't all land together. The prefab is 450 units long
    /// at scale 1, so its Y scale is the distance / 450. It is rotated by the angle of the vector
    /// (atan2, converted to degrees, then -90) so it points at the target. The effect's
    /// setAnimation receives the index and target cell and takes over from there.
    /// </summary>
    private IEnumerator createHarvestLightning(Vector2 localPosition, Vector2 temp, Vector2 m_posIndex, int index,
        bool isHarvest)
    {
        float lengthY = temp.magnitude / 450f;
        if (m_leveManager.isFirstLightning)
        {
            m_leveManager.isFirstLightning = false;
        }
        else
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.6f));
        }

        GameObject lighting = Instantiate(m_LightningHarvest,
            localPosition + M_Functions.GamePosOffset,
            Quaternion.Euler(0, 180, (-Mathf.Atan2(temp.y, temp.x) / Mathf.PI * 180f) - 90));
        lighting.transform.localScale = new Vector2(1, lengthY);
        lighting.GetComponent<MultyExPlosionEffect>().setAnimation(index, m_posIndex, isHarvest);
    }

    /// <summary>
    /// Harvest counterpart of the lightning. It uses the same first-is-immediate rule with a
    /// shorter random wait (0 to 0.2 s), adds a 1000-point score popup at the item in the item's
    /// score color, and spawns the harvest effect on the item.
    /// </summary>
    private IEnumerator createHarvestFx(Vector2 localPosition, GameObject item, Vector2 m_posIndex, int index,
        bool isHarvest, int x = -1, int y = -1)
    {
        Vector2 temp = item.transform.position;
        
        if (m_leveManager.isFirstLightning)
        {
            m_leveManager.isFirstLightning = false;
        }
        else
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.2f));
        }

        m_leveManager.addScore(1000, temp, 0.2f, Common_Expand.getScoreColor(item));

        GameObject fxObj = Instantiate(m_harvestFx, temp, Quaternion.identity);
        fxObj.transform.localScale = Vector3.one;
        fxObj.GetComponent<MultyExPlosionEffect>().setAnimation(index, m_posIndex, isHarvest);
    }

    /// <summary>
    /// Two-argument entry point. If the cell is empty it returns null and leaves fiveMarchCount
    /// reduced by one. Otherwise it restores the count and hands off to the three-argument
    /// overload, which does the decrement itself.
    /// </summary>
    public GameObject resetFiveMarchExplosionItems(int index, Vector2 m_pos)
    {
        fiveMarchCount--;
        int x = Mathf.RoundToInt(m_pos.x), y = Mathf.RoundToInt(m_pos.y);
        GameObject item = ItemPool[x, y];
        if (item == null)
        {
            return null;
        }

        fiveMarchCount++;
        return resetFiveMarchExplosionItems(index, m_pos, false);
    }
    
    /// <summary>
    /// Called when a five-match or tool lightning reaches a cell. Each call lowers fiveMarchCount
    /// by one. For tool strikes it attaches a looping effect child named "FiveEffect" and starts
    /// the item's dance. Normal items are then converted according to the index: 1001 or 1010 make
    /// a cross item, 1002 or 1020 make a four-match item. The method returns whatever ItemPool
    /// holds at the cell afterward.
    /// </summary>
    public GameObject resetFiveMarchExplosionItems(int index, Vector2 m_pos, bool isHarvest)
    {
        fiveMarchCount--;
        int x = Mathf.RoundToInt(m_pos.x), y = Mathf.RoundToInt(m_pos.y);
        GameObject item = ItemPool[x, y];
        if (item != null)
        {
            if (isToolMarch)
            {
                GameObject go = Instantiate(m_lightning,
                    (m_pos - Vector2.one * 4f) * UnitScale + M_Functions.GamePosOffset,
                    Quaternion.identity);
                go.name = "FiveEffect";
                go.transform.parent = item.transform;
                go.GetComponent<SkeletonAnimation>().state.SetAnimation(1,
                    M_Functions.AniamtionAction.putong_xunhuan_5,
                    true);
                item.GetComponent<ItemManager>().StartFiveMarchDance();
            }

            if (item.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
            {
                // The cross item takes the five-match color, except in harvest where it keeps the
                // replaced item's own color. The old object is destroyed and a new one is put in
                // its cell. In harvest it also plays an entrance and starts its dance again after
                // 0.35 s, but only if the cell is still occupied.
                if (index == 1001 || index == 1010)
                {
                    M_ItemColor m_newColor = m_FiveMarchColor;
                    if (isHarvest)
                    {
                        m_newColor = item.GetComponent<ItemManager>().m_Color;
                    }
                    
                    Destroy(ItemPool[x, y]);
                    ItemPool[x, y] = CreateCrossItem(new Vector2(x, y), m_newColor);
                    ItemPool[x, y].transform.localScale = Vector2.one * 1;
                    if (isHarvest)
                    {
                        m_moveEffectManager.entrance(ItemPool[x,y], m_pos, 0f);
                        Common_Expand.delayCall(this, () =>
                        {
                            if (ItemPool[x, y] != null)
                            {
                                ItemPool[x, y].GetComponent<ItemManager>().StartFiveMarchDance();
                            }
                        }, 0.35f);
                        
                        if (ItemPool[x, y] != null)
                        {
                            ItemPool[x, y].GetComponent<ItemManager>().StartFiveMarchDance();
                        }
                    }
                }
                else if (index == 1002 || index == 1020)
                {
                    //生成4力
                    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Four);
                    // FiveMarch2FourMarch alternates the orientation: the first conversion (value
                    // 0) is a column and the second (value 1) is a row. From the third on, the
                    // choice comes from M_Functions.RandomInt(2), where 0 gives a column and any
                    // other value a row. A row is the same prefab turned 90 degrees.
                    GameObject multyItem;
                    M_ItemType m_itemType = M_ItemType.FourMarch_Column;
                    int randomSelect = FiveMarch2FourMarch;
                    if (randomSelect > 1)
                    {
                        randomSelect = M_Functions.RandomInt(2);
                    }

                    if (randomSelect == 0)
                    {
                        multyItem =
                            ((GameObject) Instantiate(m_MultyItems[0], Vector2.zero, Quaternion.identity));
                    }
                    else
                    {
                        m_itemType = M_ItemType.FourMarch_Row;
                        multyItem = ((GameObject) Instantiate(m_MultyItems[0], Vector2.zero,
                            Quaternion.Euler(0, 0, 90)));
                    }

                    FiveMarch2FourMarch++;
                    multyItem.transform.parent = ItemPool[x, y].transform;
                    multyItem.transform.localPosition = new Vector3(0, 0, -0.5f);
                    // The item keeps its GameObject and becomes a four-match item by changing
                    // ItemType. The instantiated skeleton is shrunk to zero and destroyed. Where a
                    // replacement sprite exists, the sprite is swapped: index 0 for rows, index 1
                    // for columns.
                    ItemManager itemManager = ItemPool[x, y].GetComponent<ItemManager>();
                    itemManager.ItemType = m_itemType;
                    multyItem.GetComponent<SkeletonAnimation>().transform.localScale = Vector3.zero;
                    Common_Expand.destroy(multyItem.GetComponent<SkeletonAnimation>().gameObject);

                    if (m_itemType == M_ItemType.FourMarch_Row)
                    {
                        if (itemManager.m_newSprChange[0] != null)
                            itemManager.m_spriteRenderer.sprite = itemManager.m_newSprChange[0];
                    }
                    else
                    {
                        if (itemManager.m_newSprChange[1] != null)
                            itemManager.m_spriteRenderer.sprite = itemManager.m_newSprChange[1];
                    }
                }
            }
        }

        return ItemPool[x, y];
    }

    /// <summary>
    /// Coroutine for ordinary matches. m_AllOrderExplosionPairs holds groups, each group holds
    /// lists of position sets, and each set is exploded by doPairExplosionInOrderGroup. Every group
    /// adds one to explosionCount and releases it one frame after the group is done. Every set adds
    /// one, which doPairExplosionInOrderGroup releases. The final decrement balances the count
    /// added by destroyAndCreatNewItems.
    /// </summary>
    private IEnumerator doOrderExplosions()
    {
        Color scoreColor = Vals.Inst._floatScoreColors[0];

        for (int i = 0; i < m_AllOrderExplosionPairs.Count; i++)
        {
            int ItemCount = 0;
            Vector2 m_ScorePos = Vector2.zero;
            Vector2 m_NewItemPoint = M_Functions.Pos_Unavailable;
            explosionCount++;

            ArrayList m_group = (ArrayList) m_AllOrderExplosionPairs[i];
            for (int j = 0; j < m_group.Count; j++)
            {
                ArrayList m_pairs = (ArrayList) m_group[j];
                ArrayList m_CheckPairs = new ArrayList();
                for (int j1 = 0; j1 < m_pairs.Count; j1++)
                {
                    ArrayList m_pair = (ArrayList) m_pairs[j1];
                    ItemCount += m_pair.Count;
                    for (int j2 = 0; j2 < m_pair.Count; j2++)
                    {
                        Vector2 pos = (Vector2) m_pair[j2];
                        m_ScorePos += pos;
                        // Positions outside 0..8 are skipped for pool lookups, but they have
                        // already been added to ItemCount and the position sum.
                        if (Mathf.RoundToInt(pos.x) < 0 || Mathf.RoundToInt(pos.x) > 8 || Mathf.RoundToInt(pos.y) < 0 ||
                            Mathf.RoundToInt(pos.y) > 8)
                            continue;
                        if (ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] != null)
                        {
                            scoreColor = Common_Expand.getScoreColor(
                                ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)]);
                        }

                        // The first position that is also a converge point (m_ItemPoint_All)
                        // becomes the anchor for the score popup.
                        if (m_NewItemPoint == M_Functions.Pos_Unavailable && m_ItemPoint_All.Contains(pos))
                        {
                            m_NewItemPoint = pos;
                        }
                    }

                    explosionCount++;
                    doPairExplosionInOrderGroup(m_pair);

                    // In harvest mode the sets in a group are staggered by 0.05 to 0.1 s.
                    if (isHarvest)
                    {
                        yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.1f));
                    }
                }
            }

            // Groups of three or more score ItemCount * (ItemCount - 1) * 10: for example, 3 items
            // give 60, 4 give 120 and 5 give 200. The popup goes at the converge point, or at the
            // average cell when there is none, and no score is added during harvest.
            if (ItemCount > 2)
            {
                int score = ItemCount * (ItemCount - 1) * 10;
                if (m_NewItemPoint == M_Functions.Pos_Unavailable)
                {
                    m_ScorePos = (m_ScorePos / ItemCount - Vector2.one * 4f) * UnitScale;
                }
                else
                {
                    m_ScorePos = (m_NewItemPoint - Vector2.one * 4f) * UnitScale;
                }

                if (!isHarvest)
                {
                    m_leveManager.addScore(score, m_ScorePos + M_Functions.GamePosOffset, 0.2f, scoreColor);
                }
            }

            yield return null;
            explosionCount--;
        }

        explosionCount--;
        yield return null;
    }

    /// <summary>
    /// Explodes one matched set. If the set holds a converge point from m_ItemPoint_All, every
    /// piece merges into that cell and a collected or special item is produced there. Otherwise the
    /// pieces simply fly off the board. Either way it gathers block-check entries and cleared
    /// positions for blocker and color-bomb handling, and it releases one explosionCount at the
    /// end.
    /// </summary>
    private void doPairExplosionInOrderGroup(ArrayList m_pair)
    {
        // soundCombo climbs by one per set and stops at 9.
        if (soundCombo < 9)
        {
            soundCombo++;
        }

        bool hasConvergePoint = false;
        Vector2 comboPoint = Vector2.zero;
        ArrayList checkBlocks = new ArrayList();

        List<Vector2> clearedPoses = new List<Vector2>();

        M_ItemColor m_selectColor = M_ItemColor.Color_Null;
        bool isRealExplosion = false;

        // Walks the converge points from last to first. Each one found in this set runs the whole
        // merge step, with m_pos as the target cell.
        for (int k = (m_ItemPoint_All.Count - 1), count = m_ItemPoint_All.Count; k >= 0; k--)
        {
            Vector2 m_pos = (Vector2) m_ItemPoint_All[k];

            if (m_pair.Contains(m_pos))
            {
                GameObject m_newItem = ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)];
                hasConvergePoint = true;
                comboPoint = m_pos;

                int addPower = 0;
                bool m_haveDragon = false;

                //统计冰块数量
                int iceNumber = 0;
                
                for (int k1 = 0; k1 < m_pair.Count; k1++)
                {
                    Vector2 temp = (Vector2) m_pair[k1];
                    if (Mathf.RoundToInt(temp.x) < 0 || Mathf.RoundToInt(temp.x) > 8 ||
                        Mathf.RoundToInt(temp.y) < 0 || Mathf.RoundToInt(temp.y) > 8)
                        continue;
                    ArrayList m_BeeHiveCheckList = new ArrayList();
                    GameObject item = ItemPool[Mathf.RoundToInt(temp.x), Mathf.RoundToInt(temp.y)];

                    if (item != null && item.GetComponent<ItemManager>().isIcing)
                    {
                        iceNumber++;
                    }
                    
                    ItemManager thisItem = item != null ? item.GetComponent<ItemManager>() : null;
                    // Task progress: an iced normal item counts as one honeyAnimal, and each
                    // non-iced normal item counts for its color's element plus one 'anyone'.
                    // Color_Bless counts the same as Color_R.
                    if (item != null && thisItem.ItemType == M_ItemType.Normal)
                    {
                        if (thisItem.isIcing)
                        {
                            TaskSystem.GetInstance().AddDataInBuffer(ElementType.honeyAnimal, 1);
                        }
                        else
                        {
                            switch (thisItem.m_Color)
                            {
                                case M_ItemColor.Color_B:
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.aFeng, 1);
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.anyone, 1);
                                    break;
                                case M_ItemColor.Color_G:
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.hawkMother, 1);
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.anyone, 1);
                                    break;
                                case M_ItemColor.Color_O:
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.beeHawk, 1);
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.anyone, 1);
                                    break;
                                case M_ItemColor.Color_R:
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.pig, 1);
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.anyone, 1);
                                    break;
                                case M_ItemColor.Color_V:
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.wolf, 1);
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.anyone, 1);
                                    break;
                                case M_ItemColor.Color_Y:
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.aLe, 1);
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.anyone, 1);
                                    break;
                                case M_ItemColor.Color_Bless:
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.pig, 1);
                                    TaskSystem.GetInstance().AddDataInBuffer(ElementType.anyone, 1);
                                    break;
                            }
                        }
                    }

                    if (item != null)
                    {
                        m_BeeHiveCheckList.Add(temp);
                        m_BeeHiveCheckList.Add(item.GetComponent<ItemManager>().ItemType);
                        m_BeeHiveCheckList.Add(item.GetComponent<ItemManager>().m_Color);
                        if (!checkBlocks.Contains(m_BeeHiveCheckList))
                        {
                            checkBlocks.Add(m_BeeHiveCheckList);
                        }
                    }
                    else
                    {
                        continue;
                    }

                    // Only cells whose floor reports CanMove are passed on to CheckBombColorClean.
                    if (FloorPool[Mathf.RoundToInt(temp.x), Mathf.RoundToInt(temp.y)].CanMove)
                    {
                        clearedPoses.Add(temp);
                    }

                    if (m_selectColor == M_ItemColor.Color_Null)
                    {
                        m_selectColor = item.GetComponent<ItemManager>().m_Color;
                    }

                    //存在龙
                    if (m_leveManager.isMod_Dragon &&
                        item.GetComponent<ItemManager>().ItemType == M_ItemType.Dragon)
                    {
                        m_haveDragon = true;
                    }

                    //合并Power
                    addPower += item.GetComponent<ItemManager>().m_Power - 1;

                    // A piece that sets off its own special explosion is exploded through
                    // doMultyExplosion. When that piece sits on the converge cell, isRealExplosion
                    // is set and later passed to CreateMultyItems.
                    ArrayList otherPos = m_marchManager.checkMultyExplosion(item, temp);
                    if (otherPos.Count > 0)
                    {
                        explosionCount++;
                        doMultyExplosion(otherPos);
                        if (temp == m_pos)
                        {
                            isRealExplosion = true;
                        }
                    }
                    else if (temp != m_pos && item != null)
                    {
                        // Other pieces slide into the converge cell and their pool cell is
                        // emptied. If tryCleanLock returns true the piece stays in place and only
                        // its dance is stopped.
                        if (!m_moveEffectManager.tryCleanLock(temp))
                        {
                            m_moveEffectManager.convergeTo(item, m_pos, temp, false);
                            ItemPool[Mathf.RoundToInt(temp.x), Mathf.RoundToInt(temp.y)] = null;
                        }
                        else
                        {
                            item.GetComponent<ItemManager>().StopFiveMarchDance();
                        }
                    }
                    else if (temp == m_pos)
                    {
                        // The converge piece itself converges in place with the extra flag, and
                        // isPartFive marks it as part of a five-match. When a dragon is in the set
                        // and the converge item is Color_Dragon3, this step is skipped and the
                        // count added just before it is handed back.
                        explosionCount++;
                        bool isPartFive = false;
                        if (m_ItemPoint_FiveMarch.Contains(temp))
                        {
                            isPartFive = true;
                        }
                        m_moveEffectManager.tryCleanLock(temp);
                        if (!m_haveDragon ||
                            m_newItem.GetComponent<ItemManager>().m_Color != M_ItemColor.Color_Dragon3)
                        {
                            m_moveEffectManager.convergeTo(item, m_pos, temp, true, isPartFive);
                        }
                        else
                        {
                            Debug.Log("@@@@@@@@@@ 爆炸数减少一个！！！！");
                            explosionCount--;
                        }
                    }
                }

                //燎原删除黑格
                if (m_leveManager.isMod_Scorched && m_newItem != null &&
                    m_newItem.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_B)
                {
                    m_moveEffectManager.checkSquare(m_pos, true);
                }
                else
                {
                    m_moveEffectManager.checkSquare(m_pos);
                }

                explosionCount++;
                // A dragon set never produces collected items. A Color_Dragon3 converge item is
                // collected over 1.5 s and its cell is emptied. The dragon levels up and
                // waitDragonLevelUp releases the extra explosionCount 0.5 s later.
                if (m_haveDragon)
                {
                    if (m_newItem.GetComponent<ItemManager>().m_Color == M_ItemColor.Color_Dragon3)
                    {
                        m_moveEffectManager.DragonCollect(m_newItem, 1.5f);
                        ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = null;
                    }

                    m_newItem.GetComponent<ItemManager>().DragonLevelUp();
                    StartCoroutine(waitDragonLevelUp(m_pos));
                }
                else
                {
                    try
                    {
                        // Collected items are created in two batches, one for iced pieces and one
                        // for the rest (m_pair.Count - iceNumber). The combined power goes with
                        // both. addPower sums (m_Power - 1), so for example powers 1, 2 and 3 give
                        // 0 + 1 + 2 = 3. CertainItem is indexed by color value minus one. If
                        // anything in this block throws, the cell is logged and the extra
                        // explosionCount is released so the counter does not stay raised.
                        m_moveEffectManager.CreateAndCollectItem(
                            m_leveManager.CertainItem((int) m_newItem.GetComponent<ItemManager>().m_Color - 1), m_pos,
                            iceNumber, 0.4f,
                            addPower, true);
                        m_moveEffectManager.CreateAndCollectItem(
                            m_leveManager.CertainItem((int) m_newItem.GetComponent<ItemManager>().m_Color - 1), m_pos,
                            m_pair.Count - iceNumber, 0.4f,
                            addPower, false);
                        StartCoroutine(CreateMultyItems(m_pos, m_newItem, isRealExplosion));
                        CheckBombColorClean(clearedPoses, m_selectColor);
                    }
                    catch
                    {
                        Debug.LogError(m_pos);
                        explosionCount--;
                    }
                }
            }
        }

        // No converge point: every piece is cleared without merging. Positions outside the pool
        // are logged and skipped, but they still count toward the average used for the fly
        // direction.
        if (!hasConvergePoint)
        {
            ArrayList flyAwayItems = new ArrayList(32);
            for (int k = 0; k < m_pair.Count; k++)
            {
                Vector2 pos = (Vector2) m_pair[k];
                GameObject item = null;
                try
                {
                    item = ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)];
                }
                catch
                {
                    Debug.LogError(pos);
                }
                comboPoint += pos;
                ArrayList m_BeeHiveCheckList = new ArrayList();
                if (item != null)
                {
                    m_BeeHiveCheckList.Add(pos);
                    m_BeeHiveCheckList.Add(item.GetComponent<ItemManager>().ItemType);
                    m_BeeHiveCheckList.Add(item.GetComponent<ItemManager>().m_Color);
                    if (!checkBlocks.Contains(m_BeeHiveCheckList))
                    {
                        checkBlocks.Add(m_BeeHiveCheckList);
                    }
                }
                else
                {
                    continue;
                }

                // A special piece in the set starts doMultyExplosion with no arguments. Its cell
                // only counts as cleared when its floor can move.
                if (m_marchManager.checkMultyExplosion(item, pos).Count > 0)
                {
                    if (FloorPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].CanMove)
                    {
                        clearedPoses.Add(pos);
                    }

                    explosionCount++;
                    doMultyExplosion();
                }
                else if (!m_ItemPoint_All.Contains(pos) && item != null)
                {
                    ArrayList m_itemPair = new ArrayList(2);

                    m_itemPair.Add(item);
                    m_itemPair.Add(pos);

                    flyAwayItems.Add(m_itemPair);

                    ItemPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] = null;
                    ScoreManager.Instance.addCombos();
                }
            }

            // Pieces fly left when the set's average x is past 4.5 and right otherwise. For
            // example, cells at x 6, 7 and 8 average 7, so they fly left.
            int flyDirection = 1;
            comboPoint /= m_pair.Count;
            if (comboPoint.x > 4.5f)
            {
                flyDirection = -1;
            }

            for (int k = 0; k < flyAwayItems.Count; k++)
            {
                ArrayList temp = flyAwayItems[k] as ArrayList;

                if (FloorPool[Mathf.RoundToInt(((Vector2) temp[1]).x), Mathf.RoundToInt(((Vector2) temp[1]).y)]
                    .CanMove)
                {
                    clearedPoses.Add((Vector2) temp[1]);
                }

                if (m_selectColor == M_ItemColor.Color_Null)
                {
                    m_selectColor = ((GameObject) temp[0]).GetComponent<ItemManager>().m_Color;
                }

                m_moveEffectManager.removeItem((GameObject) temp[0], (Vector2) temp[1], flyDirection);
            }

            CheckBombColorClean(clearedPoses, m_selectColor);
        }

        // Blockers are checked around comboPoint, which is the converge cell when there was one
        // and otherwise the set's average cell.
        m_moveEffectManager.checkCleanBlock(checkBlocks, comboPoint);

        explosionCount--;
    }

    /// <summary>
    /// Holds one explosionCount for 0.5 s so the dragon level-up animation finishes before the
    /// cascade is treated as done.
    /// </summary>
    private IEnumerator waitDragonLevelUp(Vector2 m_pos)
    {
        yield return new WaitForSeconds(0.5f);
        explosionCount--;
    }

    /// <summary>
    /// Create the five item.
    /// </summary>
    /// <returns>五个力的物品.</returns>
    /// <param name="m_pos">Create Pointv.</param>
    public GameObject CreateFiveItem(Vector2 m_pos)
    {
        // Records a five-bomb for task progress and plays the creation sound. The new item is
        // parented under m_transform at the cell's local position and written into ItemPool,
        // replacing any reference already there. The cell is removed from m_ItemPoint_All so later
        // merges no longer treat it as a converge point.
        taskSystem.AddDataInBuffer(ElementType.fiveBomb, 1);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.MultyItemCreate_Five);
        GameObject multyItem =
            ((GameObject) Instantiate(m_MultyItems[1], Vector2.zero, Quaternion.identity));
        multyItem.transform.parent = m_transform;
        multyItem.transform.localPosition = (m_pos - Vector2.one * 4f) * UnitScale;
        ItemPool[Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y)] = multyItem;

        m_ItemPoint_All.Remove(m_pos);

        return multyItem;
    }
}
