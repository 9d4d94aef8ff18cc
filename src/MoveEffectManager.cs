using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves, removes and creates the pieces of M_GamePlay's board for the turn: removals and the
/// fly-outs that count the level's goals, pieces meeting where a special piece is born, drop-ins,
/// explosion waves, the obstacles (ice, locks, stones, books, gifts, hens...) worn down beside or
/// under cleared cells, hints, the reshuffle and the hen, bless and power effects.
/// Cells are [x = column, y = row from the bottom]; a cell's local position under the board is
/// ((x - 4, y - 4) * UnitScale), and the board sits at world GamePosOffset.
/// </summary>
public class MoveEffectManager : MonoBehaviour
{
    public static MoveEffectManager Instance;

    // The power label put on a piece's "Item" child (CornerManager); the prefab must be named "Corner"
    // so its copy is found as "Corner(Clone)".
    public GameObject m_Corner;

    /// <summary>
    /// Cells whose lock lost a level this turn: a lock loses at most one level a turn.
    /// </summary>
    [HideInInspector] public ArrayList m_CleanedLocks = new ArrayList();

    /// <summary>
    /// Obstacle cells already hit by the clear spread over many calls that is under way (colour bomb,
    /// five chain, tool: checkCleanBlock with isColorBomb true). A plain clear or a tool's launch
    /// ends it.
    /// </summary>
    [HideInInspector] public ArrayList m_wholeCheckedPos = new ArrayList();

    // Obstacles that have left the board (broken, or flying to their goal): a late removeItem must
    // not put them back in their cell.
    HashSet<GameObject> m_Freed = new HashSet<GameObject>();

    const float FlyTime = 0.6f;
    const float DeadTime = 0.3f;
    const float ConvergeTime = 0.15f;

    static readonly Vector2[] Sides = { Vector2.left, Vector2.right, Vector2.down, Vector2.up };

    void Awake()
    {
        Instance = this;
    }

    M_GamePlay Game
    {
        get { return M_GamePlay.Instance; }
    }

    LevelManager Level
    {
        get { return LevelManager.Instance; }
    }

    #region Board helpers

    static bool OnBoard(int x, int y)
    {
        return x >= 0 && x < 9 && y >= 0 && y < 9;
    }

    // The pieces that match and can be cleared: plain, five, cross, striped and square pieces.
    static bool IsPiece(M_ItemType type)
    {
        return type <= M_ItemType.SquareMarch;
    }

    // A cell's local position under the board; z = row - 9, the depth the board gives its pieces.
    Vector3 LocalOf(int x, int y)
    {
        return new Vector3((x - 4) * Game.UnitScale, (y - 4) * Game.UnitScale, y - 9);
    }

    Vector3 WorldOf(int x, int y)
    {
        return new Vector3((x - 4) * Game.UnitScale, (y - 4) * Game.UnitScale) + M_Functions.GamePosOffsetV3;
    }

    // The cell under an object, from its world position (obstacles may hang under LevelManager).
    Vector2 CellOf(Transform t)
    {
        Vector3 pos = (t.position - M_Functions.GamePosOffsetV3) / Game.UnitScale;
        return new Vector2(Mathf.RoundToInt(pos.x) + 4, Mathf.RoundToInt(pos.y) + 4);
    }

    static Transform ItemOf(GameObject piece)
    {
        return piece == null ? null : piece.transform.Find("Item");
    }

    IEnumerator CoDestroy(GameObject go, float time)
    {
        yield return new WaitForSeconds(time);
        if (go != null)
        {
            Destroy(go);
        }
    }

    IEnumerator CoDespawn(Transform t, float time)
    {
        yield return new WaitForSeconds(time);
        PoolMaster.GetInstance().DespawnItem(t);
    }

    // Gives back one of M_GamePlay's explosion counts once an effect has ended.
    IEnumerator CoRelease(float time)
    {
        yield return new WaitForSeconds(time);
        if (Game != null)
        {
            Game.explosionCount--;
        }
    }

    #endregion

    #region Collecting

    Vector3 GoalPos(int slot)
    {
        if (slot == 1) return Level.m_CollectionPos1;
        if (slot == 2) return Level.m_CollectionPos2;
        return Level.m_CollectionPos3;
    }

    /// <summary>
    /// Flies t to the goal that counts this kind (a colour, or a Collections code cast to
    /// M_ItemColor); the goal gains n when it lands, and a piece of the hero's colour charges the
    /// hero's skill. False, and t left alone, when nothing counts it.
    /// </summary>
    bool Collect(Transform t, M_ItemColor kind, int n, float delay, bool isPooled)
    {
        if (t == null || !IsCollected(kind))
        {
            return false;
        }
        StartCoroutine(CoFly(t, Level.checkCollectionColor(kind), n, IsSkillKind(kind), delay, isPooled));
        return true;
    }

    bool IsSkillKind(M_ItemColor kind)
    {
        return Level.isMod_CollegeSkill && (int)kind == (int)Level.m_CollegeCollection;
    }

    // Whether a goal of the level, or the hero's skill, counts this kind.
    bool IsCollected(M_ItemColor kind)
    {
        return Level.checkCollectionColor(kind) > 0 || IsSkillKind(kind);
    }

    // While it flies it is one of M_GamePlay's flyItems, so the level does not end before it lands.
    IEnumerator CoFly(Transform t, int slot, int n, bool isSkill, float delay, bool isPooled)
    {
        GameObject go = t.gameObject;
        Game.flyItems.Add(go);
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        if (t != null)
        {
            Vector3 to = slot > 0 ? GoalPos(slot) : (Vector3)Level.m_CollegeCollectionPos;
            to.z = t.position.z;
            t.DOKill();
            t.DOMove(to, FlyTime).SetEase(Ease.InQuad);
            t.DOScale(t.localScale * 0.6f, FlyTime);
        }
        yield return new WaitForSeconds(FlyTime);
        if (slot > 0)
        {
            Level.AddCollection(slot, n);
        }
        if (isSkill)
        {
            Level.CollectBless(n);
        }
        Game.flyItems.Remove(go);
        if (go != null)
        {
            if (isPooled)
                PoolMaster.GetInstance().DespawnItem(t);
            else
                Destroy(go);
        }
    }

    // A pooled token flies from pos to the goal of kind, if the level collects it.
    void CollectToken(M_ItemColor kind, Vector3 pos, PoolType token)
    {
        if (!IsCollected(kind))
        {
            return;
        }
        Collect(PoolMaster.GetInstance().SpawnItem(token, pos, Quaternion.identity), kind, 1, 0.1f, true);
    }

    /// <summary>
    /// count copies of the piece prefab m_item, made at cell m_pos where a match met, fly to their
    /// goal after delay seconds; the pair's extra power addPower counts once, with the plain pieces.
    /// isIcing: the iced pieces, which count for the ice-cream goal instead of their colour.
    /// </summary>
    public void CreateAndCollectItem(GameObject m_item, Vector2 m_pos, int count, float delay, int addPower, bool isIcing)
    {
        if (m_item == null || count < 1)
        {
            return;
        }
        M_ItemColor kind = isIcing ? M_ItemColor.Color_IceCream : m_item.GetComponent<ItemManager>().m_Color;
        if (!IsCollected(kind))
        {
            return;
        }
        Vector3 pos = WorldOf(Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y));
        pos.z = -50;
        GameObject copy = Instantiate(m_item, pos, Quaternion.identity);
        Collect(copy.transform, kind, count + (isIcing ? 0 : addPower), delay, false);
    }

    /// <summary>
    /// A collectable (pumpkin, cookie dog, cookie clown) that reached the drop line flies to its goal
    /// after delay seconds; its colour Color_specail_Pos1..3 names the goal slot.
    /// </summary>
    public void SpecialCollect(GameObject m_item, float delay = 0)
    {
        if (m_item == null || Game.flyItems.Contains(m_item))
        {
            return;
        }
        ItemManager item = m_item.GetComponent<ItemManager>();
        int slot = item.m_Color - M_ItemColor.Color_specail_Pos1 + 1;
        if (slot < 1 || slot > 3)
        {
            slot = Level.checkCollectionColor(item.m_Color);
        }
        if (OnBoard(item.X, item.Y) && Game.ItemPool[item.X, item.Y] == m_item)
        {
            Game.ItemPool[item.X, item.Y] = null;
        }
        // A cookie dog frees the two cells it held.
        if (item.ItemType == M_ItemType.CookieDog)
        {
            for (int i = 0; i < 2; i++)
            {
                if (OnBoard(item.X + i, item.Y) && Game.FloorPool[item.X + i, item.Y].SquareState == M_SquareState.CookieDog)
                {
                    Game.FloorPool[item.X + i, item.Y].setState_Upper(M_SquareState.Normal);
                }
            }
        }
        if (Level.m_specailItemInGame > 0)
        {
            Level.m_specailItemInGame--;
        }
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.SpecialItemDrop_End);
        StartCoroutine(CoFly(m_item.transform, slot, 1, false, delay, false));
    }

    /// <summary>
    /// A grown dragon (its cell already emptied) flies to the dragon goal after delay seconds, or flies
    /// away when the level has none.
    /// </summary>
    public void DragonCollect(GameObject m_item, float delay)
    {
        if (m_item != null && !Collect(m_item.transform, (M_ItemColor)Collections.Item_Dragon, 1, delay, false))
        {
            StartCoroutine(CoDestroy(m_item, delay));
        }
    }

    // The pearl an opened shell lets out ("titu") flies to the pearl goal.
    public void PearlCollect(Vector3 worldPos)
    {
        CollectToken((M_ItemColor)Collections.PearlShell, worldPos, PoolType.FlyPearl);
    }

    // A macaroon cake of colour colorId taken from its plate flies to the macaroon goal.
    public void MacaroonCollect(Vector3 worldPos, int colorId)
    {
        if (!IsCollected((M_ItemColor)Collections.Macaroon))
        {
            return;
        }
        Transform fly = PoolMaster.GetInstance().SpawnItem(PoolType.FlyMacaroon, worldPos, Quaternion.identity);
        fly.GetComponent<FlyMacaroonEffect>().SetColor(colorId);
        Collect(fly, (M_ItemColor)Collections.Macaroon, 1, 0f, true);
    }

    #endregion

    #region Removing and creating pieces

    /// <summary>
    /// Removes the piece m_item from cell m_pos and frees the cell; the floor under it (ice, cookie)
    /// is worn down, and the piece flies to its goal if the level collects its colour. Otherwise it
    /// is tossed towards (-1 left, 1 right, 0 not at all), further for a five-piece blast
    /// (isFiveMarch), and isDeadEffect leaves a puff.
    /// Obstacles and collectables are not removed: they stay in their cell (blasts wear obstacles
    /// down through checkCleanBlock). A piece already replaced in its cell just vanishes.
    /// </summary>
    public void removeItem(GameObject m_item, Vector2 m_pos, int towards = 0, bool isFiveMarch = false, bool isDeadEffect = false)
    {
        int x = Mathf.RoundToInt(m_pos.x), y = Mathf.RoundToInt(m_pos.y);
        if (m_item == null || !OnBoard(x, y))
        {
            return;
        }
        M_GamePlay game = Game;
        ItemManager item = m_item.GetComponent<ItemManager>();
        GameObject inCell = game.ItemPool[x, y];
        if (item == null || !IsPiece(item.ItemType))
        {
            if (inCell == null && !m_Freed.Contains(m_item))
            {
                game.ItemPool[x, y] = m_item;
            }
            return;
        }
        // A piece under a lock stays in its cell: the lock loses a level instead.
        if ((inCell == null || inCell == m_item) && tryCleanLock(m_pos))
        {
            game.ItemPool[x, y] = m_item;
            return;
        }
        bool isReplaced = inCell != null && inCell != m_item;
        if (inCell == m_item)
        {
            game.ItemPool[x, y] = null;
        }
        item.AnimState = M_ItemAnimState.dead;
        if (isDeadEffect)
        {
            StartCoroutine(CoDespawn(PoolMaster.GetInstance().SpawnItem(PoolType.ItemDeadEffect, m_item.transform.position, Quaternion.identity), 0.5f));
        }
        if (!isReplaced)
        {
            CleanFloor(x, y);
            M_ItemColor kind = item.isIcing ? M_ItemColor.Color_IceCream : item.m_Color;
            if (Collect(m_item.transform, kind, item.m_Power, 0.1f, false))
            {
                return;
            }
        }
        Transform t = m_item.transform;
        t.DOKill();
        t.DOScale(0f, DeadTime).SetEase(Ease.InBack);
        if (towards != 0)
        {
            t.DOLocalMove(t.localPosition + new Vector3(towards * game.UnitScale * (isFiveMarch ? 1f : 0.5f), game.UnitScale * 0.3f, -20), DeadTime);
        }
        StartCoroutine(CoDestroy(m_item, DeadTime));
    }

    /// <summary>
    /// A piece of a match at cell m_fromPos meets the others at cell m_pos, where a special piece is
    /// born. isCenter: m_item is the piece at m_pos itself; it is set in place and grows (with
    /// isFiveMarch it becomes the five piece, M_GamePlay.CreateFiveItem), and the explosion count its
    /// caller took is given back when it settles. Otherwise m_item slides into m_pos and is gone (its
    /// cell is emptied by the caller). Either way the floor under m_fromPos is worn down.
    /// </summary>
    public void convergeTo(GameObject m_item, Vector2 m_pos, Vector2 m_fromPos, bool isCenter, bool isFiveMarch = false)
    {
        int x = Mathf.RoundToInt(m_fromPos.x), y = Mathf.RoundToInt(m_fromPos.y);
        if (OnBoard(x, y))
        {
            CleanFloor(x, y);
        }
        if (isCenter)
        {
            StartCoroutine(CoRelease(ConvergeTime * 2));
            if (m_item == null)
            {
                return;
            }
            // Five in a line: the five piece takes the place of the piece at m_pos.
            if (isFiveMarch)
            {
                Destroy(m_item);
                m_item = Game.CreateFiveItem(m_pos);
            }
            Transform centre = m_item.transform;
            centre.DOKill();
            centre.localPosition = LocalOf(Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y));
            centre.localScale = Vector3.one;
            centre.DOScale(isFiveMarch ? 1.5f : 1.25f, ConvergeTime).OnComplete(() =>
            {
                centre.DOScale(1f, ConvergeTime);
            });
            return;
        }
        if (m_item == null)
        {
            return;
        }
        ItemManager item = m_item.GetComponent<ItemManager>();
        if (item != null)
        {
            item.AnimState = M_ItemAnimState.adduct;
        }
        Vector3 to = LocalOf(Mathf.RoundToInt(m_pos.x), Mathf.RoundToInt(m_pos.y));
        to.z = -20;
        m_item.transform.DOKill();
        m_item.transform.DOLocalMove(to, ConvergeTime).SetEase(Ease.InQuad);
        m_item.transform.DOScale(0.6f, ConvergeTime);
        StartCoroutine(CoDestroy(m_item, ConvergeTime));
    }

    /// <summary>
    /// A new piece m_item at cell m_pos drops in: it is shown after time seconds (it is made
    /// inactive) and pops to its size, from larger for a pre-game booster piece (isPreItem).
    /// </summary>
    public void entrance(GameObject m_item, Vector2 m_pos, float time, bool isPreItem = false)
    {
        if (time > 0)
        {
            StartCoroutine(CoEntrance(m_item, time, isPreItem));
        }
        else
        {
            ShowPiece(m_item, isPreItem);
        }
    }

    IEnumerator CoEntrance(GameObject m_item, float delay, bool isPreItem)
    {
        yield return new WaitForSeconds(delay);
        ShowPiece(m_item, isPreItem);
    }

    void ShowPiece(GameObject m_item, bool isPreItem)
    {
        if (m_item == null)
        {
            return;
        }
        m_item.SetActive(true);
        m_item.transform.localScale = Vector3.one * (isPreItem ? 1.6f : 0.2f);
        m_item.transform.DOScale(1f, 0.3f).SetEase(isPreItem ? Ease.InQuad : Ease.OutBack);
    }

    /// <summary>
    /// A special piece's blast shakes the pieces near each term's centre: a wave that weakens with
    /// the distance, up to the term's range, stronger with its power (and a pop if isScale).
    /// </summary>
    public void Explosion(ArrayList terms)
    {
        Wave(terms);
    }

    // The five piece's slam: the same wave from every blasted cell, and the camera shakes.
    public void FiveMarchExplosion(ArrayList terms)
    {
        Wave(terms);
        M_Functions.ShakeCamera(1);
    }

    void Wave(ArrayList terms)
    {
        M_GamePlay game = Game;
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                GameObject piece = game.ItemPool[x, y];
                if (piece == null || !piece.activeInHierarchy)
                {
                    continue;
                }
                ItemManager item = piece.GetComponent<ItemManager>();
                // Each piece takes the strongest wave that reaches it.
                M_Functions.MoveTerm nearest = null;
                int dist = 100;
                foreach (M_Functions.MoveTerm term in terms)
                {
                    int d = M_Functions.CheckDistanceByIndex(new Vector2(x, y), term.CenterPos);
                    if (d > 0 && d <= term.range && d < dist)
                    {
                        nearest = term;
                        dist = d;
                    }
                }
                if (nearest == null || item == null || !IsPiece(item.ItemType))
                {
                    continue;
                }
                item.explosionWave(dist - 1);
                float punch = 0.15f * nearest.Power / dist * (nearest.isScale ? 2f : 1f);
                Punch(piece, punch, nearest.time * 0.4f);
            }
        }
    }

    // Punches the scale of the piece's "Item" child, which rests at scale 1.
    void Punch(GameObject piece, float amount, float time)
    {
        Transform t = ItemOf(piece);
        if (t == null)
        {
            return;
        }
        t.DOKill();
        t.localScale = Vector3.one;
        t.DOPunchScale(Vector3.one * amount, time, 2, 0.5f);
    }

    public void PunchEffect(GameObject m_item)
    {
        Punch(m_item, 0.25f, 0.3f);
    }

    /// <summary>
    /// A swapped piece m_item shines: the "_Bright" of its sprite's material goes to bright over time
    /// seconds along curve, and back.
    /// </summary>
    public void ShineItem(GameObject m_item, float bright, float time, AnimationCurve curve)
    {
        Transform t = ItemOf(m_item);
        SpriteRenderer sprite = t == null ? null : t.GetComponent<SpriteRenderer>();
        if (sprite == null)
        {
            return;
        }
        Material material = sprite.material;
        material.DOFloat(bright, "_Bright", time).SetEase(curve).OnComplete(() =>
        {
            material.DOFloat(0f, "_Bright", 0.1f);
        });
    }

    /// <summary>
    /// A square piece that a new special piece replaced at cell m_pos takes off and flies away.
    /// </summary>
    public void StartASquareMarch(GameObject m_item, Vector2 m_pos)
    {
        if (m_item == null)
        {
            return;
        }
        Transform t = ItemOf(m_item);
        Item_SquareMarchManager fly = t == null ? null : t.GetComponent<Item_SquareMarchManager>();
        if (fly != null)
        {
            fly.StartFly();
        }
        m_item.transform.DOLocalMove(m_item.transform.localPosition + new Vector3(0, Game.UnitScale * 3, -50), 0.8f).SetEase(Ease.InQuad);
        StartCoroutine(CoDestroy(m_item, 0.8f));
    }

    /// <summary>
    /// A swap that makes no match: the two pieces lean toward each other and go back.
    /// </summary>
    public IEnumerator swapFailed(GameObject m_item01, GameObject m_item02)
    {
        if (m_item01 == null || m_item02 == null)
        {
            yield break;
        }
        Vector3 posA = m_item01.transform.localPosition, posB = m_item02.transform.localPosition;
        m_item01.transform.DOLocalMove(posA + (posB - posA) * 0.35f, 0.1f);
        m_item02.transform.DOLocalMove(posB + (posA - posB) * 0.35f, 0.1f);
        yield return new WaitForSeconds(0.1f);
        if (m_item01 != null) m_item01.transform.DOLocalMove(posA, 0.12f);
        if (m_item02 != null) m_item02.transform.DOLocalMove(posB, 0.12f);
        yield return new WaitForSeconds(0.12f);
        if (m_item01 != null) m_item01.transform.localPosition = posA;
        if (m_item02 != null) m_item02.transform.localPosition = posB;
    }

    /// <summary>
    /// Reshuffles the pieces on movable cells until some swap makes a match (at most 30 tries), moves
    /// them to their new cells, then hands the board back to the match check.
    /// </summary>
    public IEnumerator ResetAllItemsPosition()
    {
        M_GamePlay game = Game;
        List<Vector2> cells = new List<Vector2>();
        List<GameObject> pieces = new List<GameObject>();
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                GameObject piece = game.ItemPool[x, y];
                if (piece != null && game.FloorPool[x, y].CanMove && IsPiece(piece.GetComponent<ItemManager>().ItemType))
                {
                    cells.Add(new Vector2(x, y));
                    pieces.Add(piece);
                }
            }
        }
        for (int tries = 0; tries < 30; tries++)
        {
            for (int i = pieces.Count - 1; i > 0; i--)
            {
                int k = Random.Range(0, i + 1);
                GameObject temp = pieces[i];
                pieces[i] = pieces[k];
                pieces[k] = temp;
            }
            for (int i = 0; i < pieces.Count; i++)
            {
                game.ItemPool[(int)cells[i].x, (int)cells[i].y] = pieces[i];
            }
            if (MarchManager.Instance.findNextMove().Count > 1)
            {
                break;
            }
        }
        for (int i = 0; i < pieces.Count; i++)
        {
            ItemManager item = pieces[i].GetComponent<ItemManager>();
            item.X = (int)cells[i].x;
            item.Y = (int)cells[i].y;
            pieces[i].transform.DOLocalMove(LocalOf(item.X, item.Y), 0.5f).SetEase(Ease.InOutBack);
        }
        yield return new WaitForSeconds(0.6f);
        for (int i = 0; i < pieces.Count; i++)
        {
            if (pieces[i] != null)
            {
                pieces[i].transform.localPosition = LocalOf((int)cells[i].x, (int)cells[i].y);
            }
        }
        game.m_gameState = M_GameState.waitToCheck;
        game.waitTime = 0.1f;
    }

    #endregion

    #region Obstacles

    static bool IsLock(M_SquareState state)
    {
        return state == M_SquareState.Lock1 || state == M_SquareState.Lock2 || state == M_SquareState.Lock3;
    }

    /// <summary>
    /// A hit on the cell m_pos: a lock over it loses a level (at most one a turn; the last level breaks
    /// its ice) and true is returned, the piece under the lock staying in place. False when the cell
    /// has no lock.
    /// </summary>
    public bool tryCleanLock(Vector2 m_pos)
    {
        int x = Mathf.RoundToInt(m_pos.x), y = Mathf.RoundToInt(m_pos.y);
        if (!OnBoard(x, y) || Game.FloorPool[x, y] == null || !IsLock(Game.FloorPool[x, y].SquareState_Top))
        {
            return false;
        }
        Vector2 cell = new Vector2(x, y);
        if (!m_CleanedLocks.Contains(cell))
        {
            m_CleanedLocks.Add(cell);
            SquareManager square = Game.FloorPool[x, y];
            bool isLast = square.SquareState_Top == M_SquareState.Lock1;
            LockManager ice = square.GetComponentInChildren<LockManager>();
            square.cleanLock();
            if (isLast && ice != null)
            {
                ice.CleanLock(0);
            }
            ItemManager item = Game.ItemPool[x, y] == null ? null : Game.ItemPool[x, y].GetComponent<ItemManager>();
            if (item != null && IsPiece(item.ItemType))
            {
                Punch(item.gameObject, 0.2f, 0.3f);
            }
        }
        return true;
    }

    /// <summary>
    /// The floor of cell m_pos, where a match met or a five piece went off, flashes; with isScorched
    /// (a blue match in a scorched level) its scorched floor burns away.
    /// </summary>
    public void checkSquare(Vector2 m_pos, bool isScorched = false)
    {
        int x = Mathf.RoundToInt(m_pos.x), y = Mathf.RoundToInt(m_pos.y);
        if (!OnBoard(x, y) || Game.FloorPool[x, y] == null)
        {
            return;
        }
        SquareManager square = Game.FloorPool[x, y];
        if (isScorched && square.SquareState_Down == M_SquareState.ScorchedPlace)
        {
            square.setState_Bottom(M_SquareState.Normal);
        }
        square.MultyCreateShine();
    }

    // The floor under a cleared piece: ice loses a level, a cookie or donut is taken and flies to
    // its goal.
    void CleanFloor(int x, int y)
    {
        SquareManager square = Game.FloorPool[x, y];
        if (square == null)
        {
            return;
        }
        switch (square.SquareState_Down)
        {
            case M_SquareState.Frozen1:
                square.setState_Bottom(M_SquareState.Normal);
                // Keys and the sun whose ice is all gone are freed.
                Level.tryCollectGoldKeys();
                break;
            case M_SquareState.Frozen2:
                square.setState_Bottom(M_SquareState.Frozen1);
                break;
            case M_SquareState.Frozen3:
                square.setState_Bottom(M_SquareState.Frozen2);
                break;
            case M_SquareState.Frozen4:
                square.setState_Bottom(M_SquareState.Frozen3);
                break;
            case M_SquareState.Cookie1:
                square.setState_Bottom(M_SquareState.Normal);
                CollectToken((M_ItemColor)Collections.Cookie, WorldOf(x, y), PoolType.FlyCookie);
                break;
            case M_SquareState.Cookie2:
                square.setState_Bottom(M_SquareState.Normal);
                CollectToken((M_ItemColor)Collections.Donut, WorldOf(x, y), PoolType.FlyDonut);
                break;
        }
    }

    /// <summary>
    /// Wears down the obstacles a clear touched. m_checkPairs holds [cell, M_ItemType, M_ItemColor]
    /// per cleared cell: an obstacle's own cell is hit, and a cleared piece hits the obstacles on its
    /// four sides (a coloured stone or book only by a piece of its colour). Each obstacle takes one
    /// hit a call, and with isColorBomb (a clear spread over many calls: colour bomb, five chain,
    /// tool) one hit for the whole clear. Macaroons are left to M_GamePlay.CheckMacaroonClean.
    /// centerPos, the clear's centre, is not needed: every cell is judged on its own.
    /// </summary>
    public void checkCleanBlock(ArrayList m_checkPairs, Vector2 centerPos, bool isColorBomb = false)
    {
        if (!isColorBomb)
        {
            m_wholeCheckedPos.Clear();
        }
        Game.CheckMacaroonClean(m_checkPairs, isColorBomb);
        HashSet<Vector2> hit = new HashSet<Vector2>();
        foreach (ArrayList pair in m_checkPairs)
        {
            Vector2 pos = (Vector2)pair[0];
            int x = Mathf.RoundToInt(pos.x), y = Mathf.RoundToInt(pos.y);
            M_ItemType type = (M_ItemType)pair[1];
            M_ItemColor color = (M_ItemColor)pair[2];
            if (!OnBoard(x, y))
            {
                continue;
            }
            if (!IsPiece(type) && type != M_ItemType.Dragon)
            {
                TryHit(BlockAt(x, y), new Vector2(x, y), hit, isColorBomb);
                continue;
            }
            foreach (Vector2 side in Sides)
            {
                Vector2 cell = new Vector2(x, y) + side;
                if (!OnBoard((int)cell.x, (int)cell.y))
                {
                    continue;
                }
                GameObject block = Game.ItemPool[(int)cell.x, (int)cell.y];
                ItemManager blockItem = block == null ? null : block.GetComponent<ItemManager>();
                if (blockItem != null && !IsPiece(blockItem.ItemType) && IsColourOf(blockItem, color))
                {
                    TryHit(block, cell, hit, isColorBomb);
                }
            }
        }
    }

    // Whether a cleared piece of this colour hits the obstacle beside it: any colour, except for the
    // coloured stones (Stone_G..O = 60 + colour) and books (Book_G..O = 53 + colour).
    static bool IsColourOf(ItemManager block, M_ItemColor color)
    {
        if (color == M_ItemColor.Color_Universal || color == M_ItemColor.Color_Multy)
        {
            return true;
        }
        int type = (int)block.ItemType;
        if (type >= (int)M_ItemType.Stone_G && type <= (int)M_ItemType.Stone_O)
        {
            return type - 60 == (int)color;
        }
        if (type >= (int)M_ItemType.Book_G && type <= (int)M_ItemType.Book_O)
        {
            return type - 53 == (int)color;
        }
        return true;
    }

    // The obstacle in a cell, also when a blast has already taken it out of ItemPool (it goes back).
    GameObject BlockAt(int x, int y)
    {
        GameObject go = Game.ItemPool[x, y];
        if (go != null)
        {
            return go;
        }
        foreach (GameObject one in GameObject.FindGameObjectsWithTag("Items"))
        {
            if (one.GetComponent<StoneManager>() != null && !Game.flyItems.Contains(one) && CellOf(one.transform) == new Vector2(x, y))
            {
                Game.ItemPool[x, y] = one;
                return one;
            }
        }
        return null;
    }

    void TryHit(GameObject block, Vector2 cell, HashSet<Vector2> hit, bool isWhole)
    {
        if (block == null || hit.Contains(cell) || (isWhole && m_wholeCheckedPos.Contains(cell)))
        {
            return;
        }
        hit.Add(cell);
        if (isWhole)
        {
            m_wholeCheckedPos.Add(cell);
        }
        HitBlock(block, (int)cell.x, (int)cell.y);
    }

    // One hit on the obstacle in cell (x, y), through its StoneManager, and what it leaves.
    void HitBlock(GameObject block, int x, int y)
    {
        M_GamePlay game = Game;
        ItemManager item = block.GetComponent<ItemManager>();
        StoneManager stone = block.GetComponent<StoneManager>();
        SquareManager square = game.FloorPool[x, y];
        M_ItemType type = item.ItemType;
        switch (type)
        {
            case M_ItemType.Stone:
                stone.ClearBlock(1);
                square.cleanBlock();
                if (square.SquareState == M_SquareState.Normal)
                {
                    FreeCell(block, x, y);
                }
                break;
            case M_ItemType.Stone_G:
            case M_ItemType.Stone_Y:
            case M_ItemType.Stone_B:
            case M_ItemType.Stone_R:
            case M_ItemType.Stone_V:
            case M_ItemType.Stone_O:
                stone.ClearBlock(1);
                square.setState_Upper(M_SquareState.Normal);
                FreeCell(block, x, y);
                CollectToken((M_ItemColor)type, WorldOf(x, y), PoolType.ItemCollectEffect);
                break;
            case M_ItemType.Book:
            case M_ItemType.Book_G:
            case M_ItemType.Book_Y:
            case M_ItemType.Book_B:
            case M_ItemType.Book_R:
            case M_ItemType.Book_V:
            case M_ItemType.Book_O:
                stone.ClearBlock(1);
                // A finished book leaves the board, flying to the book goal when the level has one.
                if (stone.BookPower < 0)
                {
                    square.setState_Upper(M_SquareState.Normal);
                    FreeCell(block, x, y);
                    Collect(block.transform, type == M_ItemType.Book ? M_ItemColor.Color_Book : (M_ItemColor)type, 1, 0.1f, false);
                }
                break;
            case M_ItemType.SantaGift:
                stone.ClearBlock(1);
                Level.AddPositiveCreate_SantaGift(stone);
                break;
            case M_ItemType.DeriveBox:
                stone.ClearBlock(1);
                CollectToken(M_ItemColor.Color_DeriveBox, WorldOf(x, y), PoolType.ItemCollectEffect);
                // The box bursts into a new piece in its cell.
                game.DeriveARandomItem(x, y);
                break;
            case M_ItemType.PearlShell:
                stone.ClearBlock(1);
                if (stone.isPearlCollected)
                {
                    square.cleanBlock();
                    FreeCell(block, x, y);
                }
                break;
            case M_ItemType.Item_Hen:
                stone.ClearBlock(1);
                if (!game.ActiveHens.Contains(stone))
                {
                    game.ActiveHens.Add(stone);
                }
                break;
            case M_ItemType.IceCream:
                stone.ClearBlock(1);
                if (!game.ActiveIceCreams.Contains(stone))
                {
                    game.ActiveIceCreams.Add(stone);
                }
                break;
            case M_ItemType.BombBox:
                // A box that has already gone off is left to the game-over path.
                if (block.tag != "Item_Bomb")
                {
                    item.BombClearance();
                    FreeCell(block, x, y);
                }
                break;
        }
    }

    void FreeCell(GameObject block, int x, int y)
    {
        m_Freed.RemoveWhere(one => one == null);
        m_Freed.Add(block);
        if (Game.ItemPool[x, y] == block)
        {
            Game.ItemPool[x, y] = null;
        }
    }

    #endregion

    #region Hints

    // A hinted piece bobs (ItemManager asks every couple of seconds while the hint lasts).
    public void hintItemMove(GameObject item)
    {
        Punch(item, 0.15f, 0.8f);
    }

    public void HintMoveEnd(GameObject item)
    {
        Transform t = ItemOf(item);
        if (t != null)
        {
            t.DOKill();
            t.localScale = Vector3.one;
        }
    }

    // A striped or cross piece shimmers now and then to show it is special.
    public void hintMultyItem(GameObject item)
    {
        Punch(item, 0.1f, 0.5f);
    }

    #endregion

    #region Power, bless and gifts

    // Adds n to a piece's power (its goal counts that many) and shows it on the corner label.
    void AddPower(GameObject piece, int n)
    {
        ItemManager item = piece == null ? null : piece.GetComponent<ItemManager>();
        Transform t = ItemOf(piece);
        if (item == null || t == null || !IsPiece(item.ItemType))
        {
            return;
        }
        if (t.Find("Corner(Clone)") != null)
        {
            item.tryChangePower(n);
        }
        else if (m_Corner != null)
        {
            Instantiate(m_Corner).GetComponent<CornerManager>().setCorner(piece, n);
        }
        else
        {
            item.m_Power += n;
        }
        Punch(piece, 0.3f, 0.4f);
    }

    // A goal-coloured piece on magic grass grows one power.
    public void MagicGrassAddPower(GameObject m_item)
    {
        AddPower(m_item, 1);
    }

    // The hero's blessing lands on the piece at cell pos: it gains one power.
    public void Bless(Vector2 pos)
    {
        int x = Mathf.RoundToInt(pos.x), y = Mathf.RoundToInt(pos.y);
        if (!OnBoard(x, y))
        {
            return;
        }
        PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, WorldOf(x, y), Quaternion.identity).GetComponent<MultyExPlosionEffect>().setAnimation("YZ_RC");
        AddPower(Game.ItemPool[x, y], 1);
    }

    // Blesses n pieces, one every 0.1 s, on the targets MarchManager picks.
    public IEnumerator BlessItem(int n)
    {
        for (int i = 0; i < n; i++)
        {
            MarchManager.Instance.RefreshBlessTargetList();
            Vector2 pos = MarchManager.Instance.FindABlessTargetPos();
            if (pos != M_Functions.Pos_Unavailable)
            {
                Bless(pos);
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// A gift (Santa's box, the hawk) sends its present from pos to each cell of list: the piece there,
    /// if still of colour n, is blessed.
    /// </summary>
    public void tryPC(ArrayList list, int n, Vector3 pos)
    {
        foreach (Vector2 cell in list)
        {
            StartCoroutine(CoPresent(cell, n, pos));
        }
    }

    IEnumerator CoPresent(Vector2 cell, int color, Vector3 from)
    {
        Vector3 to = WorldOf((int)cell.x, (int)cell.y);
        Transform fly = PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect, from, Quaternion.identity);
        fly.GetComponent<MultyExPlosionEffect>().setAnimation("YZ_RC", true);
        fly.DOMove(to, 0.4f).SetEase(Ease.InQuad);
        yield return new WaitForSeconds(0.4f);
        PoolMaster.GetInstance().DespawnItem(fly);
        GameObject piece = Game.ItemPool[(int)cell.x, (int)cell.y];
        if (piece != null && (int)piece.GetComponent<ItemManager>().m_Color == color)
        {
            Bless(cell);
        }
    }

    #endregion

    #region Hens

    /// <summary>
    /// A hen takes off: it leaves an egg in its cell (the EggBorn effect puts the dragon egg there when
    /// it ends) and picks the plain piece it will land on.
    /// </summary>
    public void HensBearEgg(StoneManager hen)
    {
        Vector2 from = CellOf(hen.transform);
        MarchManager.Instance.refreshNormalItemList();
        Vector2 target = MarchManager.Instance.FindANormalItem();
        if (target == M_Functions.Pos_Unavailable)
        {
            hen.SetEggBearPos(from);
            return;
        }
        hen.SetEggBearPos(target);
        if (Game.ItemPool[(int)from.x, (int)from.y] == hen.gameObject)
        {
            Game.ItemPool[(int)from.x, (int)from.y] = null;
        }
        PoolMaster.GetInstance().SpawnItem(PoolType.EggBorn, WorldOf((int)from.x, (int)from.y), Quaternion.identity);
    }

    // The flying hen crosses to its landing cell pos, then lands.
    public void HenFlyEffect(StoneManager hen, Vector2 pos)
    {
        StartCoroutine(CoHenFly(hen, pos));
    }

    IEnumerator CoHenFly(StoneManager hen, Vector2 pos)
    {
        Vector3 to = LocalOf((int)pos.x, (int)pos.y);
        to.z = -30;
        hen.transform.DOLocalMove(to, 0.6f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(0.6f);
        if (hen != null)
        {
            hen.transform.localPosition = to;
            hen.Land();
        }
    }

    /// <summary>
    /// The hen has landed: the piece it sat on is squashed and the hen takes its cell.
    /// </summary>
    public void HenLandDestroy(StoneManager hen)
    {
        Vector2 cell = CellOf(hen.transform);
        int x = (int)cell.x, y = (int)cell.y;
        if (!OnBoard(x, y))
        {
            return;
        }
        GameObject piece = Game.ItemPool[x, y];
        if (piece != null && piece != hen.gameObject)
        {
            piece.GetComponent<ItemManager>().HenDestroy();
            StartCoroutine(CoDestroy(piece, 0.3f));
        }
        Game.ItemPool[x, y] = hen.gameObject;
        Game.FloorPool[x, y].setState_Upper(M_SquareState.Item_Hen);
        M_Functions.SetItemLayer(hen.gameObject, y);
    }

    #endregion
}
