using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The cloud map's daily and growth tasks (SG_TaskManager, SG_TaskList), counted from PlayerPrefs.
    public class TaskSystemTests
    {
        [Fact]
        public void SpendingCoinsMovesTheCoinsSpentTasks()
        {
            World.Boot(Host.Scenes.Map);
            M_GameData.SetPlayerGold(500);
            M_GameData.AddPlayerGold(-120);
            M_GameData.AddPlayerGold(50);
            SG_TaskManager tasks = SG_TaskManager.GetInstance();
            Assert.Equal(430, M_GameData.GetPlayerGold());
            Assert.Equal(120, tasks.GetTaskData(SG_TaskDataType.UseCoins, true));
            Assert.Equal(120, tasks.GetTaskData(SG_TaskDataType.UseCoins, false));
            // Daily: spend 100; growth: spend 500.
            Assert.Equal(SG_Task_State.ClaimReady, tasks.GetTaskByID(10001).State);
            Assert.Equal(SG_Task_State.Normal, tasks.GetTaskByID(20001).State);
        }

        [Fact]
        public void AClaimedTaskLeavesTheListForItsFollowUp()
        {
            string save = World.Boot(Host.Scenes.Map);
            SG_TaskManager tasks = SG_TaskManager.GetInstance();
            Assert.Contains(tasks.GetTasks(SG_TaskType.Growth), t => t.ID == 20001);
            Assert.DoesNotContain(tasks.GetTasks(SG_TaskType.Growth), t => t.ID == 20002);
            // What the card's claim does once the rewards are granted.
            tasks.SetTaskComplete(20001, false);
            Assert.Equal(20002, tasks.GetTaskByID(20001).GetNextTask().ID);
            Engine.Quit();
            World.Boot(Host.Scenes.Map, save);
            Assert.DoesNotContain(tasks.GetTasks(SG_TaskType.Growth), t => t.ID == 20001);
            Assert.Contains(tasks.GetTasks(SG_TaskType.Growth), t => t.ID == 20002);
        }

        [Fact]
        public void DailyCountsAndClaimsStartAgainOnANewDay()
        {
            World.Boot(Host.Scenes.Map);
            SG_TaskManager tasks = SG_TaskManager.GetInstance();
            M_GameData.AddPlayerGold(-120);
            tasks.SetTaskComplete(10001, true);
            Assert.DoesNotContain(tasks.GetTasks(SG_TaskType.Daily_Normal), t => t.ID == 10001);
            // Yesterday, as the game stores the day and the claim.
            int yesterday = M_Functions.GetTodaysDate() - 1;
            PlayerPrefs.SetInt("SG_TaskDay", yesterday);
            PlayerPrefs.SetInt("SG_TaskComplete_10001", yesterday);
            Assert.Equal(0, tasks.GetTaskData(SG_TaskDataType.UseCoins, true));
            Assert.Equal(120, tasks.GetTaskData(SG_TaskDataType.UseCoins, false));
            SG_Task again = tasks.GetTasks(SG_TaskType.Daily_Normal).Find(t => t.ID == 10001);
            Assert.Equal(SG_Task_State.Normal, again.State);
        }
    }
}
