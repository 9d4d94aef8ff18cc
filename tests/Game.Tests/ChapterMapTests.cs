using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The chapter map: from the title's Play to the map's level points, the start popup and the level scene.
    public class ChapterMapTests
    {
        const string Claim = "DailyCheckCanvas(Clone)/Confirm/Claim";
        const string CloseDaily = "DailyCheckCanvas(Clone)/Window/Close";
        const string Popup = "LevelStartCanvas(Clone)";

        // The title as a fresh app start shows it (the back mode is a static of the app's run).
        static string BootTitle(string save = null)
        {
            save = World.Boot(null, save);
            M_GameData.SetBackMode(BackMode.AppMode);
            return save;
        }

        static GameObject Point(int level)
        {
            return GameObject.Find("MapCanvas").GetComponentsInChildren<LevelPointControl>()[level - 1].gameObject;
        }

        [Fact]
        public void FreshStartReachesTheMapWithLevelOneCurrentAndItsStartLoadsLevelOne()
        {
            BootTitle();
            World.Run("wait 4\ntap Play\nwait 10\ntap " + Claim + "\nwait 2\ntap " + CloseDaily + "\nwait 8");
            Assert.Contains("levels: 1 current, 2 locked, 3 locked,", GameHost.Show());
            Assert.Null(GameObject.Find(Popup));

            // The first level's story plays before its popup opens by itself.
            World.Run("tap TaskCanvas/Shade/Conversation/Dialog/Skip\nwait 3");
            Assert.NotNull(GameObject.Find(Popup));
            Assert.Empty(Engine.Exceptions);
            World.Run("tap " + Popup + "/Window/Start\nwait 4");
            Assert.Equal(Scenes.Level, SceneManager.GetActiveScene().name);
            Assert.Equal(1, PlayerPrefs.GetInt("MapLevel"));
        }

        [Fact]
        public void OnlyOpenPointsOpenTheirPopupAndARestartTheSameDayOpensTheCurrentLevelByItself()
        {
            string save = BootTitle();
            World.Run("wait 4\ntap Play\nwait 10\ntap " + Claim + "\nwait 2\ntap " + CloseDaily + "\nwait 8");
            World.Run("tap TaskCanvas/Shade/Conversation/Dialog/Skip\nwait 3\ntap " + Popup + "/Window/Close\nwait 1");
            Assert.Null(GameObject.Find(Popup));
            EventSystem.Tap(Point(2));
            Engine.Run(0.5f);
            Assert.Null(GameObject.Find(Popup));
            EventSystem.Tap(Point(1));
            Engine.Run(0.5f);
            Assert.NotNull(GameObject.Find(Popup));

            // Today's gift is claimed and the story seen: no daily check, no conversation, the popup after the mascot's entry.
            Engine.Quit();
            BootTitle(save);
            World.Run("wait 4\ntap Play\nwait 4");
            Assert.Null(GameObject.Find("DailyCheckCanvas(Clone)"));
            Assert.Null(GameObject.Find(Popup));
            World.Run("wait 6");
            Assert.NotNull(GameObject.Find(Popup));
            Assert.Null(GameObject.Find("TaskCanvas"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ShowMarksPassedLevelsDoneWithTheirStars()
        {
            BootTitle();
            M_GameData.setLastLevel(3);
            M_GameData.setLevelStar(1, 3);
            M_GameData.setLevelStar(2, 1);
            World.Run("wait 4\ntap Play\nwait 10");
            Assert.Contains("levels: 1 done ***, 2 done *, 3 current, 4 locked,", GameHost.Show());
        }

        [Fact]
        public void ALevelPlayedWhileLivesAreUnlimitedCostsNoHeartWhenThePeriodHasEnded()
        {
            // The task reward's unlimited lives, 30 minutes of them, while level 1 is played.
            string save = World.Boot();
            M_GameData.SetUnlimitedHealth(true);
            M_GameData.SetCountDownUnlimitedHealth(30);
            PlayerPrefs.SetInt("MapLevel", 1);
            Engine.Quit();
            World.Boot(Scenes.Level, save);
            World.Run("wait 5\nswipe 0 0 R\nwait 2");
            // The period ends before the map opens again.
            PlayerPrefs.SetString("countDownTimeUnlimitedHealth", System.DateTime.Now.AddMinutes(-31).ToBinary().ToString());
            Engine.Quit();
            World.Boot(Scenes.Map, save);
            World.Run("wait 2");
            Assert.False(M_GameData.GetUnlimitedHealth());
            Assert.Equal(5, M_GameData.getHeart());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
