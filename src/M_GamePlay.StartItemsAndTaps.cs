/*
 * Builds the 9x9 board at level start and handles taps and tool use on it. initItems spawns each
 * level preload record through CreateAnItemInStart, then fills the remaining cells from ItemIndex,
 * skipping cells that multi-cell pieces reserved in m_preLoadPoses. If any pre-game booster flag
 * is set, _PreItemsIn turns random normal pieces into special ones and then sets waitToPlay.
 * Otherwise waitToPlay is set at once, with a wait covering the longest entrance delay. While in
 * useTools, ClickUp picks the tool target, converts it to a grid cell and spawns the tool
 * animation. LaunchTool collects the cells that tool destroys and hands them to the match manager;
 * ItemPool, FloorPool, m_gameState and the swap lists are shared throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public partial class M_GamePlay : MonoBehaviour
{
    /// <summary>
    /// Coroutine that sets isReadyToHarvest after the given number of seconds; WaitForSeconds
    /// counts scaled time, so pausing the time scale also holds this flag back.
    /// </summary>
    private IEnumerator waitToHarvest(float time)
    {
        yield return new WaitForSeconds(time);
        isReadyToHarvest = true;
    }

    private void initItems()
    {
        // Tracks the largest random entrance delay handed out by both passes, so the final
        // waitTime outlasts the slowest piece's entrance.
        float RandomMax = 0;
        Glb<CommonCode.SndMgr>.Inst.playSnd(Vals.Inst._sndList._candyShow.loaded, -1, 1f);
        var tempitem = m_leveManager.m_PreLoadItems;

        for (var i = 0; i < tempitem.Count; i++)
        {
            // Records are cast to int[] one by one, so every entry in m_PreLoadItems must be an
            // int array of at least four values.
            var data = (int[])tempitem[i];
            // Each preload record is read as [type, colour/state, x, y]; the map is row-major y*9+x.
            if (m_leveManager.map_Bottom[data[3] * 9 + data[2]] > 100)
            {
                // A bottom value above 100 defers the item: the record moves to
                // m_PreloadPendingItems and nothing is created now. For example, x=2, y=3 reads
                // map_Bottom[29].
                m_leveManager.m_PreloadPendingItems.Add(data);
                continue;
            }
            // Each piece gets its own delay between 0 and 0.5 seconds, which staggers the pieces
            // as they enter.
            float randomDelay = UnityEngine.Random.Range(0f, 0.5f);
            if (RandomMax < randomDelay)
                RandomMax = randomDelay;

            if (((M_ItemType)data[0]) == M_ItemType.Stone)
            {
                // The subtraction writes into the record array itself, so the stored record keeps
                // the reduced value; the result is what CreateAnItemInStart later casts to
                // M_SquareState.
                data[1] = data[1] - 1000; //如果是石头的话，-1000
            }

            CreateAnItemInStart((M_ItemType)data[0], (M_ItemColor)data[1], data[2], data[3], randomDelay);
        }

        // The second pass must run after the preload loop, because the multi-cell pieces created
        // there add their extra cells to m_preLoadPoses, and those cells are skipped here.
        // ItemIndex is indexed [x, y]; zero means nothing is placed.
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                // A stored value v selects CertainItem(v - 1); for example, ItemIndex[3,5] = 2
                // places piece index 1 at column 3, row 5.
                if (ItemIndex[i, j] != 0)
                {
                    if (!m_preLoadPoses.Contains(new Vector2(i, j)))
                    {
                        float randomDelay = UnityEngine.Random.Range(0f, 0.5f);
                        if (RandomMax < randomDelay)
                            RandomMax = randomDelay;

                        CreateANewItemInStart(m_leveManager.CertainItem(ItemIndex[i, j] - 1), i, j, randomDelay);
                    }
                }
            }
        }

        // All four booster flags count here, including index 0, which _PreItemsIn handles without
        // creating a replacement piece.
        bool haveItemToUse = false;
        for (int i = 0; i < 4; i++)
        {
            if(M_GameData.m_PreItemUse[i]) {
                haveItemToUse = true;
                break;
            }
        }

        // UsePreGiftAds runs right away, while _PreItemsIn is still waiting, so the state only
        // becomes waitToPlay when that coroutine ends.
        if (haveItemToUse) {
            PreItemsIn();
            M_GameData.UsePreGiftAds();
        } else {
            m_gameState = M_GameState.waitToPlay;
            // The wait grows with the largest delay; for example, a largest delay of 0.42 gives
            // waitTime 0.92.
            waitTime = 0.5f + RandomMax;
        }

        if (m_leveManager.isMod_MagicBottle || m_leveManager.isMod_SpecailCollect)
        {
            // InitFlag waits one frame before reading map_Upper, so the flags appear one frame
            // after the pieces are created.
            StartCoroutine(InitFlag());
        }

        if (M_GameData.isModGrow)
        {
            StartCoroutine(InitGrowPos());
        }
    }

    //创建一个组件
    public void CreateAnItemInStart(M_ItemType m_itemType, M_ItemColor m_itemColor, int x, int y, float delayTime)
    {
        // m_itemColor means different things by type: a colour for normal and four-match pieces, a
        // square state for stones, an animation for Specail, and a collection id for the
        // collection pieces. Most types go through CreateANewItemInStart, which registers ItemPool
        // and the entrance animation. Stone, ColorBomb and Macaroon are placed directly and skip
        // the delay; ColorBomb and Macaroon are not put in ItemPool here.
        switch (m_itemType)
        {
            case M_ItemType.Normal: //普通方块
                // Colour n maps to CertainItem(n - 1), so a colour of 0 or below creates nothing
                // at that cell.
                if ((int)m_itemColor > 0)
                    CreateANewItemInStart(m_leveManager.CertainItem((int)m_itemColor - 1), x, y, delayTime);
                break;
            case M_ItemType.FiveMarch://可合五消组件
                CreateANewItemInStart(m_MultyItems[1], x, y, delayTime);
                break;
            case M_ItemType.CrossMarch:
                GameObject m_crossMarchItem = CreateANewItemInStart(m_MultyItems[3], x, y, delayTime);
                // The colour is assigned after the cross piece is created, so setSprite has to run
                // again to show that colour.
                m_crossMarchItem.GetComponent<ItemManager>().m_Color = m_itemColor;
                m_crossMarchItem.GetComponent<ItemManager>().setSprite();
                break;
            case M_ItemType.FourMarch_Column://合成后直线横着消
                // The four-match piece starts as the normal piece of that colour and is retyped
                // afterwards. Column types use sprite slot 1 and row types use slot 0; the sprite
                // is only swapped when that slot is filled.
                GameObject FourMatchItem = CreateANewItemInStart(m_leveManager.CertainItem((int)m_itemColor - 1), x, y, delayTime);
                var FourMatchManager = FourMatchItem.GetComponent<ItemManager>();
                FourMatchManager.ItemType = M_ItemType.FourMarch_Column;
                if (FourMatchManager.m_newSprChange[1] != null)
                {
                    FourMatchManager.m_spriteRenderer.sprite = FourMatchManager.m_newSprChange[1];
                }
                FourMatchItem.GetComponent<ItemManager>().CreateFourMatchItem(M_ItemType.FourMarch_Column);
                break;
            case M_ItemType.FourMarch_Row://合成后直线竖着消
                GameObject FourMarch_Row = CreateANewItemInStart(m_leveManager.CertainItem((int)m_itemColor - 1), x, y, delayTime);
                var Col_Manager = FourMarch_Row.GetComponent<ItemManager>();
                Col_Manager.ItemType = M_ItemType.FourMarch_Row;
                if (Col_Manager.m_newSprChange[0] != null)
                {
                    Col_Manager.m_spriteRenderer.sprite = Col_Manager.m_newSprChange[0];
                }
                FourMarch_Row.GetComponent<ItemManager>().CreateFourMatchItem(M_ItemType.FourMarch_Row);
                break;
            case M_ItemType.Stone: //石头
                // Cell 4 maps to local 0, so x=0 lands at -4 * UnitScale and x=8 at +4 *
                // UnitScale.
                GameObject m_ItemStone = Instantiate(m_Blocks[0], Vector3.zero, Quaternion.identity) as GameObject;

                m_ItemStone.transform.parent = m_transform;
                m_ItemStone.transform.localPosition = new Vector2((x - 4) * UnitScale, (y - 4) * UnitScale);

                // The stone is registered in ItemPool, and the floor's upper state is set to the
                // same square state, so board and floor agree about the blocker.
                ItemPool[x, y] = m_ItemStone;
                m_ItemStone.GetComponent<ItemManager>().ItemType = M_ItemType.Stone;
                //将石头放入棋子池
                FloorPool[x, y].setState_Upper((M_SquareState)m_itemColor);
                m_ItemStone.GetComponent<StoneManager>().SetStone((M_SquareState)m_itemColor, false);
                break;
            case M_ItemType.Dragon://百搭道具-龙
                GameObject Dragon = CreateANewItemInStart(m_SpecialItems[1], x, y, delayTime);
                Dragon.GetComponent<ItemManager>().m_Color = m_itemColor;
                // Creating a Dragon turns on the Dragon mode flag of the level manager; Item_Hen
                // below sets the same flag.
                if (!m_leveManager.isMod_Dragon)
                {
                    m_leveManager.isMod_Dragon = true;
                }
                break;
            case M_ItemType.ColorBomb://七巧板
                //设置地面
                FloorPool[x + 1, y].setState(M_SquareState.ColorBomb, (M_SquareState)m_leveManager.map_Bottom[x + 1 + y * 9]);
                FloorPool[x + 1, y + 1].setState(M_SquareState.ColorBomb, (M_SquareState)m_leveManager.map_Bottom[x + 1 + (y + 1) * 9]);
                FloorPool[x, y + 1].setState(M_SquareState.ColorBomb, (M_SquareState)m_leveManager.map_Bottom[x + (y + 1) * 9]);

                //把底层和上层的状态为3个ColorBomb的块加进预加载集合
                m_preLoadPoses.Add(new Vector2(x + 1, y));
                // These three cells are reserved so the ItemIndex pass of initItems leaves them
                // empty. The anchor cell (x, y) is not reserved.
                m_preLoadPoses.Add(new Vector2(x, y + 1));
                m_preLoadPoses.Add(new Vector2(x + 1, y + 1));

                //生成引爆五彩块
                GameObject m_ItemColorBomb = Instantiate(m_SpecialItems[2], Vector3.zero, Quaternion.identity) as GameObject;

                m_ItemColorBomb.transform.parent = m_transform;
                // Adding 0.5 to each axis centres the sprite on the 2x2 block. A z of y - 9 gives
                // lower rows a smaller z; for example, y=0 gives -9 and y=7 gives -2.
                m_ItemColorBomb.transform.localPosition = new Vector3((x - 4 + 0.5f) * UnitScale, (y - 4 + 0.5f) * UnitScale, y - 9);

                ColorBombItem m_CoBomb = new ColorBombItem();
                m_CoBomb.Bomb_Go = m_ItemColorBomb;
                m_CoBomb.Bomb_Pos = new Vector2(x, y);
                // The eight cells that share an edge with the block, two on each side, with no
                // corners; for x=3, y=3 they are (2,3), (2,4), (3,2), (3,5), (4,2), (4,5), (5,3)
                // and (5,4). Cells off the board are not filtered here.
                m_CoBomb.Destroy_PosList.Add(new Vector2(x - 1, y));
                m_CoBomb.Destroy_PosList.Add(new Vector2(x - 1, y + 1));
                m_CoBomb.Destroy_PosList.Add(new Vector2(x, y - 1));
                m_CoBomb.Destroy_PosList.Add(new Vector2(x, y + 2));
                m_CoBomb.Destroy_PosList.Add(new Vector2(x + 1, y - 1));
                m_CoBomb.Destroy_PosList.Add(new Vector2(x + 1, y + 2));
                m_CoBomb.Destroy_PosList.Add(new Vector2(x + 2, y));
                m_CoBomb.Destroy_PosList.Add(new Vector2(x + 2, y + 1));

                m_CoBomb.ColorLefts = m_leveManager.checkBombColors();
                m_ItemColorBomb.GetComponent<ColorBombManager>().InitBomb(m_CoBomb);
                m_ColorBombs.Add(m_CoBomb);
                break;
            case M_ItemType.Specail://特殊道具
                GameObject Specail = CreateANewItemInStart(m_SpecialItems[0], x, y, delayTime);
                Specail.GetComponent<ItemManager>().setSpecialAnim((M_SpecialAnim)m_itemColor);
                // A colour equal to m_Collections[0] maps to Pos1 and one equal to
                // m_Collections[2] maps to Pos3; any other value, including m_Collections[1], maps
                // to Pos2. This needs at least three collection entries.
                if (m_itemColor == (M_ItemColor)m_leveManager.m_Collections[0])
                    Specail.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos1;
                else if (m_itemColor == (M_ItemColor)m_leveManager.m_Collections[2])
                    Specail.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos3;
                else
                    Specail.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos2;
                break;
            case M_ItemType.DeriveBox://神秘模块
                Debug.Log("生成随机元件");

                GameObject DeriveBox = CreateANewItemInStart(m_SpecialItems[3], x, y, delayTime);
                DeriveBox.GetComponent<StoneManager>().SetStone(M_SquareState.DeriveBox, false);

                break;
            case M_ItemType.CookieDog://姜饼狗
                Debug.Log("生成姜饼狗");

                // CookieDog is two cells wide. CreateANewItemInStart already reserves (x+1, y)
                // because the prefab name starts with "CookieDog", so the line below adds that
                // cell a second time; the Contains check in initItems gives the same result either
                // way.
                GameObject CookieDog = CreateANewItemInStart(m_SpecialItems[4], x, y, delayTime);

                FloorPool[x + 1, y].setState(M_SquareState.CookieDog, (M_SquareState)m_leveManager.map_Bottom[x + 1 + y * 9]);

                m_preLoadPoses.Add(new Vector2(x + 1, y));
                CookieDogPoses.Add(new Vector2(x, y));

                if (m_itemColor == (M_ItemColor)m_leveManager.m_Collections[0])
                    CookieDog.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos1;
                else if (m_itemColor == (M_ItemColor)m_leveManager.m_Collections[2])
                    CookieDog.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos3;
                else
                    CookieDog.GetComponent<ItemManager>().m_Color = M_ItemColor.Color_specail_Pos2;
                break;

            case M_ItemType.PearlShell://蚌壳
                GameObject PearlShell = CreateANewItemInStart(m_SpecialItems[5], x, y, delayTime);
                PearlShell.GetComponent<StoneManager>().SetStone(M_SquareState.PearlShell, false);
                PearlShells.Add(PearlShell.GetComponent<StoneManager>());
                break;
            case M_ItemType.Macaroon:/*马卡龙*/

                // Macaroon uses the same 2x2 layout and reservations as ColorBomb, so x and y must
                // again be at most 7.
                FloorPool[x + 1, y].setState(M_SquareState.Macaroon, (M_SquareState)m_leveManager.map_Bottom[x + 1 + y * 9]);
                FloorPool[x + 1, y + 1].setState(M_SquareState.Macaroon, (M_SquareState)m_leveManager.map_Bottom[x + 1 + (y + 1) * 9]);
                FloorPool[x, y + 1].setState(M_SquareState.Macaroon, (M_SquareState)m_leveManager.map_Bottom[x + (y + 1) * 9]);

                m_preLoadPoses.Add(new Vector2(x + 1, y));
                m_preLoadPoses.Add(new Vector2(x, y + 1));
                m_preLoadPoses.Add(new Vector2(x + 1, y + 1));

                GameObject m_ItemMacaroon = Instantiate(m_SpecialItems[6], Vector3.zero, Quaternion.identity) as GameObject;

                m_ItemMacaroon.transform.parent = m_transform;
                m_ItemMacaroon.transform.localPosition = new Vector3((x - 4 + 0.5f) * UnitScale, (y - 4 + 0.5f) * UnitScale, y - 9);

                MacaroonItem m_Macaroon = new MacaroonItem();
                m_Macaroon.Macaroon_Go = m_ItemMacaroon;
                m_Macaroon.Macaroon_PosX = x;
                m_Macaroon.Macaroon_PosY = y;

                m_Macaroon.m_Manager = m_ItemMacaroon.GetComponent<MacaroonManager>();

                // Unlike ColorBomb, the list starts with the four cells of the block itself,
                // followed by the eight edge neighbours, twelve entries in total.
                m_Macaroon.Destroy_PosList.Add(new Vector2(x, y));
                m_Macaroon.Destroy_PosList.Add(new Vector2(x + 1, y));
                m_Macaroon.Destroy_PosList.Add(new Vector2(x, y + 1));
                m_Macaroon.Destroy_PosList.Add(new Vector2(x + 1, y + 1));

                m_Macaroon.Destroy_PosList.Add(new Vector2(x - 1, y));
                m_Macaroon.Destroy_PosList.Add(new Vector2(x - 1, y + 1));
                m_Macaroon.Destroy_PosList.Add(new Vector2(x, y - 1));
                m_Macaroon.Destroy_PosList.Add(new Vector2(x, y + 2));
                m_Macaroon.Destroy_PosList.Add(new Vector2(x + 1, y - 1));
                m_Macaroon.Destroy_PosList.Add(new Vector2(x + 1, y + 2));
                m_Macaroon.Destroy_PosList.Add(new Vector2(x + 2, y));
                m_Macaroon.Destroy_PosList.Add(new Vector2(x + 2, y + 1));

                // The manager is read from the instance before InitMacaroon, and the item is added
                // to m_Macaroons only after it is initialised.
                m_Macaroon.m_Manager.InitMacaroon(m_Macaroon);
                m_Macaroons.Add(m_Macaroon);
                break;
            case M_ItemType.CookieClown://气球模块
                Debug.Log("生成气球小丑姜饼人");

                GameObject CookieClown = CreateANewItemInStart(m_SpecialItems[7], x, y, delayTime);
                ItemManager ClownManager = CookieClown.GetComponent<ItemManager>();
                // The clown's ItemManager is kept in CookieClowns as well as in ItemPool.
                CookieClowns.Add(ClownManager);

                if (m_itemColor == (M_ItemColor)m_leveManager.m_Collections[0])
                    ClownManager.m_Color = M_ItemColor.Color_specail_Pos1;
                else if (m_itemColor == (M_ItemColor)m_leveManager.m_Collections[2])
                    ClownManager.m_Color = M_ItemColor.Color_specail_Pos3;
                else
                    ClownManager.m_Color = M_ItemColor.Color_specail_Pos2;

                break;
            case M_ItemType.Item_Hen:
                var Item_Hen = CreateANewItemInStart(m_SpecialItems[8], x, y, delayTime);
                Item_Hen.GetComponent<StoneManager>().SetStone(M_SquareState.Item_Hen, false);
                if (!m_leveManager.isMod_Dragon)
                {
                    m_leveManager.isMod_Dragon = true;
                }
                break;
            case M_ItemType.IceCream:
                var IceCream = CreateANewItemInStart(m_SpecialItems[9], x, y, delayTime);
                IceCream.GetComponent<StoneManager>().SetStone(M_SquareState.IceCream, false);
                break;
        }
    }

    private void PreItemsIn()
    {
        StartCoroutine(_PreItemsIn());
    }

    private IEnumerator _PreItemsIn() {
        // Booster pieces appear only after this 3.7-second scaled-time wait; the state stays as it
        // was until the end of the coroutine.
        yield return new WaitForSeconds(3.7f);

        // Index 1 creates a column four-match piece, index 2 a cross piece and index 3 a
        // five-match piece. Index 0 creates no new piece, but the original piece is still removed.
        for (int i = 0; i < 4; i++)
        {
            if (!M_GameData.m_PreItemUse[i])
            {
                continue;
            }

            // With the bound of 1, each booster places one piece.
            for (int j = 0; j < 1 /*使用数量*/; j++)
            {
                if (j > 0 && (j + i) >= 3)
                {
                    Debug.Log("j="+j+"   i="+i);
                    break;
                }

                m_marchManager.refreshNormalItemList();
                // When no candidate exists, this booster places nothing, yet UsePreItem below
                // still consumes it.
                Vector2 m_pos = m_marchManager.FindANormalItem(true);

                if (m_pos == M_Functions.Pos_Unavailable)
                {
                    Debug.Log("没有合适位置预置元件！");
                    continue;
                }
                // The original piece and its colour are read before CreateANewItemInStart
                // overwrites ItemPool at this cell. The kept reference is what removeItem receives
                // after the short wait.
                GameObject m_OrigItem = ItemPool[(int)m_pos.x, (int)m_pos.y];
                M_ItemColor m_color = m_OrigItem.GetComponent<ItemManager>().m_Color;
                GameObject m_PreItemEffect = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, m_OrigItem.transform.position, Quaternion.identity).gameObject;
                m_PreItemEffect.GetComponent<MultyExPlosionEffect>().setAnimation("YZ_RC");

                if (i == 1)
                {
                    // The zero delay and the isPreItem flag let the entrance animation play at
                    // once at the replaced cell.
                    GameObject columnItem = CreateANewItemInStart(m_leveManager.CertainItem((int)m_color - 1), (int)m_pos.x, (int)m_pos.y, 0, true);
                    ItemManager columnManager = columnItem.GetComponent<ItemManager>();
                    columnManager.ItemType = M_ItemType.FourMarch_Column;
                    if (columnManager.m_newSprChange[1] != null)
                    {
                        columnManager.m_spriteRenderer.sprite = columnManager.m_newSprChange[1];
                    }
                    columnItem.GetComponent<ItemManager>().CreateFourMatchItem(M_ItemType.FourMarch_Column);
                }
                else if (i == 2)
                {
                    GameObject crossMarch = CreateANewItemInStart(m_MultyItems[3], (int)m_pos.x, (int)m_pos.y, 0, true);
                    crossMarch.GetComponent<ItemManager>().m_Color = m_color;
                    crossMarch.GetComponent<ItemManager>().setSprite();
                }
                else if (i == 3) {
                    CreateANewItemInStart(m_MultyItems[1], (int)m_pos.x, (int)m_pos.y, 0, true);
                }
                
                // Staggers the boosters with a random wait of 0.055 to 0.145 seconds before the
                // old piece is removed.
                yield return new WaitForSeconds(0.1f * UnityEngine.Random.Range(0.55f, 1.45f));

                m_moveEffectManager.removeItem(m_OrigItem, m_pos);
            }
            // Booster index i is reported as i + 1, so index 0 passes 1.
            M_GameData.UsePreItem(i + 1);
        }
        yield return new WaitForSeconds(0.2f);
        // Setting waitTime to 0 allows play to begin right after this final 0.2-second pause.
        m_gameState = M_GameState.waitToPlay;
        waitTime = 0f;
    }

    //新生成一个棋子(从起始位置作为动画发出)
    public GameObject CreateANewItemInStart(GameObject m_item, int i, int j, float time = 0)
    {
        // The public overload always passes isPreItem false; only _PreItemsIn uses the private
        // overload with true.
        return CreateANewItemInStart(m_item, i, j, time, false);
    }
    //新生成一个棋子(从起始位置作为动画发出)
    private GameObject CreateANewItemInStart(GameObject m_item, int i, int j, float time, bool isPreItem)
    {
        // The clone is created inactive at its cell and handed to the move effect manager with its
        // delay and flag.
        GameObject m_Anime = Instantiate(m_item, Vector3.zero, Quaternion.identity) as GameObject;

        m_Anime.transform.parent = m_transform;
        // (i - 4) * UnitScale centres the 9x9 grid on m_transform, with cell (4,4) at the local
        // origin.
        m_Anime.transform.localPosition = new Vector2((i - 4) * UnitScale, (j - 4) * UnitScale);
        m_Anime.SetActive(false);

        //用移动特效管理器添加元件动画
        m_moveEffectManager.entrance(m_Anime, new Vector2(i, j), time, isPreItem);

        // Whatever ItemPool held at this cell is overwritten without being destroyed; a caller
        // that needs the old piece must keep its own reference first.
        ItemPool[i, j] = m_Anime;

        // The name checked is the prefab passed in, not the clone, so any prefab whose name starts
        // with "CookieDog" reserves the cell to its right.
        if (m_item.name.StartsWith("CookieDog"))
        {
            //把右边的块加进预加载集合
            m_preLoadPoses.Add(new Vector2(i + 1, j));
        }

        return m_Anime;
    }

    private IEnumerator InitFlag()
    {
        // m_DropPoses is rebuilt from scratch on every call.
        m_DropPoses.Clear();

        yield return 0;

        //j列数，i行数
        for (int j = 0; j < 9; j++)
        {
            // For each column j, the scan goes up from row 0 and stops at the first cell with a
            // nonzero map_Upper, so each column gets at most one flag, at its lowest such row;
            // columns with no such cell get none.
            for (int i = 0; i < 9; i++)
            {
                if (m_leveManager.map_Upper[i * 9 + j] != 0)
                {
                    // The flag sits 0.65 cells below that cell's centre; for example, column 2,
                    // row 1 gives (-2, -3.65) * UnitScale. The local position set below is the one
                    // that counts, because of the reparenting.
                    Vector3 tempPos = new Vector3(j - 4, i - 4.65f) * UnitScale;
                    GameObject m_Anime = Instantiate(m_Flag, new Vector2(j - 4, i - 4.65f) * UnitScale, Quaternion.identity) as GameObject;

                    m_Anime.transform.parent = m_transform;
                    m_Anime.transform.localPosition = tempPos;
                    //竖排排列！
                    m_DropPoses.Add(new Vector2(j, i));
                    break;
                }
            }
        }
    }

    //选择棋子（将位置转换为针对动画目标事件的偏移坐标）
    public void ClickItem(GameObject itemClicked, Vector2 itemPosition)
    {
        // Taps are ignored while a tool is being aimed; ClickUp handles that state instead.
        if (m_gameState == M_GameState.useTools)
        {
            return;
        }

        lastPosition = itemPosition;

        int tempCheck = MapManager.Instance.checkDistanceByPixel(this.currentPositionByPexil, itemPosition);

        this.StartPos = M_Functions.Pos_Unavailable;
        // Both branches select the item; the first tap also sets isClick. ChooseItem itself
        // ignores taps outside the playing state.
        if (isClick)
        {
            ChooseItem(itemClicked, itemPosition);
        }
        else
        {
            isClick = true;
            ChooseItem(itemClicked, itemPosition);
        }

        stopHintAnimation();
    }

    //点击后获得执行结果
    public void ClickUp(GameObject m_item)
    {
        // ClickUp does nothing outside useTools.
        if (m_gameState == M_GameState.useTools)
        {
            if (m_leveManager.isGuiding)
            {
                //教学中。每一个引导道具。都有固定使用位置
                if (!m_leveManager.CheckGuidePos(m_item.transform.localPosition, false))
                    return;
            }

            ItemManager ItemManager = m_item.GetComponent<ItemManager>();
            var type = ItemManager.ItemType;

            //飞天扫把可以直接排除被草封印的组件
            if (type == M_ItemType.Specail && m_tool_Type != M_Tool_Type.FlyBroom) {
                return;
            }

            // Swap only accepts Normal pieces; the colour cap rejects types above SquareMarch.
            if ((type > M_ItemType.Normal && m_tool_Type == M_Tool_Type.ExchangeItems) || (m_tool_Type == M_Tool_Type.MagicCap && type > M_ItemType.SquareMarch))
                return;

            // Tapping the same piece twice while swapping is ignored, so the two swap targets
            // always differ.
            if (m_tool_Type == M_Tool_Type.ExchangeItems && m_ExchangeItems.Contains(m_item))
                return;

            m_toolTarget = m_item;
            
            Vector2 tempPos = m_toolTarget.transform.localPosition;

            // Converts the local position to a grid cell by dividing by UnitScale, rounding and
            // adding 4; for example, local (-2, 3) * UnitScale becomes (2, 7).
            m_toolTargetPos = new Vector2(Mathf.RoundToInt(tempPos.x / UnitScale), Mathf.RoundToInt(tempPos.y / UnitScale)) + Vector2.one * 4;

            Vector2 pos = m_item.transform.position;
            switch (m_tool_Type)
            {
                case M_Tool_Type.FlyBroom:
                    // Scans the target column upward from row 0 to its top line. At the first
                    // occupied cell i, the animation moves down by (targetY - i + 1) cells, one
                    // cell below that piece. For example, target row 5 with row 0 occupied moves
                    // it down 6 cells.
                    for (int i = 0; i <= m_leveManager.ColumnTopLine[(int)m_toolTargetPos.x]; i++)
                    {
                        if (ItemPool[(int)m_toolTargetPos.x, i] != null)
                        {
                            pos += Vector2.down * (m_toolTargetPos.y - i + 1) * UnitScale;
                            break;
                        }
                    }

                    break;
                case M_Tool_Type.MagicCap:
                    // The cap animation is offset 60 units down in world space.
                    pos += Vector2.down * 60;
                    break;
                case M_Tool_Type.ResetAllItems:
                    // Two mirror animations are spawned at the world origin with sorting orders 99
                    // and 100; the middle one is moved to z = -15.
                    pos = Vector2.zero;

                    GameObject Mirror_Parent_Bottom = Instantiate(m_Tool, pos, Quaternion.identity) as GameObject;
                    Mirror_Parent_Bottom.GetComponent<ToolAnimation>().InitToolAnimation(M_Functions.Tool_Mirror_Launch_Bottom);
                    Mirror_Parent_Bottom.GetComponent<MeshRenderer>().sortingOrder = 99;
                    
                    GameObject Mirror_Parent_Middle = Instantiate(m_Tool, pos, Quaternion.identity) as GameObject;
                    Mirror_Parent_Middle.GetComponent<ToolAnimation>().InitToolAnimation(M_Functions.Tool_Mirror_Launch_Middle);
                    Mirror_Parent_Middle.GetComponent<MeshRenderer>().sortingOrder = 100;
                    Vector3 tempPos_Middle = Mirror_Parent_Middle.transform.localPosition;
                    tempPos_Middle.z = -15;
                    Mirror_Parent_Middle.transform.localPosition = tempPos_Middle;

                    // LaunchTool runs immediately here, so the shared block below then spawns
                    // another tool animation and sets waitToolLaunch after the launch has
                    // happened.
                    LaunchTool();
                    break;
                case M_Tool_Type.ExchangeItems:
                    // No first finger means a new swap is starting, so leftovers from an earlier
                    // swap are cleared first.
                    if (m_FirtFingerAnim == null)
                    {
                        m_ExchangePoses.Clear();
                        m_ExchangeItems.Clear();
                    }

                    GameObject m_Change_Parent = Instantiate(m_Tool, pos, Quaternion.identity) as GameObject;

                    m_ExchangeItems.Add(m_item);
                    m_ExchangePoses.Add(m_item.transform.position);

                    ToolAnimation ExchangeAnimation = m_Change_Parent.GetComponent<ToolAnimation>();

                    ExchangeAnimation.InitExhangeHand(m_item);
                    //第一次生成手指
                    if (m_ExchangeItems.Count == 1)
                    {
                        //生成预览手指
                        m_FirtFingerAnim = ExchangeAnimation;
                    }
                    else {
                        m_Tool_Anim = ExchangeAnimation;

                        m_gameState = M_GameState.waitToolLaunch;
                        LaunchTool();
                    }
                    break;
            }

            // Every tool except the swap spawns its animation at the position adjusted above and
            // then waits in waitToolLaunch.
            if (m_tool_Type != M_Tool_Type.ExchangeItems)
            {
                GameObject m_Anime = Instantiate(m_Tool, pos, Quaternion.identity) as GameObject;

                m_Tool_Anim = m_Anime.GetComponent<ToolAnimation>();

                m_gameState = M_GameState.waitToolLaunch;
            }

            return;
        }
    }

    //执行工具的出发方法,由动画回归来调用
    public void LaunchTool()
    {
        // Clears targets from the previous tool so only this use's cells are destroyed, and its
        // obstacles so each use hits them again.
        m_toolDestryItem.Clear();
        m_moveEffectManager.m_wholeCheckedPos.Clear();

        switch (m_tool_Type)
        {
            case M_Tool_Type.Hammer:
                // Hammer destroys only the target cell.
                m_toolDestryItem.Add(m_toolTargetPos);
                break;
            case M_Tool_Type.FlyBroom:
                // Every piece in the target column from row 0 to the top line is destroyed, except
                // Specail and Dragon pieces.
                for (int i = 0; i <= m_leveManager.ColumnTopLine[(int)m_toolTargetPos.x]; i++)
                {
                    if (ItemPool[(int)m_toolTargetPos.x, i] == null)
                        continue;

                    var type = ItemPool[(int)m_toolTargetPos.x, i].GetComponent<ItemManager>().ItemType;
                    if (ItemPool[(int)m_toolTargetPos.x, i] != null && type != M_ItemType.Specail && type != M_ItemType.Dragon)
                        m_toolDestryItem.Add(new Vector2(m_toolTargetPos.x, i));
                }
                break;
            case M_Tool_Type.MagicCap:
                // Every piece on the board with the target's colour is collected, the target
                // included.
                M_ItemColor tempColor = m_toolTarget.GetComponent<ItemManager>().m_Color;
                for (int i = 0; i < 9; i++)
                {
                    // The inner loop uses the member j rather than a local, so j holds 9 after
                    // this tool runs.
                    for (j = 0; j < 9; j++)
                    {
                        if (ItemPool[i, j] != null && ItemPool[i, j].GetComponent<ItemManager>().m_Color == tempColor)
                            m_toolDestryItem.Add(new Vector2(i, j));
                    }
                }
                break;
            case M_Tool_Type.ResetAllItems:
                // Reset adds no targets, so the destroy step below is skipped, and the move effect
                // manager's coroutine does the reshuffle.
                StartCoroutine(m_moveEffectManager.ResetAllItemsPosition());
                break;
            case M_Tool_Type.ExchangeItems:
                // Each finger moves to the other finger's stored position. Setting isFirstHand
                // makes stopEchangeHand ignore the first of the two callbacks.
                isFirstHand = true;
                m_FirtFingerAnim.StartExchange((Vector3)m_ExchangePoses[1], true);
                m_Tool_Anim.StartExchange((Vector3)m_ExchangePoses[0], false);
                break;
        }


        // Matching and destruction run only when targets were collected, which here means Hammer,
        // FlyBroom or MagicCap.
        if (m_toolDestryItem.Count > 0)
        {
            m_marchManager.checkMatch();
            destroyAndCreatNewItems();
        }

        // Each object tagged ToolButton receives the tool type, and its own ToolManager decides
        // whether to count the use.
        GameObject[] toolButtons = GameObject.FindGameObjectsWithTag("ToolButton");
        for (int i = 0; i < toolButtons.Length; i++)
        {
            toolButtons[i].GetComponent<ToolManager>().TryUseTool(m_tool_Type);
        }
    }

    public void stopEchangeHand(bool isQuit = false)
    {
        // The first call of a swap only clears the flag, so cleanup waits for the second finger;
        // isQuit skips that wait and cleans up at once.
        if (!isQuit && isFirstHand)
        {
            isFirstHand = false;
            return;
        }
        if (m_FirtFingerAnim != null)
        {
            m_FirtFingerAnim.StopExchangeHand();
        }
        m_ExchangePoses.Clear();
        m_ExchangeItems.Clear();
        // Resetting isFirstHand to true prepares the next swap to wait for both fingers again.
        m_gameState = M_GameState.checkAndChange;
        isFirstHand = true;
    }

    //选择棋子
    private void ChooseItem(GameObject itemClicked, Vector2 itemPosition)
    {
        // Selection only happens in the playing state, so taps during animations or tool use leave
        // the current item unchanged.
        if (m_gameState != M_GameState.playing)
            return;

        currentItem = itemClicked;
        currentPositionByPexil = itemPosition;

        // The index is taken before GamePosOffset is added, and no 4 is added, unlike ClickUp. A
        // position of (2, -1) * UnitScale therefore gives (2, -1), centred on the board middle.
        int x = Mathf.RoundToInt(this.currentPositionByPexil.x / UnitScale);
        int y = Mathf.RoundToInt(this.currentPositionByPexil.y / UnitScale);

        this.currentPositionByPexil += M_Functions.GamePosOffset;

        this.currentPositionByIndex = new Vector2(x, y);
    }


    //执行过后底部光块闪烁的协程

    private IEnumerator PunchItem(GameObject m_item, System.Collections.ArrayList m_terms, float waitTime)
    {
        // A zero or negative wait runs the effect in the frame the coroutine starts.
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        m_moveEffectManager.PunchEffect(m_item);
    }

    //执行消除动作之前的动画延迟
    private IEnumerator ExplosionEffect(System.Collections.ArrayList m_terms, float waitTime)
    {
        // As with PunchItem, the wait is skipped when waitTime is not positive.
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        m_moveEffectManager.Explosion(m_terms);
    }

    //添加移动条件（挥动）
    private void AddMoveTerms(Vector2 m_pos, float m_power, float m_time)
    {
        // Uses a default range of 3 and no scaling.
        AddMoveTerms(m_pos, m_power, m_time, 3);
    }

    //添加移动条件（挥动）
    private void AddMoveTerms(Vector2 m_pos, float m_power, float m_time, int range)
    {
        AddMoveTerms(m_pos, m_power, m_time, range, false);
    }

    /// <summary>
    /// 挥动特效
    /// </summary>
    private void AddMoveTerms(Vector2 m_pos, float m_power, float m_time, int range, bool isScale)
    {
        // Centres whose rounded coordinates fall outside 0 to 8 are dropped without a term; for
        // example, (8.4, 2) is kept and (8.6, 2) is rejected.
        if (Mathf.RoundToInt(m_pos.x) < 0 || Mathf.RoundToInt(m_pos.y) < 0 || Mathf.RoundToInt(m_pos.y) > 8 || Mathf.RoundToInt(m_pos.x) > 8)
        {
            return;
        }

        M_Functions.MoveTerm m_Term = new M_Functions.MoveTerm();

        m_Term.CenterPos = m_pos;
        m_Term.Power = m_power;
        m_Term.time = m_time;
        m_Term.range = range;
        m_Term.isScale = isScale;

        // Terms are queued in m_moveTerms for later processing rather than applied here.
        m_moveTerms.Add(m_Term);
    }

    //交换位置 by pixel
    private void SwapItemByPixel(Vector2 pos1, Vector2 pos2)
    {
        // Divides both positions by UnitScale without rounding or offsetting and passes false to
        // SwapItemByIndex.
        SwapItemByIndex(pos1 / UnitScale, pos2 / UnitScale, false);
    }
}
