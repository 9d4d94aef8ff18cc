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

        // The map after the first day's check and story, the level popup closed (a UI tap).
        static void OpenMap()
        {
            BootTitle();
            World.Run("wait 4\ntap Play\nwait 10\ntap " + Claim + "\nwait 2\ntap " + CloseDaily + "\nwait 8");
            World.Run("tap TaskCanvas/Shade/Conversation/Dialog/Skip\nwait 3\ntap " + Popup + "/Window/Close\nwait 3");
        }

        [Fact]
        public void FreshStartReachesTheMapWithLevelOneCurrentAndItsStartLoadsLevelOne()
        {
            BootTitle();
            // A second tap on Claim before the daily panel closes claims nothing.
            World.Run("wait 4\ntap Play\nwait 10\ntap " + Claim + "\nwait 0.2\ntap " + Claim + "\nwait 2\ntap " + CloseDaily + "\nwait 8");
            Assert.Equal(1, M_GameData.GetDailyBonusID());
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
        public void AStartTappedWhileThePopupClosesDoesNothing()
        {
            OpenMap();
            EventSystem.Tap(Point(1));
            World.Run("wait 1\ntap " + Popup + "/Window/Close\nwait 0.1\ntap " + Popup + "/Window/Start\nwait 10");
            Assert.Equal(Scenes.Map, SceneManager.GetActiveScene().name);
            Assert.Null(GameObject.Find("LoadingCanvas(Clone)"));
            Assert.Empty(Engine.Exceptions);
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

        // Whether the level's point lies in the 1920-high view of the map's scroll content.
        static bool InView(int level)
        {
            float top = ((RectTransform)GameObject.Find("MapCanvas/ScrollView/Content").transform).anchoredPosition.y;
            float y = ((RectTransform)Point((level - 1) % 30 + 1).transform).anchoredPosition.y + top;
            return y >= 0 && y <= 1920;
        }

        [Fact]
        public void WalkingThroughAChapterDoorOpensTheViewAtTheDoorTheMascotComesOutOf()
        {
            // A save that has reached chapter 3, started afresh.
            string save = BootTitle();
            M_GameData.setLastChapter(3);
            M_GameData.setLastLevel(61);
            Engine.Quit();
            BootTitle(save);
            World.Run("wait 4\ntap Play\nwait 10\ntap " + Claim + "\nwait 2\ntap " + CloseDaily + "\nwait 1");

            // Back through the in doors: chapter 2 at its out door (level 60), chapter 1 at its own (level 30); then on through chapter 1's out door to chapter 2's in door (level 31).
            foreach (var (inDoor, chapter, level) in new[] { (true, 2, 60), (true, 1, 30), (false, 2, 31) })
            {
                MapSystem map = GameObject.Find("MapCanvas").GetComponent<MapSystem>();
                EventSystem.Tap(inDoor ? map.GetInDoor() : map.GetOutDoor());
                Engine.Run(6);
                Assert.Equal(chapter, M_GameData.GetCurrentChapter());
                Assert.True(InView(level), "view at level " + level);
            }
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AWinAtLevelThirtyTakesTheMascotThroughTheDoorIntoChapterTwoWithLevelThirtyOneOpen()
        {
            BootTitle();
            M_GameData.setLastLevel(30);
            World.Run("wait 4\ntap Play\nwait 10\ntap " + Claim + "\nwait 2\ntap " + CloseDaily + "\nwait 10\ntap " + Popup + "/Window/Start\nwait 6");
            Assert.Equal(30, PlayerPrefs.GetInt("MapLevel"));
            LevelManager.Instance.EndLevel("Level Complete!", true);
            World.Run("wait 40\ntap PopupCanvas_Victory(Clone)/Scaler/Scaler/Background_Level/Next\nwait 6");

            // The door story, then the walk through the out door into chapter 2.
            Assert.Contains("chapter 1 ", GameHost.Show());
            World.Run("tap TaskCanvas/Shade/Conversation/Dialog/Skip\nwait 10");
            Assert.Contains("chapter 2 ", GameHost.Show());
            Assert.Contains("levels: 31 current, 32 locked,", GameHost.Show());
            Assert.Equal("31", GameObject.Find(Popup + "/Window/Title").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AWinAtTheLastLevelTellsThatAllLevelsAreDoneAndAReplayedWinComesBackToItDone()
        {
            string save = BootTitle();
            M_GameData.setLastChapter(5);
            M_GameData.setLastLevel(150);
            Engine.Quit();
            BootTitle(save);
            World.Run("wait 4\ntap Play\nwait 10\ntap " + Claim + "\nwait 2\ntap " + CloseDaily + "\nwait 10\ntap LevelPoint(Clone)#30\nwait 2\ntap " + Popup + "/Window/Start\nwait 6");
            Assert.Equal(150, PlayerPrefs.GetInt("MapLevel"));
            LevelManager.Instance.EndLevel("Level Complete!", true);
            World.Run("wait 40\ntap PopupCanvas_Victory(Clone)/Scaler/Scaler/Background_Level/Next\nwait 10");
            Assert.Contains("TaskCanvas/Shade/Conversation/Dialog/Content: 所有关卡都完成了！", GameHost.Show());

            // After the story a win at an earlier level (123) comes back to a map with 150 done and no popup.
            World.Run("tap TaskCanvas/Shade/Conversation/Dialog/Skip\nwait 3\ntap LevelPoint(Clone)#3\nwait 2\ntap " + Popup + "/Window/Start\nwait 6");
            LevelManager.Instance.EndLevel("Level Complete!", true);
            World.Run("wait 40\ntap PopupCanvas_Victory(Clone)/Scaler/Scaler/Background_Level/Next\nwait 10");
            Assert.Contains("150 done", GameHost.Show());
            Assert.Contains("in view: levels 121-127", GameHost.Show());
            Assert.Null(GameObject.Find(Popup));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ACompletedTaskOfTheListPaysOnceThoughClaimIsTappedTwice()
        {
            // Level 2's task: ten hawk mothers and ten of the mascot for 50 coins, collected.
            BootTitle();
            M_GameData.setLastLevel(3);
            World.Run("wait 4\ntap Play\nwait 10\ntap " + Claim + "\nwait 2\ntap " + CloseDaily + "\nwait 10");
            TaskSystem tasks = TaskSystem.GetInstance();
            tasks.StartNewTaskOrStory(2);
            tasks.AddDataInBuffer(ElementType.hawkMother, 10);
            tasks.AddDataInBuffer(ElementType.aFeng, 10);
            tasks.MoveDataFromBuffer();
            int gold = M_GameData.GetPlayerGold();
            World.Run("tap MapCanvas/Header/TaskList\nwait 2\ntap Claim\nwait 0.2\ntap Claim\nwait 3");
            Assert.Equal(gold + 50, M_GameData.GetPlayerGold());
            Assert.Contains("TaskCanvas/Shade/TaskList/NoTask: ", GameHost.Show());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheTaskProgressAndListShowOnlyAfterTheWinThatChangedThem()
        {
            // Level 2's and 3's tasks under way; level 2's goals are collected while level 3, the furthest, is won.
            BootTitle();
            M_GameData.setLastLevel(3);
            PlayerPrefs.SetInt("Task2isStart", 1);
            PlayerPrefs.SetInt("Task3isStart", 1);
            World.Run("wait 4\ntap Play\nwait 10\ntap " + Claim + "\nwait 2\ntap " + CloseDaily + "\nwait 10\ntap " + Popup + "/Window/Start\nwait 6");
            TaskSystem.GetInstance().AddDataInBuffer(ElementType.hawkMother, 10);
            TaskSystem.GetInstance().AddDataInBuffer(ElementType.aFeng, 10);
            LevelManager.Instance.EndLevel("Level Complete!", true);
            World.Run("wait 40\ntap PopupCanvas_Victory(Clone)/Scaler/Scaler/Background_Level/Next\nwait 10");
            Assert.Contains("TaskListItem(Clone)/Background/Claim/Text: 领取", GameHost.Show());

            // Claimed and closed, then level 1 won again: the map opens neither the progress nor the list.
            World.Run("tap Claim\nwait 3\ntap TaskCanvas/Shade/TaskList/Close\nwait 6\ntap " + Popup + "/Window/Close\nwait 3");
            EventSystem.Tap(Point(1));
            World.Run("wait 1\ntap " + Popup + "/Window/Start\nwait 6");
            LevelManager.Instance.EndLevel("Level Complete!", true);
            World.Run("wait 40\ntap PopupCanvas_Victory(Clone)/Scaler/Scaler/Background_Level/Next\nwait 2.5");
            Assert.Null(GameObject.Find("TaskCanvas"));
            World.Run("wait 7.5");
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
        public void TheMascotRemindsAPlayerIdleSinceAUITap()
        {
            OpenMap();
            const string talk = "MapCanvas/ScrollView/Content/LevelPoints/AFeng/Talk";
            Assert.Null(GameObject.Find(talk));
            // Half a minute since the last touch (the map reads the real clock).
            PlayerPrefs.SetString("countDownTouchTime", System.DateTime.Now.AddSeconds(-31).ToBinary().ToString());
            Engine.Run(0.5f);
            Assert.NotNull(GameObject.Find(talk));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheWheelsHeartPrizeAddsAHeart()
        {
            OpenMap();
            M_GameData.setHeart(2);
            World.Run("tap MapCanvas/Header/Plate\nwait 2");
            // The stand-in's random seeded as the host seeds a level: seed 8 rolls the table's tenth entry, one heart.
            Random.InitState(8);
            World.Run("tap PlateCanvas(Clone)/Window/Start\nwait 5");
            Assert.Contains("PlateCanvas(Clone)/Confirm/Gifts/Gift(Clone)/Count: x1\n", GameHost.Show());
            Assert.Equal(3, M_GameData.getHeart());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheSettingsPanelOpensWithoutChangingTheSwitchesAndSetsTheLanguageAndTheMusicVolume()
        {
            OpenMap();
            Assert.Contains("MapCanvas/Header/Heart/Full: 满\n", GameHost.Show());
            // Music and sound switched off on the map's setting group stay off when the panel opens.
            World.Run("tap MapCanvas/SettingControl/Group/Music\ntap MapCanvas/SettingControl/Group/Audio\ntap MapCanvas/Header/Setting\nwait 1");
            Assert.False(M_GameData.getIsMusicOpen());
            Assert.False(M_GameData.getIsAudioOpen());
            World.Run("tap SettingCanvas(Clone)/Window/Language\ntap Item 1: English\nwait 0.5");
            Assert.Contains("MapCanvas/Header/Heart/Full: Full\n", GameHost.Show());
            Assert.Equal(1, PlayerPrefs.GetInt(M_Functions.Language));
            World.Run("slide SettingCanvas(Clone)/Window/Music 0.3");
            Assert.Equal(0.3f, M_GameData.musicVol, 3);
            Assert.Empty(Engine.Exceptions);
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

        [Fact]
        public void ALevelLeftMidPlayCostsItsHeartOnTheMapButKeepsTheHeartRefilledMeanwhile()
        {
            string save = World.Boot();
            M_GameData.setHeart(3);
            PlayerPrefs.SetInt("MapLevel", 1);
            Engine.Quit();
            World.Boot(Scenes.Level, save);
            World.Run("wait 5\nswipe 0 0 R\nwait 2");
            Assert.True(M_GameData.getHeartUse());
            // The app is left mid-level: the level began 20 minutes ago, and a heart fell due 10 minutes ago.
            PlayerPrefs.SetString("GameStartTime", System.DateTime.Now.AddMinutes(-20).ToBinary().ToString());
            PlayerPrefs.SetString("countDownTime", System.DateTime.Now.AddMinutes(-40).ToBinary().ToString());
            Engine.Quit();
            World.Boot(Scenes.Map, save);
            World.Run("wait 2");
            Assert.Equal(3, M_GameData.getHeart());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
