using System.Collections;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The match finder (MarchManager) on level boards whose pieces are recoloured as the level colours them.
    public class MatchEngineTests
    {
        static M_GamePlay Game { get { return M_GamePlay.Instance; } }
        static MarchManager March { get { return MarchManager.Instance; } }

        internal static void Start(int level = 1, int toolsUnlocked = 0)
        {
            string save = World.Boot();
            PlayerPrefs.SetInt("MapLevel", level);
            M_GameData.setToolUnlockNum(toolsUnlocked);
            Engine.Quit();
            World.Boot(Scenes.Level, save);
            World.Run("wait 5");
            Assert.Equal(M_GameState.playing, Game.m_gameState);
        }

        // Colours every piece as the level does (m_Color, then its sprite): Y B R stripes with no match and no move,
        // then the cells listed as "xy xy ..." in colour.
        internal static void Paint(M_ItemColor colour = M_ItemColor.Color_Null, string cells = "")
        {
            for (int x = 0; x < 9; x++)
                for (int y = 0; y < 9; y++)
                    Recolour(x, y, (M_ItemColor)((x + y) % 3 + 2));
            foreach (string c in cells.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
                Recolour(c[0] - '0', c[1] - '0', colour);
        }

        internal static void Recolour(int x, int y, M_ItemColor colour)
        {
            GameObject go = Game.ItemPool[x, y];
            if (go == null || go.GetComponent<ItemManager>().ItemType != M_ItemType.Normal)
                return;
            go.GetComponent<ItemManager>().m_Color = colour;
            go.GetComponent<ItemManager>().setSprite();
        }

        // The special piece a match's cell makes, by the list the match put it in.
        static string KindAt(Vector2 cell)
        {
            if (Game.m_ItemPoint_FiveMarch.Contains(cell)) return "five";
            if (Game.m_ItemPoint_CrossMarch.Contains(cell)) return "cross";
            if (Game.m_ItemPoint_FourMarchRow.Contains(cell)) return "four in a row";
            if (Game.m_ItemPoint_FourMarchColumn.Contains(cell)) return "four in a column";
            if (Game.m_ItemPoint_SquareMarch.Contains(cell)) return "square";
            return "?";
        }

        [Fact]
        public void EachShapeMatchesAllItsCellsAndItsSpecialPieceIsBornOnTheRightCell()
        {
            Start();
            // cells, special piece made ("" none), the cell it is born on
            var shapes = new (string cells, string kind, Vector2 at)[]
            {
                ("24 34 44", "", Vector2.zero),
                ("61 62 63 64", "four in a column", new Vector2(6, 3)),
                ("04 14 24 34 44", "five", new Vector2(2, 4)),
                ("22 32 42 23 24", "cross", new Vector2(2, 2)),
                ("55 65 56 66", "square", new Vector2(5, 5)),
            };
            foreach (var s in shapes)
            {
                Paint(M_ItemColor.Color_G, s.cells);
                Assert.True(March.checkMatch(), s.cells);
                Assert.Equal(s.cells.Split(' ').Length, Game.m_wholeMarch.Count);
                Assert.Single(Game.m_AllOrderExplosionPairs);
                if (s.kind == "")
                {
                    Assert.Empty(Game.m_ItemPoint_All);
                    continue;
                }
                Assert.Equal(new ArrayList { s.at }, Game.m_ItemPoint_All);
                Assert.Equal(s.kind, KindAt(s.at));
            }
            Paint();
            Assert.False(March.checkMatch());
            Assert.Empty(Game.m_wholeMarch);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ALockedPieceMatchesInPlaceButTheNewPieceIsBornOnAFreeCell()
        {
            // Level 2: a rope lock on (0, 4).
            Start(2);
            Paint(M_ItemColor.Color_G, "02 03 04 05");
            Assert.True(March.checkMatch());
            Assert.Contains(new Vector2(0, 4), Game.m_wholeMarch.ToArray());
            Assert.Equal(new ArrayList { new Vector2(0, 2) }, Game.m_ItemPoint_All);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FindNextMoveGivesTheOnlyMoveAndNoneWhenNoFreePieceCanMakeOne()
        {
            Start(2);
            Paint();
            Assert.Empty(March.findNextMove());
            // The one swap: (5, 6) up.
            Paint(M_ItemColor.Color_G, "37 47 56");
            Assert.Equal(new ArrayList { Game.ItemPool[5, 6], Game.ItemPool[5, 7] }, March.findNextMove());
            // The one swap would move the locked piece on (0, 4) down.
            Paint(M_ItemColor.Color_G, "04 13 23");
            Assert.Empty(March.findNextMove());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void IfHasMarchTakesOnlyAFillWithAMoveOrTwoSpecialPiecesSideBySide()
        {
            Start();
            // Fills as initFloor hands them over: [column, row] = colour + 1, here the stripes of Paint.
            int[,] map = new int[9, 9];
            for (int x = 0; x < 9; x++)
                for (int y = 0; y < 9; y++)
                    map[x, y] = (x + y) % 3 + 2;
            ArrayList none = new ArrayList();
            Assert.False(March.IfHasMarch(map, none, none));
            Assert.True(March.IfHasMarch(map, new ArrayList { new Vector2(0, 0), new Vector2(1, 0) }, none));
            map[5, 6] = map[3, 7] = map[4, 7] = 1;
            Assert.True(March.IfHasMarch(map, none, none));
        }
    }
}
