using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match finder. It reads M_GamePlay's board (ItemPool and FloorPool, indexed [x = column,
/// y = row from the bottom]) and fills the lists the explosion code reads. Every cell it stores is
/// a boxed Vector2 with whole coordinates:
/// - m_AllOrderExplosionPairs: one group per matched shape, in the order they explode; a group is
///   [ [ shape cells ] ] (group, then pairs, then one pair of cells);
/// - m_wholeMarch, m_ItemPoint_All and the m_ItemPoint_* lists: cells;
/// - m_MultyExplosionList: entries [cell, int move id, cells hit...]; the id is an M_MoveID, or for
///   a swap with a five piece the index 1000 to 1050 that FiveMarchShine reads;
/// - m_MultyExplosionMarch: the cells those entries hit.
/// </summary>
public class MarchManager : MonoBehaviour
{
    public static MarchManager Instance;

    // Cells a skill or booster has already been given; M_GamePlay clears it when a turn starts.
    [HideInInspector] public ArrayList UseredTarget = new ArrayList();

    List<Vector2> m_NormalItems = new List<Vector2>();
    List<Vector2> m_BlessTargets = new List<Vector2>();

    void Awake()
    {
        Instance = this;
    }

    M_GamePlay Game
    {
        get { return M_GamePlay.Instance; }
    }

    #region Board reading

    // What a piece matches with: 1..7 for the colours, 41..43 for a dragon stage. 0 for empty cells,
    // five pieces, obstacles, collectables and scorched pieces, which never match.
    static int KeyOf(GameObject item)
    {
        if (item == null) return 0;
        ItemManager manager = item.GetComponent<ItemManager>();
        if (manager == null || manager.ItemType == M_ItemType.FiveMarch
            || (manager.ItemType > M_ItemType.SquareMarch && manager.ItemType != M_ItemType.Dragon))
            return 0;
        int color = (int)manager.m_Color;
        return (color >= 1 && color <= 7) || (color >= 41 && color <= 43) ? color : 0;
    }

    // 2 for a five piece, 1 for the other special pieces, 0 otherwise.
    static int KindOf(GameObject item)
    {
        if (item == null) return 0;
        ItemManager manager = item.GetComponent<ItemManager>();
        if (manager == null) return 0;
        switch (manager.ItemType)
        {
            case M_ItemType.FiveMarch:
                return 2;
            case M_ItemType.CrossMarch:
            case M_ItemType.FourMarch_Row:
            case M_ItemType.FourMarch_Column:
            case M_ItemType.SquareMarch:
                return 1;
        }
        return 0;
    }

    int[,] BoardKeys()
    {
        int[,] keys = new int[9, 9];
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                keys[x, y] = KeyOf(Game.ItemPool[x, y]);
            }
        }
        return keys;
    }

    // Locked, blocked and hidden cells cannot be swapped (their pieces still match).
    bool CanMoveAt(int x, int y)
    {
        SquareManager square = Game.FloorPool[x, y];
        return square != null && square.CanMove;
    }

    static Vector2 Round(Vector2 pos)
    {
        return new Vector2(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y));
    }

    Vector2 PosOf(GameObject item)
    {
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                if (item != null && Game.ItemPool[x, y] == item) return new Vector2(x, y);
            }
        }
        ItemManager manager = item.GetComponent<ItemManager>();
        return new Vector2(manager.X, manager.Y);
    }

    // A swap that sets off special pieces without a run: a five piece with a coloured or special
    // piece, or two of the other special pieces.
    static bool IsSpecialSwap(int keyA, int kindA, int keyB, int kindB)
    {
        if (kindA == 2) return kindB > 0 || keyB > 0;
        if (kindB == 2) return kindA > 0 || keyA > 0;
        return kindA == 1 && kindB == 1;
    }

    // Whether a row or column run of three or more equal keys, or a 2×2 block of them, holds (x, y).
    static bool HasRunAt(int[,] keys, int x, int y)
    {
        int key = keys[x, y];
        if (key == 0) return false;
        int a = x, b = x;
        while (a > 0 && keys[a - 1, y] == key) a--;
        while (b < 8 && keys[b + 1, y] == key) b++;
        if (b - a >= 2) return true;
        a = y;
        b = y;
        while (a > 0 && keys[x, a - 1] == key) a--;
        while (b < 8 && keys[x, b + 1] == key) b++;
        if (b - a >= 2) return true;
        // Or a 2×2 block of that key.
        for (int sx = Mathf.Max(x - 1, 0); sx <= Mathf.Min(x, 7); sx++)
        {
            for (int sy = Mathf.Max(y - 1, 0); sy <= Mathf.Min(y, 7); sy++)
            {
                if (IsSquareAt(keys, sx, sy)) return true;
            }
        }
        return false;
    }

    // Whether the 2×2 block with its lower-left cell at (x, y) holds one key.
    static bool IsSquareAt(int[,] keys, int x, int y)
    {
        int key = keys[x, y];
        return key != 0 && keys[x + 1, y] == key && keys[x, y + 1] == key && keys[x + 1, y + 1] == key;
    }

    // The first swap of two neighbouring movable cells that makes a run or sets off special pieces,
    // as {x1, y1, x2, y2}; null when there is none.
    static int[] FindMove(int[,] keys, int[,] kinds, bool[,] movable)
    {
        for (int y = 0; y < 9; y++)
        {
            for (int x = 0; x < 9; x++)
            {
                for (int d = 0; d < 2; d++)
                {
                    int nx = x + 1 - d, ny = y + d;
                    if (nx > 8 || ny > 8 || !movable[x, y] || !movable[nx, ny]) continue;
                    if (IsSpecialSwap(keys[x, y], kinds[x, y], keys[nx, ny], kinds[nx, ny]))
                        return new int[] { x, y, nx, ny };
                    int key = keys[x, y];
                    keys[x, y] = keys[nx, ny];
                    keys[nx, ny] = key;
                    bool isMarch = HasRunAt(keys, x, y) || HasRunAt(keys, nx, ny);
                    keys[nx, ny] = keys[x, y];
                    keys[x, y] = key;
                    if (isMarch) return new int[] { x, y, nx, ny };
                }
            }
        }
        return null;
    }

    #endregion

    #region Matches

    /// <summary>
    /// Whether the board holds a match. isCollect false is the test right after a swap: only runs
    /// through the two cells in m_SortExchange count, a swap of special pieces counts as well and
    /// sets isExchangeMarch/isMultyExchange, and no list is touched. Otherwise the lists are
    /// refilled for destroyAndCreatNewItems; a tool launch sets isToolMarch instead.
    /// </summary>
    public bool checkMatch(bool isCollect = true)
    {
        M_GamePlay game = Game;
        int[,] keys = BoardKeys();
        ArrayList swapped = game.m_SortExchange;
        if (!isCollect)
        {
            game.isExchangeMarch = false;
            game.isMultyExchange = false;
            if (swapped.Count < 2)
            {
                for (int x = 0; x < 9; x++)
                {
                    for (int y = 0; y < 9; y++)
                    {
                        if (HasRunAt(keys, x, y)) return true;
                    }
                }
                return false;
            }
            Vector2 p1 = Round((Vector2)swapped[0]), p2 = Round((Vector2)swapped[1]);
            GameObject a = game.ItemPool[(int)p1.x, (int)p1.y], b = game.ItemPool[(int)p2.x, (int)p2.y];
            game.isExchangeMarch = IsSpecialSwap(KeyOf(a), KindOf(a), KeyOf(b), KindOf(b));
            game.isMultyExchange = game.isExchangeMarch;
            return game.isExchangeMarch || HasRunAt(keys, (int)p1.x, (int)p1.y) || HasRunAt(keys, (int)p2.x, (int)p2.y);
        }

        ClearLists(game);
        // LaunchTool calls this with the tool's targets ready; they go off as a tool blast.
        if (game.m_gameState == M_GameState.waitToolLaunch && game.m_toolDestryItem.Count > 0)
        {
            game.isToolMarch = true;
            return true;
        }
        // A swap of special pieces: checkExchangeExplosion fills the lists.
        if (game.isExchangeMarch)
        {
            swapped.Clear();
            return true;
        }
        if (!CollectMatches(game, keys) && !(game.isHarvest && CollectSpecials(game))) return false;
        // The swapped cells are used up; cascades place their pieces by shape.
        swapped.Clear();
        return true;
    }

    // After the win (harvest), with no match left, each special piece still on the board goes off
    // on its own: one single-cell group each. Locked ones stay.
    static bool CollectSpecials(M_GamePlay game)
    {
        for (int y = 8; y >= 0; y--)
        {
            for (int x = 0; x < 9; x++)
            {
                if (KindOf(game.ItemPool[x, y]) == 0 || game.FloorPool[x, y].isLock) continue;
                ArrayList pair = new ArrayList();
                pair.Add(new Vector2(x, y));
                ArrayList pairs = new ArrayList();
                pairs.Add(pair);
                ArrayList group = new ArrayList();
                group.Add(pairs);
                game.m_AllOrderExplosionPairs.Add(group);
                game.m_wholeMarch.Add(new Vector2(x, y));
            }
        }
        return game.m_AllOrderExplosionPairs.Count > 0;
    }

    static void ClearLists(M_GamePlay game)
    {
        game.m_AllOrderExplosionPairs.Clear();
        game.m_wholeMarch.Clear();
        game.m_ItemPoint_All.Clear();
        game.m_ItemPoint_FiveMarch.Clear();
        game.m_ItemPoint_CrossMarch.Clear();
        game.m_ItemPoint_FourMarchRow.Clear();
        game.m_ItemPoint_FourMarchColumn.Clear();
        game.m_ItemPoint_SquareMarch.Clear();
        game.m_MultyExplosionList.Clear();
        game.m_MultyExplosionMarch.Clear();
    }

    bool CollectMatches(M_GamePlay game, int[,] keys)
    {
        // rowLen/colLen: the length of the row or column run a cell belongs to, 0 when none.
        int[,] rowLen = new int[9, 9], colLen = new int[9, 9];
        bool isFound = false;
        for (int y = 0; y < 9; y++)
        {
            for (int x = 0; x < 9;)
            {
                int end = x;
                while (keys[x, y] != 0 && end < 8 && keys[end + 1, y] == keys[x, y]) end++;
                if (end - x >= 2)
                {
                    for (int i = x; i <= end; i++) rowLen[i, y] = end - x + 1;
                    isFound = true;
                }
                x = end + 1;
            }
        }
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9;)
            {
                int end = y;
                while (keys[x, y] != 0 && end < 8 && keys[x, end + 1] == keys[x, y]) end++;
                if (end - y >= 2)
                {
                    for (int i = y; i <= end; i++) colLen[x, i] = end - y + 1;
                    isFound = true;
                }
                y = end + 1;
            }
        }
        // A 2×2 block of one key matches too; sqLen marks its cells.
        int[,] sqLen = new int[9, 9];
        for (int x = 0; x < 8; x++)
        {
            for (int y = 0; y < 8; y++)
            {
                if (!IsSquareAt(keys, x, y)) continue;
                sqLen[x, y] = sqLen[x + 1, y] = sqLen[x, y + 1] = sqLen[x + 1, y + 1] = 2;
                isFound = true;
            }
        }
        if (!isFound) return false;

        // Touching matched cells of one colour form one shape, which explodes as one group.
        // Shapes holding a swapped cell go first, the rest from the bottom row up.
        int[] dx = { 1, -1, 0, 0 }, dy = { 0, 0, 1, -1 };
        bool[,] isDone = new bool[9, 9];
        ArrayList swappedGroups = new ArrayList(), otherGroups = new ArrayList();
        for (int y = 0; y < 9; y++)
        {
            for (int x = 0; x < 9; x++)
            {
                if (isDone[x, y] || rowLen[x, y] + colLen[x, y] + sqLen[x, y] == 0) continue;
                List<Vector2> shape = new List<Vector2>();
                shape.Add(new Vector2(x, y));
                isDone[x, y] = true;
                for (int n = 0; n < shape.Count; n++)
                {
                    for (int d = 0; d < 4; d++)
                    {
                        int nx = (int)shape[n].x + dx[d], ny = (int)shape[n].y + dy[d];
                        if (nx < 0 || nx > 8 || ny < 0 || ny > 8 || isDone[nx, ny]
                            || rowLen[nx, ny] + colLen[nx, ny] + sqLen[nx, ny] == 0 || keys[nx, ny] != keys[x, y])
                            continue;
                        isDone[nx, ny] = true;
                        shape.Add(new Vector2(nx, ny));
                    }
                }

                bool isSwapped = AddCreatePoint(game, keys[x, y], shape, rowLen, colLen);
                ArrayList pair = new ArrayList(shape);
                ArrayList pairs = new ArrayList();
                pairs.Add(pair);
                ArrayList group = new ArrayList();
                group.Add(pairs);
                (isSwapped ? swappedGroups : otherGroups).Add(group);
                game.m_wholeMarch.AddRange(pair);
                // Special pieces caught in the shape go off with it.
                foreach (Vector2 cell in shape)
                {
                    GameObject item = game.ItemPool[(int)cell.x, (int)cell.y];
                    if (KindOf(item) > 0) checkMultyExplosion(item, cell);
                }
            }
        }
        game.m_AllOrderExplosionPairs.AddRange(swappedGroups);
        game.m_AllOrderExplosionPairs.AddRange(otherGroups);
        return true;
    }

    static bool IsSquareCorner(List<Vector2> shape, int x, int y)
    {
        return shape.Contains(new Vector2(x + 1, y)) && shape.Contains(new Vector2(x, y + 1)) && shape.Contains(new Vector2(x + 1, y + 1));
    }

    /// <summary>
    /// Picks the special piece a shape makes: five in a line a five piece, a row crossing a column
    /// (L/T) a cross, four in a line a striped piece (FourMarchRow for a row of four), a 2×2 block a
    /// square piece; dragons merge into one dragon. Its cell goes to m_ItemPoint_All and to the list
    /// of its kind. Returns whether the shape holds a swapped cell.
    /// </summary>
    bool AddCreatePoint(M_GamePlay game, int key, List<Vector2> shape, int[,] rowLen, int[,] colLen)
    {
        ArrayList swapped = game.m_SortExchange;
        Vector2 swappedCell = M_Functions.Pos_Unavailable;
        for (int i = swapped.Count - 1; i >= 0; i--)
        {
            Vector2 cell = Round((Vector2)swapped[i]);
            if (shape.Contains(cell))
            {
                swappedCell = cell;
                break;
            }
        }

        int longest = 0;
        bool hasRow = false, hasColumn = false, hasSquare = false;
        foreach (Vector2 cell in shape)
        {
            int x = (int)cell.x, y = (int)cell.y;
            longest = Mathf.Max(longest, Mathf.Max(rowLen[x, y], colLen[x, y]));
            hasRow |= rowLen[x, y] > 0;
            hasColumn |= colLen[x, y] > 0;
            hasSquare |= IsSquareCorner(shape, x, y);
        }
        // 0 dragon merge, 1 five, 2 cross, 3 four, 4 square.
        int special = 0;
        ArrayList kindList = null;
        if (key <= 7)
        {
            if (longest >= 5)
                special = 1;
            else if (hasRow && hasColumn)
                special = 2;
            else if (longest == 4)
                special = 3;
            else if (hasSquare)
                special = 4;
            else
                return swappedCell != M_Functions.Pos_Unavailable;
            ArrayList[] lists = { game.m_ItemPoint_FiveMarch, game.m_ItemPoint_CrossMarch,
                hasRow ? game.m_ItemPoint_FourMarchRow : game.m_ItemPoint_FourMarchColumn, game.m_ItemPoint_SquareMarch };
            kindList = lists[special - 1];
        }

        // Without a swapped cell the piece is born in the middle of the long run, at the corner of
        // the L/T or in the square, on a cell that is not locked if there is one.
        List<Vector2> candidates = new List<Vector2>();
        foreach (Vector2 cell in shape)
        {
            int x = (int)cell.x, y = (int)cell.y, len = Mathf.Max(rowLen[x, y], colLen[x, y]);
            if (special == 0 || (special == 1 && len >= 5) || (special == 2 && rowLen[x, y] > 0 && colLen[x, y] > 0)
                || (special == 3 && len == 4) || (special == 4 && IsSquareCorner(shape, x, y)))
                candidates.Add(cell);
        }
        if (candidates.Count == 0) candidates = shape;
        Vector2 point = candidates[candidates.Count / 2];
        int free = candidates.FindIndex(c => CanMoveAt((int)c.x, (int)c.y));
        if (swappedCell != M_Functions.Pos_Unavailable) point = swappedCell;
        else if (!CanMoveAt((int)point.x, (int)point.y) && free >= 0) point = candidates[free];

        game.m_ItemPoint_All.Add(point);
        if (kindList != null) kindList.Add(point);
        return swappedCell != M_Functions.Pos_Unavailable;
    }

    #endregion

    #region Explosions

    // Adds the board cells around (cx, cy) within rx columns, ry rows and reach steps.
    static void AddArea(ArrayList cells, int cx, int cy, int rx, int ry, int reach)
    {
        for (int x = cx - rx; x <= cx + rx; x++)
        {
            for (int y = cy - ry; y <= cy + ry; y++)
            {
                if (x < 0 || x > 8 || y < 0 || y > 8 || Mathf.Abs(x - cx) + Mathf.Abs(y - cy) > reach) continue;
                if (!cells.Contains(new Vector2(x, y))) cells.Add(new Vector2(x, y));
            }
        }
    }

    // Builds the entry [cell, id, cells hit...], queues it in m_MultyExplosionList and
    // m_MultyExplosionMarch, and returns the pair doMultyExplosion(ArrayList) takes:
    // [ [entry], cells hit ].
    ArrayList AddExplosion(Vector2 pos, int id, ArrayList cells)
    {
        ArrayList entry = new ArrayList();
        entry.Add(pos);
        entry.Add(id);
        entry.AddRange(cells);
        Game.m_MultyExplosionList.Add(entry);
        tryGatherMarch(Game.m_MultyExplosionMarch, cells, null);
        ArrayList entries = new ArrayList();
        entries.Add(entry);
        ArrayList pair = new ArrayList();
        pair.Add(entries);
        pair.Add(cells);
        return pair;
    }

    /// <summary>
    /// The blast of a special piece at pos, as [ [entry], cells hit ], also queued in
    /// m_MultyExplosionList/m_MultyExplosionMarch for doMultyExplosion(). Empty for any other piece
    /// or an empty cell. FourMarch_Row takes its row, FourMarch_Column its column, a cross the cells
    /// up to two steps away, a square piece itself and its four neighbours; a five piece blasts a
    /// colour (M_GamePlay picks it).
    /// </summary>
    public ArrayList checkMultyExplosion(GameObject item, Vector2 pos)
    {
        if (item == null || item.GetComponent<ItemManager>() == null) return new ArrayList();
        pos = Round(pos);
        int x = (int)pos.x, y = (int)pos.y;
        ArrayList cells = new ArrayList();
        M_MoveID id;
        switch (item.GetComponent<ItemManager>().ItemType)
        {
            case M_ItemType.FourMarch_Row:
                id = M_MoveID.MultyEx_Four_Lie;
                AddArea(cells, x, y, 8, 0, 8);
                break;
            case M_ItemType.FourMarch_Column:
                id = M_MoveID.MultyEx_Four_Lie_Reverse;
                AddArea(cells, x, y, 0, 8, 8);
                break;
            case M_ItemType.CrossMarch:
                id = M_MoveID.MultyEx_Cross;
                AddArea(cells, x, y, 2, 2, 2);
                break;
            case M_ItemType.SquareMarch:
                id = M_MoveID.MultyEx_Four_Lightning;
                AddArea(cells, x, y, 1, 1, 1);
                break;
            case M_ItemType.FiveMarch:
                id = M_MoveID.MultyEx_Five_HuangGuan;
                AddArea(cells, x, y, 0, 0, 0);
                break;
            default:
                return new ArrayList();
        }
        return AddExplosion(pos, (int)id, cells);
    }

    /// <summary>
    /// Sets up the blast of two swapped special pieces (a = the piece swapped onto, b = the dragged
    /// piece, now in a's old cell). With a five piece: m_FiveMarchMultyExploList gets every piece of
    /// the partner's colour (every coloured piece for two five pieces), m_wholeMarch the two cells
    /// and m_MultyExplosionList [[five cell, index]]: 1000 plain partner, 1001 cross, 1002 striped,
    /// 1003 square, 1050 five. Otherwise m_MultyExplosionList gets the combo centred on b's cell
    /// and a Continue entry for a.
    /// </summary>
    public void checkExchangeExplosion(GameObject a, GameObject b)
    {
        M_GamePlay game = Game;
        ClearLists(game);
        game.m_FiveMarchMultyExploList = new ArrayList();
        if (a == null || b == null) return;
        Vector2 posA = PosOf(a), posB = PosOf(b);
        int kindA = KindOf(a), kindB = KindOf(b);
        game.m_wholeMarch.Add(posB);
        game.m_wholeMarch.Add(posA);

        if (kindA == 2 || kindB == 2)
        {
            GameObject other = kindB == 2 ? a : b;
            Vector2 fivePos = kindB == 2 ? posB : posA, otherPos = kindB == 2 ? posA : posB;
            int key = KeyOf(other);
            int index = 1000;
            switch (other.GetComponent<ItemManager>().ItemType)
            {
                case M_ItemType.FiveMarch: index = 1050; break;
                case M_ItemType.CrossMarch: index = 1001; break;
                case M_ItemType.FourMarch_Row:
                case M_ItemType.FourMarch_Column: index = 1002; break;
                case M_ItemType.SquareMarch: index = 1003; break;
            }
            ArrayList targets = new ArrayList();
            for (int y = 0; y < 9; y++)
            {
                for (int x = 0; x < 9; x++)
                {
                    Vector2 cell = new Vector2(x, y);
                    int k = KeyOf(game.ItemPool[x, y]);
                    if (cell == fivePos || cell == otherPos) continue;
                    if (index == 1050 ? k >= 1 && k <= 7 : k != 0 && k == key) targets.Add(cell);
                }
            }
            if (targets.Count > 0)
            {
                game.m_FiveMarchMultyExploList = targets;
                AddExplosion(fivePos, index, new ArrayList());
            }
            else
            {
                // Nothing of that colour is left: the five piece blasts a colour of its own.
                ArrayList own = new ArrayList();
                own.Add(fivePos);
                AddExplosion(fivePos, (int)M_MoveID.MultyEx_Five_BaoZha, own);
                AddExplosion(otherPos, (int)M_MoveID.Continue, new ArrayList());
            }
            return;
        }
        if (kindA != 1 || kindB != 1) return;

        // Ranks: striped 0, cross 1, square 2.
        int rankA = SpecialRank(a), rankB = SpecialRank(b);
        int low = Mathf.Min(rankA, rankB), high = Mathf.Max(rankA, rankB);
        int cx = (int)posB.x, cy = (int)posB.y;
        ArrayList cells = new ArrayList();
        M_MoveID id;
        if (high == 0)
        {
            id = M_MoveID.MultyEx_Color_Four_Four;      // its row and column
            AddArea(cells, cx, cy, 8, 0, 8);
            AddArea(cells, cx, cy, 0, 8, 8);
        }
        else if (low == 0 && high == 1)
        {
            id = M_MoveID.MultyEx_Color_Four_Cross;     // three rows and three columns
            AddArea(cells, cx, cy, 8, 1, 9);
            AddArea(cells, cx, cy, 1, 8, 9);
        }
        else if (low == 0)
        {
            id = M_MoveID.MultyEx_Color_Four_else;      // its row and column
            AddArea(cells, cx, cy, 8, 0, 8);
            AddArea(cells, cx, cy, 0, 8, 8);
        }
        else if (high == 1)
        {
            id = M_MoveID.MultyEx_Color_Five_BaoZha;    // the 5×5 block
            AddArea(cells, cx, cy, 2, 2, 4);
        }
        else if (low == 1)
        {
            id = M_MoveID.MultyEx_Color_Five_Color;     // the cells up to three steps away
            AddArea(cells, cx, cy, 3, 3, 3);
        }
        else
        {
            id = M_MoveID.MultyEx_Five_BaoZha_Effect_CROSS_X3;  // the 3×3 block
            AddArea(cells, cx, cy, 1, 1, 2);
        }
        // The partner is removed by its own Continue entry, not set off a second time.
        cells.Remove(posA);
        AddExplosion(posB, (int)id, cells);
        AddExplosion(posA, (int)M_MoveID.Continue, new ArrayList());
    }

    static int SpecialRank(GameObject item)
    {
        M_ItemType type = item.GetComponent<ItemManager>().ItemType;
        return type == M_ItemType.CrossMarch ? 1 : type == M_ItemType.SquareMarch ? 2 : 0;
    }

    // Adds the cells of march that whole lacks, leaving out those in except (may be null).
    public void tryGatherMarch(ArrayList whole, ArrayList march, ArrayList except)
    {
        foreach (object cell in march)
        {
            if (!whole.Contains(cell) && (except == null || !except.Contains(cell))) whole.Add(cell);
        }
    }

    // Before the refill: the cells where special pieces were born keep their piece, so they leave
    // the matched cells and the create-point lists.
    public void tryRemoveCreatePoint(ArrayList whole, ArrayList points)
    {
        M_GamePlay game = Game;
        foreach (object point in points)
        {
            while (whole.Contains(point)) whole.Remove(point);
            game.m_ItemPoint_FiveMarch.Remove(point);
            game.m_ItemPoint_CrossMarch.Remove(point);
            game.m_ItemPoint_FourMarchRow.Remove(point);
            game.m_ItemPoint_FourMarchColumn.Remove(point);
            game.m_ItemPoint_SquareMarch.Remove(point);
        }
    }

    #endregion

    #region Moves

    /// <summary>
    /// Whether a random fill (ItemIndex: colour + 1, 42 read as 8 as SetItemIndex does) can start:
    /// some swap of two movable pieces makes a run, or sets off the preloaded special pieces
    /// (multyItems, fivePoses among them).
    /// </summary>
    public bool IfHasMarch(int[,] map, ArrayList multyItems, ArrayList fivePoses)
    {
        int[,] keys = new int[9, 9], kinds = new int[9, 9];
        bool[,] movable = new bool[9, 9];
        // Preloaded pieces other than plain ones and dragons (collectables, stones...) never match.
        bool[,] isFixed = new bool[9, 9];
        ArrayList preloads = LevelManager.Instance != null ? LevelManager.Instance.m_PreLoadItems : new ArrayList();
        foreach (int[] data in preloads)
        {
            M_ItemType type = (M_ItemType)data[0];
            if (type != M_ItemType.Normal && type != M_ItemType.Dragon && data[2] >= 0 && data[2] < 9 && data[3] >= 0 && data[3] < 9)
                isFixed[data[2], data[3]] = true;
        }
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                Vector2 cell = new Vector2(x, y);
                int value = map[x, y] == 42 ? 8 : map[x, y];
                bool isSpecial = multyItems.Contains(cell);
                if (isSpecial) kinds[x, y] = fivePoses.Contains(cell) ? 2 : 1;
                if (kinds[x, y] == 2 || (isFixed[x, y] && !isSpecial) || value >= 1000) value = 0;
                keys[x, y] = value > 0 ? value : 0;
                movable[x, y] = (keys[x, y] > 0 || kinds[x, y] > 0) && CanMoveAt(x, y);
            }
        }
        return FindMove(keys, kinds, movable) != null;
    }

    /// <summary>
    /// The two pieces of a swap that makes a match (or sets off special pieces), as GameObjects;
    /// empty when no swap does, and the board is then reshuffled.
    /// </summary>
    public ArrayList findNextMove()
    {
        M_GamePlay game = Game;
        int[,] keys = BoardKeys(), kinds = new int[9, 9];
        bool[,] movable = new bool[9, 9];
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                GameObject item = game.ItemPool[x, y];
                kinds[x, y] = KindOf(item);
                movable[x, y] = item != null && CanMoveAt(x, y);
            }
        }
        ArrayList result = new ArrayList();
        int[] move = FindMove(keys, kinds, movable);
        if (move != null)
        {
            result.Add(game.ItemPool[move[0], move[1]]);
            result.Add(game.ItemPool[move[2], move[3]]);
        }
        return result;
    }

    #endregion

    #region Targets for skills and boosters

    // A plain coloured piece, free to move, not yet given out this turn.
    bool IsNormalAt(int x, int y)
    {
        GameObject item = Game.ItemPool[x, y];
        int key = KeyOf(item);
        return key >= 1 && key <= 7 && item.GetComponent<ItemManager>().ItemType == M_ItemType.Normal
            && CanMoveAt(x, y) && !UseredTarget.Contains(new Vector2(x, y));
    }

    // Hands out a random cell of pool and keeps it for this turn; Pos_Unavailable, (0, 1000), when
    // pool is empty.
    Vector2 Take(List<Vector2> pool)
    {
        if (pool.Count == 0) return M_Functions.Pos_Unavailable;
        Vector2 cell = pool[M_Functions.RandomInt(pool.Count)];
        UseredTarget.Add(cell);
        return cell;
    }

    public void refreshNormalItemList()
    {
        m_NormalItems.Clear();
        for (int y = 0; y < 9; y++)
        {
            for (int x = 0; x < 9; x++)
            {
                if (IsNormalAt(x, y)) m_NormalItems.Add(new Vector2(x, y));
            }
        }
    }

    /// <summary>
    /// A plain piece of the list refreshNormalItemList made. isSpread (the pre-game boosters)
    /// prefers a piece with no special piece around it, so the boosted pieces stay apart.
    /// </summary>
    public Vector2 FindANormalItem(bool isSpread = false)
    {
        List<Vector2> pool = m_NormalItems.FindAll(p => IsNormalAt((int)p.x, (int)p.y));
        if (isSpread)
        {
            List<Vector2> apart = pool.FindAll(p =>
            {
                for (int x = (int)p.x - 1; x <= (int)p.x + 1; x++)
                {
                    for (int y = (int)p.y - 1; y <= (int)p.y + 1; y++)
                    {
                        if (x >= 0 && x < 9 && y >= 0 && y < 9 && KindOf(Game.ItemPool[x, y]) > 0) return false;
                    }
                }
                return true;
            });
            if (apart.Count > 0) pool = apart;
        }
        return Take(pool);
    }

    public Vector2 FindColorTarget(M_ItemColor color, ArrayList except, bool isNormalOnly)
    {
        return FindColorTarget(color, except, M_Functions.Pos_Unavailable, isNormalOnly);
    }

    /// <summary>
    /// A piece of that colour, free to move, not in except: the nearest to pos, or a random one when
    /// pos is Pos_Unavailable. isNormalOnly leaves special pieces out.
    /// </summary>
    public Vector2 FindColorTarget(M_ItemColor color, ArrayList except, Vector2 pos, bool isNormalOnly)
    {
        List<Vector2> pool = new List<Vector2>();
        for (int y = 0; y < 9; y++)
        {
            for (int x = 0; x < 9; x++)
            {
                Vector2 cell = new Vector2(x, y);
                GameObject item = Game.ItemPool[x, y];
                if (KeyOf(item) != (int)color || !CanMoveAt(x, y) || UseredTarget.Contains(cell)
                    || (except != null && except.Contains(cell))
                    || (isNormalOnly && item.GetComponent<ItemManager>().ItemType != M_ItemType.Normal))
                    continue;
                pool.Add(cell);
            }
        }
        if (pos != M_Functions.Pos_Unavailable && pool.Count > 1)
        {
            pool.Sort((p, q) => (p - pos).magnitude.CompareTo((q - pos).magnitude));
            pool.RemoveRange(1, pool.Count - 1);
        }
        return Take(pool);
    }

    // Pieces a bless can raise: plain pieces of power 1, those of a goal colour first.
    public void RefreshBlessTargetList()
    {
        m_BlessTargets.Clear();
        List<Vector2> goals = new List<Vector2>();
        Collections[] collections = LevelManager.Instance != null ? LevelManager.Instance.m_Collections : null;
        for (int y = 0; y < 9; y++)
        {
            for (int x = 0; x < 9; x++)
            {
                if (!IsNormalAt(x, y)) continue;
                ItemManager manager = Game.ItemPool[x, y].GetComponent<ItemManager>();
                if (manager.m_Power > 1) continue;
                m_BlessTargets.Add(new Vector2(x, y));
                if (collections != null && System.Array.IndexOf(collections, (Collections)(int)manager.m_Color) >= 0)
                    goals.Add(new Vector2(x, y));
            }
        }
        if (goals.Count > 0) m_BlessTargets = goals;
    }

    public Vector2 FindABlessTargetPos()
    {
        return Take(m_BlessTargets.FindAll(p => IsNormalAt((int)p.x, (int)p.y)));
    }

    #endregion
}
