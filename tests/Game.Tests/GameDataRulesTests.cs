using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The saved-data rules M_GameData builds on the game's constants and time helpers (M_Functions).
    public class GameDataRulesTests
    {
        [Fact]
        public void UnlimitedLivesCountDownFromTheirStampAddUpAndRefillHeartsWhenOver()
        {
            World.Boot(Host.Scenes.Map);
            M_GameData.setHeart(2);
            M_GameData.SetUnlimitedLivesTimeStamp(3630);
            Assert.Equal("1H0M", M_GameData.GetLifeUnlimitedTime());
            // A second grant adds to what is left.
            M_GameData.SetUnlimitedLivesTimeStamp(600);
            Assert.Equal("1H10M", M_GameData.GetLifeUnlimitedTime());
            Assert.True(M_GameData.IsLifeUnlimited());
            // The stamp as the game stores it, moved back by the whole grant.
            long stamp = long.Parse(PlayerPrefs.GetString("March3_UnlimitedLivesTimeStamp"));
            // Seconds on the clock (the local zone is at most 14 h off UTC).
            Assert.InRange(stamp - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -14 * 3600, 14 * 3600);
            PlayerPrefs.SetString("March3_UnlimitedLivesTimeStamp", (stamp - 4230).ToString());
            Assert.False(M_GameData.IsLifeUnlimited());
            Assert.Equal(5, M_GameData.getHeart());
            Assert.Null(M_GameData.GetLifeUnlimitedTime());
        }

        [Fact]
        public void ReviveAdsRunOutAfterFiveADayAndComeBackOnTheNextDay()
        {
            World.Boot(Host.Scenes.Map);
            for (int i = 0; i < 5; i++)
            {
                Assert.True(M_GameData.GetIsReviveAdsAvailable());
                M_GameData.ReviveAdsPlay();
            }
            Assert.False(M_GameData.GetIsReviveAdsAvailable());
            PlayerPrefs.SetInt("ReviveAdsPlayData", M_Functions.GetTodaysDate() - 1);
            Assert.True(M_GameData.GetIsReviveAdsAvailable());
        }

        [Fact]
        public void ALevelsStarsBestScoreAndGuideStayUnderTheKeysTheirReadersUse()
        {
            string save = World.Boot(Host.Scenes.Map);
            // The level played, as the level-start popup stores it.
            PlayerPrefs.SetInt("MapLevel", 7);
            int level = M_GameData.getMapLevel();
            M_GameData.setLevelStar(level, 2);
            M_GameData.SetLevelScore(level, 900);
            M_GameData.SetLevelScore(level, 700);
            M_GameData.SetGuide(M_Functions.GuideType_Level, level);
            Engine.Quit();
            World.Boot(Host.Scenes.Map, save);
            Assert.Equal(2, M_GameData.getLevelStar(7));
            Assert.Equal(900, M_GameData.GetLevelScore(7));
            Assert.True(M_GameData.isGuideOpened(7));
            Assert.Equal(0, M_GameData.getLevelStar(8));
            Assert.False(M_GameData.isGuideOpened(8));
        }

        [Fact]
        public void EachLevelsMapIndexIsTheMapMapLevelInfoListsItUnder()
        {
            World.Boot(Host.Scenes.Map);
            for (int level = 1; level <= 150; level++)
                Assert.Equal((int)M_GameData.ReadLevelInfo(level).MapIndex, M_Functions.GetMapIndexFromLevel(level));
            Assert.Equal(M_Functions.MaxMapIndex, M_Functions.GetMapIndexFromLevel(1000));
        }
    }
}
