/*
 * Plays the shipped levels 2 to 7 and checks each one's feature: ice and locks, the guide,
 * coloured stones, books, stripes and the end-of-level harvest, hints, the sun's clouds and key,
 * and the item machine's bomb box. Start chooses the level through MapLevel in PlayerPrefs, then
 * reboots into the level scene. StartEdited also rewrites that level's map text and reloads the
 * scene so it runs on the edited data. Paint lays out a board with no matches and then sets chosen
 * cells red, so the test decides which swipe matches. The tests then read M_GamePlay's ItemPool
 * and FloorPool grids and LevelManager's steps and goals.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The shipped levels 2..7: each level's own feature does its job (src/Resources/LevelRes/Maps).
    public class LevelFeaturesTests
    {
        static M_GamePlay Game { get { return M_GamePlay.Instance; } }
        static LevelManager Level { get { return LevelManager.Instance; } }

        static string Start(int level, string save = null)
        {
            // The first Boot only creates or loads the save. Setting MapLevel and booting the
            // level scene from that save is what picks the level, and the save is returned so a
            // test can start again on the same data.
            save = World.Boot(null, save);
            PlayerPrefs.SetInt("MapLevel", level);
            Engine.Quit();
            World.Boot(Scenes.Level, save);
            World.Run("wait 6");
            return save;
        }

        // The level scene again on that level's map with each "old=new" of its text replaced: a level made with those data.
        static void StartEdited(int level, params string[] edits)
        {
            Start(level);
            string map = Resources.Load<TextAsset>("LevelRes/Maps/" + level).text;
            foreach (string edit in edits)
            {
                // The split is at each '=', and only the first two parts are used, so an edit has
                // to hold exactly one '='.
                string[] parts = edit.Split('=');
                // This fails the test when the old text is absent, so an edit that matches nothing
                // can't leave the level quietly unchanged.
                Assert.Contains(parts[0], map);
                map = map.Replace(parts[0], parts[1]);
            }
            // The edited text is registered under the shipped path, so the reload below reads it
            // and not the original map.
            Resources.Register("LevelRes/Maps/" + level, new TextAsset(map));
            SceneManager.LoadScene(Scenes.Level);
            World.Run("wait 6");
        }

        // Every plain piece in diagonal G Y B stripes (no match), then the cells "xy xy ..." red.
        static void Paint(string reds)
        {
            // (x + y) % 3 + 1 cycles 1, 2, 3 along each row and each column: (0,0) is 1, (1,0) is
            // 2, (2,0) is 3 and (0,1) is 2. No row or column then holds three equal neighbours.
            for (int x = 0; x < 9; x++)
                for (int y = 0; y < 9; y++)
                    Colour(x, y, (M_ItemColor)((x + y) % 3 + 1));
            // Each cell is two digits, x then y, so only 0 to 8 fits. c[0] - '0' turns a digit
            // into its number, so "25" is (2, 5).
            foreach (string c in reds.Split(' '))
                Colour(c[0] - '0', c[1] - '0', M_ItemColor.Color_R);
        }

        static void Colour(int x, int y, M_ItemColor colour)
        {
            GameObject go = Game.ItemPool[x, y];
            // Only Normal pieces take the colour. Empty cells and pieces of other types are left
            // alone, so naming such a cell in Paint does nothing.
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
            // The locked piece on (0, 4) can't be swiped away. Afterwards the same object is still
            // in its cell, and the count is still 25, one above what the matching swipe below
            // leaves.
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
            // While the guide is up, this swipe spends no step and a tap on the guide doesn't
            // close it. Only the swipe of (4, 5) down closes it, spends a step and stores guide_3
            // = 1, which keeps the guide away on the next start from the same save.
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
            // Paint made these cells red, and they are set to green afterwards, because Paint only
            // paints red. Swiping (2, 5) down then lines up green on (1, 4), (2, 4) and (3, 4),
            // right beside the stone at (2, 3).
            Colour(1, 4, M_ItemColor.Color_G);
            Colour(3, 4, M_ItemColor.Color_G);
            Colour(2, 5, M_ItemColor.Color_G);
            GameObject stone = Game.ItemPool[2, 3];
            Assert.Equal(M_ItemType.Stone_G, stone.GetComponent<ItemManager>().ItemType);
            World.Run("swipe 2 5 D\nwait 4");
            // Unity's == makes a destroyed object equal null, so the held reference is tested with
            // == and not with Assert.Null.
            Assert.True(stone == null);
            Assert.Equal(1, Level.m_UIHeadManager.GetLevelTarget(1).OwnCount);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void Level4BookGoalCountsABookOfAnyColour()
        {
            // Level 4 with a red book (57) on (3, 2) and the goal of coloured books (54) for that of plain ones (13).
            StartEdited(4, "CIN2 13/3/0=CIN2 54/3/0", "1 2 1 23 1 23 1 4 1=1 2 1 57 1 23 1 4 1");
            // The book is taken before Paint, which leaves it alone because it isn't a Normal
            // piece. Swiping (4, 2) up puts red on (4, 3), between red (3, 3) and (5, 3), so the
            // match lies beside the book.
            GameObject book = Game.ItemPool[3, 2];
            Paint("33 53 42");
            World.Run("swipe 4 2 U\nwait 4");
            Assert.Equal(1, Level.m_UIHeadManager.GetLevelTarget(2).OwnCount);
            Assert.True(book == null);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void Level5StripesSwappedClearTheirLinesAndTheHarvestLeavesNoSpecialPiece()
        {
            Start(5);
            // The row is kept before the swipe because the cells refill. Each of the nine original
            // objects has to be destroyed, not just replaced in its cell.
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
        public void Level5HintOnAFivePieceStopsWithItsPartnerWhenThePlayerSwipes()
        {
            Start(5);
            // The hint's two pieces: (7, 0) and the five above it.
            Transform[] hinted = { Game.ItemPool[7, 0].transform.Find("Item"), Game.ItemPool[7, 1].transform.Find("Item") };
            // How many of them bob within the next s seconds.
            int Bobbing(float s)
            {
                bool[] bobbed = new bool[2];
                for (float t = 0; t < s; t += 0.1f)
                {
                    World.Run("wait 0.1");
                    for (int i = 0; i < 2; i++)
                        bobbed[i] |= hinted[i].localScale.x != 1f;
                }
                return bobbed.Count(b => b);
            }
            Assert.Equal(2, Bobbing(2.5f));
            // A swipe far from them that matches nothing; the next hint waits some seconds more.
            World.Run("swipe 0 8 R\nwait 1");
            // After a swipe that matches nothing, the count stays at 25 and neither hinted piece
            // moves for 3 seconds.
            Assert.Equal(0, Bobbing(3));
            Assert.Equal(25, Level.getSteps());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void Level6ClearingTheIceUnderTheSunOpensTheCloudsAndLaysTheKey()
        {
            Start(6);
            // (3, 1) starts inactive. Two matches follow: red into row 5 at (0..2, 5), then red
            // into row 6 at (0..2, 6). Together they thaw the four iced cells (1..2, 5..6).
            Assert.False(Game.FloorPool[3, 1].gameObject.activeSelf);
            Paint("05 15 24");
            World.Run("swipe 2 4 U\nwait 4");
            Paint("06 16 27");
            World.Run("swipe 2 7 D\nwait 6");
            for (int x = 1; x <= 2; x++)
                for (int y = 5; y <= 6; y++)
                    Assert.False(Game.FloorPool[x, y].isFrozen);
            // Once all four are clear, the sun is gone and (3, 1) is active, holds a piece and is
            // frozen, and the scene has exactly one GoldKey-tagged object.
            Assert.Null(GameObject.Find("PendItem_Sun(Clone)"));
            Assert.True(Game.FloorPool[3, 1].gameObject.activeSelf);
            Assert.NotNull(Game.ItemPool[3, 1]);
            Assert.True(Game.FloorPool[3, 1].isFrozen);
            Assert.Single(GameObject.FindGameObjectsWithTag("GoldKey"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void Level7BombBoxFromTheItemMachineSkipsTheCountOfTheTurnItDropsIn()
        {
            // Level 7 with its item machine moved to (7, 8), dropping a bomb box (27) at its first drop.
            StartEdited(7, "MOD_IM 1020/4/4/8=MOD_IM 27/1/7/8");
            GameObject box = Game.ItemPool[4, 5];
            // Red on (7, 6), (7, 7) and (7, 8) empties the cell under the machine.
            Paint("77 78 66");
            World.Run("swipe 6 6 R\nwait 4");
            GameObject dropped = Game.ItemPool[7, 6];
            Assert.Equal(M_ItemType.BombBox, dropped.GetComponent<ItemManager>().ItemType);
            // The box already on the board reads 24 and the dropped one reads 25: the turn it
            // drops in is not taken off its count.
            Assert.Equal("24", box.transform.Find("Power/Text").GetComponent<TextMesh>().text);
            Assert.Equal("25", dropped.transform.Find("Power/Text").GetComponent<TextMesh>().text);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
