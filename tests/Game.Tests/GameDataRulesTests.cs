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
    }
}
