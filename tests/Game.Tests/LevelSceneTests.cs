/*
 * Drives the level scene: level 1's load, a swipe that matches nothing, taps that end on release,
 * and the exit popup. Matches copies ItemPool's colours into a 9x9 grid, swaps two cells and scans
 * every row and column for three equal neighbours. FindSwap uses it to pick the first rightward
 * swap, row by row, that does or doesn't match, so the tests work on whatever board the level lays
 * out. Pieces collects the distinct non-null objects in ItemPool.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The level scene: level 1 loads, and a swipe that matches nothing is taken back.
    public class LevelSceneTests
    {
        static M_GamePlay Game { get { return M_GamePlay.Instance; } }

        static void Start()
        {
            World.Boot(Scenes.Level);
            World.Run("wait 5");
            Assert.Equal(M_GameState.playing, Game.m_gameState);
        }

        static M_ItemColor ColourAt(int x, int y)
        {
            // This needs a piece in the cell. Matches reads all 81 cells, and level 1's board has
            // all 81 filled.
            return Game.ItemPool[x, y].GetComponent<ItemManager>().m_Color;
        }

        // Whether swapping (x, y) with (x + dx, y + dy) lines up three of a colour, read from the board as the player sees it.
        static bool Matches(int x, int y, int dx, int dy)
        {
            M_ItemColor[,] c = new M_ItemColor[9, 9];
            for (int i = 0; i < 9; i++)
                for (int j = 0; j < 9; j++)
                    c[i, j] = ColourAt(i, j);
            M_ItemColor t = c[x, y];
            c[x, y] = c[x + dx, y + dy];
            c[x + dx, y + dy] = t;
            // j runs 0 to 6, so j + 2 stays at most 8. Each pass checks column i and row i
            // together, and the whole board is scanned, so a three already present elsewhere also
            // counts.
            for (int i = 0; i < 9; i++)
                for (int j = 0; j < 7; j++)
                    if ((c[i, j] == c[i, j + 1] && c[i, j] == c[i, j + 2]) || (c[j, i] == c[j + 1, i] && c[j, i] == c[j + 2, i]))
                        return true;
            return false;
        }

        // The first rightward swap that does (or does not) make a match.
        static (int x, int y) FindSwap(bool match)
        {
            // The scan starts on row 0, and x stops at 7 so that x + 1 stays on the board. If no
            // swap in row 0 fits, (0, 1) is tried next.
            for (int y = 0; y < 9; y++)
                for (int x = 0; x < 8; x++)
                    if (Matches(x, y, 1, 0) == match)
                        return (x, y);
            // When no swap fits, the test fails here instead of going on with a wrong pair.
            throw new Xunit.Sdk.XunitException("no such swap on the board");
        }

        static HashSet<GameObject> Pieces()
        {
            HashSet<GameObject> set = new HashSet<GameObject>();
            foreach (GameObject go in Game.ItemPool)
                if (go != null)
                    set.Add(go);
            return set;
        }

        [Fact]
        public void LevelOneLoadsWithItsMovesAndGoals()
        {
            Start();
            Assert.Equal(81, Pieces().Count);
            string shown = GameHost.Show();
            Assert.Contains("moves: 20", shown);
            Assert.Contains("goals: Item_G 0/10", shown);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ASwipeThatMatchesNothingPutsThePiecesBackAndSpendsNothing()
        {
            Start();
            var at = FindSwap(false);
            GameObject a = Game.ItemPool[at.x, at.y], b = Game.ItemPool[at.x + 1, at.y];
            Vector3 posA = a.transform.localPosition, posB = b.transform.localPosition;
            World.Run("swipe " + at.x + " " + at.y + " R\nwait 2");
            // Assert.Same shows that the same two objects are back in their cells, and the
            // positions show they moved all the way back. Steps stay at 20 and the score stays at
            // 0.
            Assert.Same(a, Game.ItemPool[at.x, at.y]);
            Assert.Same(b, Game.ItemPool[at.x + 1, at.y]);
            Assert.Equal(posA, a.transform.localPosition);
            Assert.Equal(posB, b.transform.localPosition);
            Assert.Equal(20, LevelManager.Instance.getSteps());
            Assert.Equal(0, LevelManager.Instance.m_scoreInLevel);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ATapEndsOnReleaseSoALaterPressOnAHoleSwapsNothing()
        {
            // Level 10: the board's corners are cut out. Swapping (1, 4) down would line up green on row 3.
            MatchEngineTests.Start(10);
            MatchEngineTests.Paint(M_ItemColor.Color_G, "14 03 23");
            GameObject piece = Game.ItemPool[1, 4];
            // One unit left of (1, 0) is where (0, 0) would be, and level 10 leaves that cell as a
            // hole.
            Vector3 hole = Game.ItemPool[1, 0].transform.position + Vector3.left * Game.UnitScale;
            // The player's press and release without a drag, on the piece, then on the hole at (0, 0).
            foreach (Vector3 at in new[] { piece.transform.position, hole })
            {
                // Each press lasts a single Engine.Step and is released without a move, so neither
                // is a drag. The first tap ends before the press on the hole, which then has to
                // swap nothing: the piece stays and the steps stay at 34.
                Input.mousePosition = Camera.main.WorldToScreenPoint(at);
                Input.SetMouseButton(true);
                Engine.Step();
                Input.SetMouseButton(false);
                World.Run("wait 1");
            }
            Assert.Same(piece, Game.ItemPool[1, 4]);
            Assert.Equal(34, LevelManager.Instance.getSteps());
            Assert.Empty(Engine.Exceptions);
        }

        const string Exit = "ExitLevelCanvas(Clone)";

        [Fact]
        public void EscapeOpensAndClosesTheOneExitPopupThatTheMenusQuitAlsoOpens()
        {
            Start();
            // Escape closes the popup both when Escape opened it and when the menu's Quit did, and
            // the game is back in playing afterwards.
            World.Run("key Escape\nwait 0.5");
            Assert.NotNull(GameObject.Find(Exit));
            World.Run("key Escape\nwait 2");
            Assert.Null(GameObject.Find(Exit));

            World.Run("tap MeunCanvas/Buttons/Quit\nwait 0.5");
            Assert.NotNull(GameObject.Find(Exit));
            World.Run("key Escape\nwait 2");
            Assert.Null(GameObject.Find(Exit));
            Assert.Equal(M_GameState.playing, Game.m_gameState);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
