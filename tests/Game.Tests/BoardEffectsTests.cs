using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // What a turn of M_GamePlay does to the board (MoveEffectManager): pieces removed, goals counted, a five piece made and set off.
    public class BoardEffectsTests
    {
        static M_GamePlay Game { get { return M_GamePlay.Instance; } }

        static int PieceCount()
        {
            return Game.ItemPool.Cast<GameObject>().Count(go => go != null);
        }

        [Fact]
        public void AMatchRemovesItsPiecesRefillsTheirCellsCountsItsGoalAndSpendsOneMove()
        {
            // Level 1 collects green.
            MatchEngineTests.Start();
            MatchEngineTests.Paint(M_ItemColor.Color_G, "00 10 21");
            GameObject[] matched = { Game.ItemPool[0, 0], Game.ItemPool[1, 0], Game.ItemPool[2, 1] };
            World.Run("swipe 2 1 D\nwait 0.1");
            for (int x = 0; x < 3; x++)
                Assert.Null(Game.ItemPool[x, 0]);
            World.Run("wait 2");
            Assert.All(matched, go => Assert.True(go == null));
            Assert.Equal(81, PieceCount());
            Assert.Equal(3, LevelManager.Instance.m_UIHeadManager.GetLevelTarget(1).OwnCount);
            Assert.Equal(19, LevelManager.Instance.getSteps());
            Assert.True(LevelManager.Instance.m_scoreInLevel > 0);
            Assert.Equal(M_GameState.playing, Game.m_gameState);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void APieceThatWouldMatchWhereItDropsIsSwappedForAnotherColourTheLevelDrops()
        {
            MatchEngineTests.Start();
            // No red drops; a yellow pair left of (4, 4), a blue pair right of it.
            LevelManager.Instance.ItemRates = new[] { 20, 20, 20, 0, 20, 20, 0, 0, 0 };
            MatchEngineTests.Paint(M_ItemColor.Color_Y, "24 34");
            MatchEngineTests.Recolour(5, 4, M_ItemColor.Color_B);
            MatchEngineTests.Recolour(6, 4, M_ItemColor.Color_B);
            // A yellow (item index 1) to drop there, as the harvest and the item machines pick theirs (called directly: those drops are long and random).
            GameObject drop = (GameObject)typeof(M_GamePlay).GetMethod("checkDropItem", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Game, new object[] { 4, 4, 1 });
            Assert.Equal(M_ItemColor.Color_G, drop.GetComponent<ItemManager>().m_Color);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FiveInALineMakesAFivePieceWhoseBlastEndsWithNoExplosionLeft()
        {
            MatchEngineTests.Start();
            MatchEngineTests.Paint(M_ItemColor.Color_G, "00 10 30 40 21");
            World.Run("swipe 2 1 D\nwait 3");
            GameObject five = Game.ItemPool[2, 0];
            Assert.Equal(M_ItemType.FiveMarch, five.GetComponent<ItemManager>().ItemType);
            Assert.Equal(81, PieceCount());
            // Swapped with the piece above, it blasts every piece of that colour.
            M_ItemColor colour = Game.ItemPool[2, 1].GetComponent<ItemManager>().m_Color;
            GameObject[] targets = Game.ItemPool.Cast<GameObject>()
                .Where(go => go != null && go.GetComponent<ItemManager>().m_Color == colour).ToArray();
            World.Run("swipe 2 0 U\nwait 1");
            for (int i = 0; i < 40 && Game.m_gameState != M_GameState.playing; i++)
                World.Run("wait 0.5");
            Assert.True(five == null);
            Assert.All(targets, go => Assert.True(go == null));
            Assert.Equal(0, Game.explosionCount);
            Assert.Equal(M_GameState.playing, Game.m_gameState);
            Assert.Equal(81, PieceCount());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
