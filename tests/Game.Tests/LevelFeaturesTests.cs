using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The shipped levels 2..6: each level's own feature does its job (src/Resources/LevelRes/Maps).
    public class LevelFeaturesTests
    {
        static M_GamePlay Game { get { return M_GamePlay.Instance; } }
        static LevelManager Level { get { return LevelManager.Instance; } }

        static string Start(int level, string save = null)
        {
            save = World.Boot(null, save);
            PlayerPrefs.SetInt("MapLevel", level);
            Engine.Quit();
            World.Boot(Scenes.Level, save);
            World.Run("wait 6");
            return save;
        }

        // Every plain piece in diagonal G Y B stripes (no match), then the cells "xy xy ..." red.
        static void Paint(string reds)
        {
            for (int x = 0; x < 9; x++)
                for (int y = 0; y < 9; y++)
                    Colour(x, y, (M_ItemColor)((x + y) % 3 + 1));
            foreach (string c in reds.Split(' '))
                Colour(c[0] - '0', c[1] - '0', M_ItemColor.Color_R);
        }

        static void Colour(int x, int y, M_ItemColor colour)
        {
            GameObject go = Game.ItemPool[x, y];
            if (go != null && go.GetComponent<ItemManager>().ItemType == M_ItemType.Normal)
            {
                go.GetComponent<ItemManager>().m_Color = colour;
                go.GetComponent<ItemManager>().setSprite();
            }
        }

        [Fact]
        public void Level2IceBreaksUnderAMatchAndALockedPieceMatchesInPlace()
        {
            Start(2);
            Paint("04 14 25");
            GameObject locked = Game.ItemPool[0, 4];
            World.Run("swipe 0 4 R\nwait 1");
            Assert.Same(locked, Game.ItemPool[0, 4]);
            Assert.Equal(25, Level.getSteps());

            // Red (0,4) (1,4) and (2,5) moved down onto the iced (2,4).
            World.Run("swipe 2 5 D\nwait 4");
            Assert.Same(locked, Game.ItemPool[0, 4]);
            Assert.False(Game.FloorPool[0, 4].isLock);
            Assert.False(Game.FloorPool[2, 4].isFrozen);
            Assert.Equal(24, Level.getSteps());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void Level3GuideLimitsPlayUntilItsStepsEndAndShowsOnlyTheFirstTime()
        {
            string save = Start(3);
            Assert.Contains("GuideCanvas(Clone)/Dialog/Text: ", GameHost.Show());
            World.Run("swipe 0 0 U\nwait 1");
            Assert.Equal(20, Level.getSteps());
            World.Run("tap GuideCanvas(Clone)\nwait 1.5");
            Assert.NotNull(GameObject.Find("GuideCanvas(Clone)"));
            World.Run("swipe 4 5 D\nwait 1");
            Assert.Null(GameObject.Find("GuideCanvas(Clone)"));
            Assert.False(Level.isGuiding);
            Assert.Equal(19, Level.getSteps());
            Assert.Equal(1, PlayerPrefs.GetInt("guide_3"));
            Assert.Empty(Engine.Exceptions);

            Engine.Quit();
            Start(3, save);
            Assert.Null(GameObject.Find("GuideCanvas(Clone)"));
        }

        [Fact]
        public void Level4GreenMatchBesideAGreenStoneBreaksItAndCountsForTheGoal()
        {
            Start(4);
            Paint("14 34 25");
            Colour(1, 4, M_ItemColor.Color_G);
            Colour(3, 4, M_ItemColor.Color_G);
            Colour(2, 5, M_ItemColor.Color_G);
            GameObject stone = Game.ItemPool[2, 3];
            Assert.Equal(M_ItemType.Stone_G, stone.GetComponent<ItemManager>().ItemType);
            World.Run("swipe 2 5 D\nwait 4");
            Assert.True(stone == null);
            Assert.Equal(1, Level.m_UIHeadManager.GetLevelTarget(1).OwnCount);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void Level5StripesSwappedClearTheirLinesAndTheHarvestLeavesNoSpecialPiece()
        {
            Start(5);
            GameObject[] row = new GameObject[9];
            for (int x = 0; x < 9; x++)
                row[x] = Game.ItemPool[x, 1];
            World.Run("swipe 1 1 R\nwait 8");
            foreach (GameObject go in row)
                Assert.True(go == null);
            Assert.Equal(24, Level.getSteps());

            // Won with moves left: they become crosses that go off before the victory popup.
            Level.EndLevel("Level Complete!", true);
            World.Run("wait 30");
            Assert.NotNull(GameObject.Find("PopupCanvas_Victory(Clone)"));
            Assert.Equal(0, Level.getSteps());
            foreach (GameObject go in Game.ItemPool)
                Assert.True(go == null || go.GetComponent<ItemManager>().ItemType == M_ItemType.Normal);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void Level6ClearingTheIceUnderTheSunOpensTheCloudsAndLaysTheKey()
        {
            Start(6);
            Assert.False(Game.FloorPool[3, 1].gameObject.activeSelf);
            Paint("05 15 24");
            World.Run("swipe 2 4 U\nwait 4");
            Paint("06 16 27");
            World.Run("swipe 2 7 D\nwait 6");
            for (int x = 1; x <= 2; x++)
                for (int y = 5; y <= 6; y++)
                    Assert.False(Game.FloorPool[x, y].isFrozen);
            Assert.Null(GameObject.Find("PendItem_Sun(Clone)"));
            Assert.True(Game.FloorPool[3, 1].gameObject.activeSelf);
            Assert.NotNull(Game.ItemPool[3, 1]);
            Assert.True(Game.FloorPool[3, 1].isFrozen);
            Assert.Single(GameObject.FindGameObjectsWithTag("GoldKey"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
