using System.Collections.Generic;
using Host;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The cloud map (--map cloud): from the title's Play to the level buttons, the level popup and the level scene.
    public class CloudMapTests
    {
        const string Popup = "PopupCanvas(Clone)";
        const string Play = Popup + "/Scaler/Scaler/Background_Level/Play";

        static GameObject Button(int level)
        {
            List<Map_BtnLevel> buttons = new List<Map_BtnLevel>(GameObject.Find("MapCanvas").GetComponentsInChildren<Map_BtnLevel>());
            return buttons.Find(b => b.rwIndex == level - 1).gameObject;
        }

        // The map as the title's Play opens it, today's bonus claimed.
        static void OpenMap(int lastLevel = 1, bool wonLast = false)
        {
            World.Boot(null, null, true);
            M_GameData.setLastLevel(lastLevel);
            M_GameData.setIsOpenNewLevel(wonLast);
            World.Run("wait 4\ntap Play\nwait 10\ntap Claim\nwait 3");
        }

        [Fact]
        public void FreshStartReachesTheCloudMapWithLevelOneCurrentAndPlayLoadsLevelOne()
        {
            World.Boot(null, null, true);
            World.Run("wait 4\ntap Play\nwait 10");
            Assert.Contains("levels 1-30 shown, 1 lock cloud(s), marker on 1\nlevels: 1 current, 2 locked, 3 locked,", GameHost.Show());
            World.Run("tap Claim\nwait 3");
            EventSystem.Tap(Button(2));
            Engine.Run(1);
            Assert.Null(GameObject.Find(Popup));
            EventSystem.Tap(Button(1));
            Engine.Run(1);
            Assert.EndsWith(" 1", GameObject.Find(Popup + "/Scaler/Scaler/Background_Level/Text_Level0").GetComponent<UnityEngine.UI.Text>().text);

            // Play commits the heart of a level left unfinished before it loads the level.
            M_GameData.setHeartUse(true);
            World.Run("tap " + Play + "\nwait 6");
            Assert.Equal(Scenes.Level, SceneManager.GetActiveScene().name);
            Assert.Equal(1, M_GameData.getMapLevel());
            Assert.Equal(4, M_GameData.getHeart());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PlayWithoutAHeartLeftOpensGetMoreAndStaysOnTheMap()
        {
            OpenMap();
            M_GameData.setHeart(1);
            M_GameData.setHeartUse(true);
            EventSystem.Tap(Button(1));
            World.Run("wait 1\ntap " + Play + "\nwait 4");
            Assert.Equal(Scenes.Map, SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("GetMore(Clone)"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void WithNoHeartLeftUnlimitedLivesStillPlayALevelAndGoOnAfterItsWin()
        {
            OpenMap();
            M_GameData.setHeart(0);
            M_GameData.SetUnlimitedLivesTimeStamp(3600);
            EventSystem.Tap(Button(1));
            World.Run("wait 1\ntap " + Play + "\nwait 6");
            Assert.Equal(Scenes.Level, SceneManager.GetActiveScene().name);
            LevelManager.Instance.EndLevel("Level Complete!", true);
            World.Run("wait 30\ntap PopupCanvas_Victory(Clone)/Scaler/Scaler/Background_Level/Next\nwait 8");
            Assert.Equal(Scenes.Map, SceneManager.GetActiveScene().name);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheHeaderCreditsHeartsThatAreDueAndCountsDownToTheNext()
        {
            World.Boot(null, null, true);
            M_GameData.setHeart(3);
            PlayerPrefs.SetString("countDownTime", System.DateTime.Now.AddMinutes(-35).ToBinary().ToString());
            World.Run("wait 4\ntap Play\nwait 10\ntap Claim\nwait 3");
            Assert.Matches(@"hearts 4 \(24:\d+\)", GameHost.Show());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ARefillOfLivesChargesOnceAndShowsTheCoinsLeftInTheHeader()
        {
            World.Boot(null, null, true);
            M_GameData.SetPlayerGold(300);
            M_GameData.setHeart(3);
            PlayerPrefs.SetString("countDownTime", System.DateTime.Now.ToBinary().ToString());
            World.Run("wait 4\ntap Play\nwait 10\ntap Claim\nwait 3");
            int coins = M_GameData.GetPlayerGold();
            Assert.Contains("coins " + coins + "  hearts 3", GameHost.Show());
            // With three hearts a refill costs 80 coins; a second tap while the popup moves out charges nothing.
            World.Run("tap UIHead/Scaler/Head/Heart\nwait 2\ntap RefillLives\nwait 0.2\ntap RefillLives\nwait 2");
            Assert.Equal(5, M_GameData.getHeart());
            Assert.Contains("coins " + (coins - 80) + "  hearts 5", GameHost.Show());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AWinAtTheEndOfASegmentOpensTheLockCloudAndTheNextThirtyLevels()
        {
            OpenMap(31, true);
            Assert.Contains("levels 1-60 shown, 1 lock cloud(s), marker on 31\nlevels: 27 passed, 28 passed, 29 passed, 30 passed, 31 current, 32 locked,", GameHost.Show());
            Assert.False(M_GameData.getIsOpenNewLevel());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheGiftLevelsBoxGivesItsPackOnce()
        {
            OpenMap(5, true);
            int coins = M_GameData.GetPlayerGold();
            World.Run("tap MapCanvas/Scaler/GiftBox\nwait 3\ntap Button_Close\nwait 3");
            Assert.Equal(coins + 200, M_GameData.GetPlayerGold());
            Assert.Equal(5, M_GameData.GiftLevel);
            Assert.Null(GameObject.Find("PopupPackInMap(Clone)"));

            // Back on the map after winning level 5 again: no second box.
            M_GameData.setIsOpenNewLevel(true);
            Application.LoadLevel(1);
            Engine.Run(4);
            Assert.False(M_GameData.getIsOpenNewLevel());
            Assert.Null(GameObject.Find("MapCanvas/Scaler/GiftBox"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AGiftAfterTheFirstComesInAndWaitsToBeOpened()
        {
            OpenMap(6);
            M_GameData.rwIsFirstGift = false;
            EventSystem.Tap(Button(5));
            Engine.Run(2);
            SkeletonAnimation gift = GameObject.Find(Popup + "/Scaler/Scaler/Background_Level/Gift/Anim").GetComponent<SkeletonAnimation>();
            Assert.Equal("XH", gift.state.GetCurrent(1).ToString());

            // With a network, a tap opens it: one or two of the boosters 1-3 are granted, and only once.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            GameObject button = GameObject.Find(Popup + "/Scaler/Scaler/Background_Level/Gift");
            EventSystem.Tap(button);
            Engine.Run(1);
            int granted = System.Array.FindAll(M_GameData.m_PreItemUse, used => used).Length;
            Assert.InRange(granted, 1, 2);
            Assert.False(M_GameData.m_PreItemUse[0]);
            M_GameData.m_PreItemUse = new bool[4];
            EventSystem.Tap(button);
            Engine.Run(1);
            Assert.DoesNotContain(true, M_GameData.m_PreItemUse);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheHeadersPopupsCountDownTheVideoCoolDownAndTheSpecialOffer()
        {
            // Two seconds left of the lives video's cool-down (the clocks read are the real one); the offer from level 15.
            World.Boot(null, null, true);
            M_GameData.setLastLevel(16);
            long now = M_Functions.GetTimeStampToInt64();
            PlayerPrefs.SetString("RewardAdsCDTime" + (int)AdsCDType.Ads_AddHeart, (now - M_Functions.AdsCDTimeInSeconds + 2).ToString());
            World.Run("wait 4\ntap Play\nwait 10\ntap Claim\nwait 3\ntap UIHead/Scaler/Head/Heart\nwait 4");
            Assert.NotNull(GameObject.Find("GetMore(Clone)/Scaler/Scaler/Background_Level/AdsButton/Ads_Img"));
            Assert.Null(GameObject.Find("GetMore(Clone)/Scaler/Scaler/Background_Level/AdsButton/CD_Ads"));

            // Nine and a half minutes of the day-long offer left, then a minute later.
            World.Run("tap GetMore(Clone)/Scaler/Scaler/Button_Close\nwait 2");
            PlayerPrefs.SetString("March3_StartTimeStamp", (now - 24 * 3600 + 570).ToString());
            World.Run("tap UIHead/Scaler/SpecialOfferButton\nwait 1.5");
            UnityEngine.UI.Text left = GameObject.Find("SpecialOffer(Clone)/Scaler/Scaler/Text").GetComponent<UnityEngine.UI.Text>();
            Assert.StartsWith("09:", left.text);
            PlayerPrefs.SetString("March3_StartTimeStamp", (now - 24 * 3600 + 510).ToString());
            Engine.Run(1);
            Assert.StartsWith("08:", left.text);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ThreeWinsInARowOfTheCurrentLevelRaiseTheRatePopup()
        {
            string save = World.Boot(null, null, true);
            for (int level = 1; level <= 3; level++)
            {
                PlayerPrefs.SetInt("MapLevel", level);
                Engine.Quit();
                World.Boot(Scenes.Level, save, true);
                World.Run("wait 5");
                LevelManager.Instance.EndLevel("Level Complete!", true);
                World.Run("wait 30");
                Assert.Equal(level + 1, M_GameData.getLastLevel());
            }
            // The popup asks from level 20 on; Next goes back to the map. Coins spent are a task change to show.
            M_GameData.setLastLevel(20);
            M_GameData.AddPlayerGold(-10);
            World.Run("tap PopupCanvas_Victory(Clone)/Scaler/Scaler/Background_Level/Next\nwait 8");
            Assert.Equal(Scenes.Map, SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("Popup_Fabulous(Clone)"));

            // Two quick taps on its store button close it once: the pending task progress shows once.
            World.Run("tap Popup_Fabulous(Clone)/Scaler/Scaler/Background/Fabulous\nwait 0.1\ntap Popup_Fabulous(Clone)/Scaler/Scaler/Background/Fabulous\nwait 1");
            Assert.Equal(2, GameObject.Find("Go_Task(Clone)").GetComponentsInChildren<SingleTaskProcess>().Length);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AfterAWinOfTheLastLevelTheMapScrollsAgain()
        {
            // Level 150, the last of the map, won; Next goes back to the map.
            string save = World.Boot(null, null, true);
            M_GameData.setLastLevel(150);
            PlayerPrefs.SetInt("MapLevel", 150);
            Engine.Quit();
            World.Boot(Scenes.Level, save, true);
            World.Run("wait 5");
            LevelManager.Instance.EndLevel("Level Complete!", true);
            World.Run("wait 30\ntap PopupCanvas_Victory(Clone)/Scaler/Scaler/Background_Level/Next\nwait 8");
            Assert.Equal(Scenes.Map, SceneManager.GetActiveScene().name);
            Assert.False(M_GameData.getIsOpenNewLevel());
            // A drag moves the map down to the lower levels.
            RectTransform content = (RectTransform)GameObject.Find("MapCanvas/Scaler/View/Content").transform;
            float y = content.anchoredPosition.y;
            World.Run("drag MapCanvas/Scaler/View 1000");
            Assert.NotEqual(y, content.anchoredPosition.y);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ALostLevelTakesNoHeartWhileUnlimitedLivesRunAndTryAgainStartsIt()
        {
            // No hearts left and the next one on its way; an hour of unlimited lives.
            string save = World.Boot(null, null, true);
            M_GameData.setHeart(0);
            M_GameData.SetCountDownTimeRecover();
            M_GameData.SetUnlimitedLivesTimeStamp(3600);
            Engine.Quit();
            World.Boot(Scenes.Level, save, true);
            World.Run("wait 5");
            // Out of moves, as M_GamePlay ends the level; the offer of more moves is closed.
            LevelManager.Instance.EndLevel("Game Over!", false);
            World.Run("wait 3\ntap BuyMoves(Clone)/Scaler/Scaler/Background_Level/Button_Close\nwait 6");
            Assert.Equal(0, M_GameData.getHeart());
            World.Run("tap PopupCanvas_Fail(Clone)/Scaler/Scaler/Background_Level/TryAgain\nwait 2");
            Assert.NotNull(GameObject.Find("LevelStartCanvas(Clone)"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void WithNoGiftsLeftTheLevelPopupsGiftOpensOnlyOnceTheCoolDownHasRefilledIt()
        {
            // None left and five seconds of the cool-down to run (the clock read is the real one); with a network.
            OpenMap(6);
            M_GameData.rwIsFirstGift = false;
            PlayerPrefs.SetInt("PreGiftAdsTime", 0);
            PlayerPrefs.SetString("RewardAdsCDTime" + (int)AdsCDType.Ads_PreGift, (M_Functions.GetTimeStampToInt64() - M_Functions.AdsCDTimeInSeconds + 5).ToString());
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            EventSystem.Tap(Button(5));
            Engine.Run(2);
            const string Background = Popup + "/Scaler/Scaler/Background_Level/";
            UnityEngine.UI.Text count = GameObject.Find(Background + "GiftCount").GetComponent<UnityEngine.UI.Text>();
            Assert.Equal("x0", count.text);
            Assert.NotNull(GameObject.Find(Background + "Timer"));
            World.Run("tap " + Background + "Gift\nwait 1");
            Assert.DoesNotContain(true, M_GameData.m_PreItemUse);

            // The cool-down ends with the popup open: three gifts, and a tap opens one.
            World.Run("wait 4\ntap " + Background + "Gift\nwait 1");
            Assert.Equal("x3", count.text);
            Assert.Contains(true, M_GameData.m_PreItemUse);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
