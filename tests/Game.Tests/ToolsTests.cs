/*
 * Uses the level menu's tools on a live board. Each test starts a level with
 * MatchEngineTests.Start, which also sets how many tools are unlocked. A tool is armed by tapping
 * its menu button, or by setting the tool type and the useTools state by hand. Press then acts on
 * board pieces. WaitForPlay blocks until the board has settled back into playing, and only then do
 * the tests check the pool, the tool counts, the goals and the steps.
 */
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The tools of the level's menu (ToolManager, ToolAnimation on the board).
    public class ToolsTests
    {
        static M_GamePlay Game { get { return M_GamePlay.Instance; } }

        // The player's press and release on a board piece, as the host's tap does for a collider.
        static void Press(int x, int y)
        {
            // The piece's world position is turned into screen coordinates, so the simulated
            // pointer lands on that piece.
            Input.mousePosition = Camera.main.WorldToScreenPoint(Game.ItemPool[x, y].transform.position);
            Input.SetMouseButton(true);
            // One frame runs with the button held and one after it is released, which gives a
            // press and a release.
            Engine.Step();
            Input.SetMouseButton(false);
            Engine.Step();
        }

        static void WaitForPlay()
        {
            // Polls at most 20 times, half a second each, so up to 10 seconds. The Assert after
            // the loop fails the test if the board never gets back to playing.
            for (int i = 0; i < 20 && Game.m_gameState != M_GameState.playing; i++)
                World.Run("wait 0.5");
            Assert.Equal(M_GameState.playing, Game.m_gameState);
        }

        [Fact]
        public void AHammerOnAPieceRemovesItAndSpendsOneHammerButNoMove()
        {
            // One tool unlocked: the hammer on Tool3, two of them to start with.
            MatchEngineTests.Start(1, 1);
            MatchEngineTests.Paint();
            GameObject piece = Game.ItemPool[4, 4];
            World.Run("tap MeunCanvas/Tools/Tool3");
            Assert.Equal(M_GameState.useTools, Game.m_gameState);
            Press(4, 4);
            World.Run("wait 2");
            WaitForPlay();
            // Unity's == counts a destroyed GameObject as null. So this checks that the hammer
            // destroyed the piece, and a new object was then put in its cell.
            Assert.True(piece == null);
            Assert.NotNull(Game.ItemPool[4, 4]);
            Assert.Equal(1, M_GameData.getToolCount(M_Tool_Type.Hammer));
            Assert.Equal("1", GameObject.Find("MeunCanvas/Tools/Tool3/Count").GetComponent<Text>().text);
            // The step count is still 20, so using the tool cost no move.
            Assert.Equal(20, LevelManager.Instance.getSteps());
            Assert.Equal(0, Game.explosionCount);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AHammerOnABookWearsItDownInItsCellAndTheSecondHitCountsItsGoal()
        {
            // Level 4: a two-layer book on (3, 2); its goal is the second.
            MatchEngineTests.Start(4, 1);
            GameObject book = Game.ItemPool[3, 2];
            Assert.Equal(M_ItemType.Book, book.GetComponent<ItemManager>().ItemType);
            World.Run("tap MeunCanvas/Tools/Tool3");
            Press(3, 2);
            World.Run("wait 3");
            WaitForPlay();
            // The first hit leaves the same book object in its cell and does not count the goal at
            // index 2. The second hit destroys the book and moves that goal to 1.
            Assert.Same(book, Game.ItemPool[3, 2]);
            Assert.Equal(0, LevelManager.Instance.m_UIHeadManager.GetLevelTarget(2).OwnCount);

            World.Run("tap MeunCanvas/Tools/Tool3");
            Press(3, 2);
            World.Run("wait 3");
            WaitForPlay();
            Assert.True(book == null);
            Assert.NotNull(Game.ItemPool[3, 2]);
            Assert.Equal(1, LevelManager.Instance.m_UIHeadManager.GetLevelTarget(2).OwnCount);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheToolHintPulsesTheButtonOfTheToolItChose()
        {
            // All tools unlocked: hammer on Tool1, broom on Tool2, magic cap on Tool3; only magic caps left.
            MatchEngineTests.Start(1, 5);
            // The PlayerPrefs key is Tools_Count followed by the tool's enum number. With hammers
            // and brooms set to zero, only the magic cap on Tool3 has any stock left.
            PlayerPrefs.SetInt(M_Functions.Tools_Count + (int)M_Tool_Type.Hammer, 0);
            PlayerPrefs.SetInt(M_Functions.Tools_Count + (int)M_Tool_Type.FlyBroom, 0);
            LevelManager.Instance.m_MeunManager.toolUseGuide();
            World.Run("wait 0.2");
            // After 0.2 seconds only the chosen tool's button has a scale other than one.
            Assert.Equal(Vector3.one, GameObject.Find("MeunCanvas/Tools/Tool1").transform.localScale);
            Assert.Equal(Vector3.one, GameObject.Find("MeunCanvas/Tools/Tool2").transform.localScale);
            Assert.NotEqual(Vector3.one, GameObject.Find("MeunCanvas/Tools/Tool3").transform.localScale);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheSwapHandSwapsTwoPiecesThatMakeNoMatchAndSpendsNoMove()
        {
            MatchEngineTests.Start();
            MatchEngineTests.Paint();
            GameObject a = Game.ItemPool[0, 0], b = Game.ItemPool[1, 0];
            // No menu button holds the swap hand: armed as ToolManager arms a tool.
            Game.m_tool_Type = M_Tool_Type.ExchangeItems;
            Game.m_gameState = M_GameState.useTools;
            Press(0, 0);
            Press(1, 0);
            World.Run("wait 1");
            WaitForPlay();
            Assert.Same(b, Game.ItemPool[0, 0]);
            Assert.Same(a, Game.ItemPool[1, 0]);
            // The piece's own X field follows the swap, so it agrees with ItemPool.
            Assert.Equal(1, a.GetComponent<ItemManager>().X);
            // Cell (0, 0) sits at (0 − 4, 0 − 4) times UnitScale, so b has been moved onto the
            // cell that a left.
            Assert.Equal(new Vector2(-4, -4) * Game.UnitScale, (Vector2)b.transform.localPosition);
            Assert.Equal(20, LevelManager.Instance.getSteps());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
