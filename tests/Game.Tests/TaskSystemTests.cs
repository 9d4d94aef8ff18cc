using UnityEngine;
using UnityEngine.UI;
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

        [Fact]
        public void ClaimOnTheTaskPanelGrantsTheRewardsAndShowsTheFollowUp()
        {
            // Past level 5 (tasks open), on the cloud map from the title, today's bonus claimed.
            World.Boot(null, null, true);
            M_GameData.setLastLevel(6);
            World.Run("wait 4\ntap Play\nwait 10\ntap Claim\nwait 3");
            M_GameData.SetPlayerGold(500);
            M_GameData.AddPlayerGold(-120);
            M_GameData.setHeart(3);
            M_GameData.SetCountDownTimeRecover();
            World.Run("tap Go_Task(Clone)/Scaler/ButtonTask\nwait 2");
            // The first card is 10001 (spend 100; 50 coins and a heart), complete.
            const string Card = "Go_Task(Clone)/Scaler/UITask/Details/Tasks/Task(Clone)";
            Assert.Equal("100/100", GameObject.Find(Card + "/Requests/Request(Clone)/Count").GetComponent<Text>().text);
            World.Run("tap " + Card + "/Claim\nwait 2");
            Assert.Contains("cloud map  coins 430  hearts 4 (", Host.GameHost.Show());
            // The same card now shows the follow-up 10002 (spend 300), counted from the same 120.
            Assert.Equal("120/300", GameObject.Find(Card + "/Requests/Request(Clone)/Count").GetComponent<Text>().text);
            Assert.DoesNotContain(SG_TaskManager.GetInstance().GetTasks(SG_TaskType.Daily_Normal), t => t.ID == 10001);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheProgressPopupPastTheGoalCountsUpFromTheOldValue()
        {
            // 90 coins of the daily 100 spent in an earlier run.
            string save = World.Boot(null, null, true);
            M_GameData.setLastLevel(6);
            M_GameData.SetPlayerGold(500);
            M_GameData.AddPlayerGold(-90);
            Engine.Quit();
            World.Boot(null, save, true);
            World.Run("wait 4\ntap Play\nwait 10\ntap Claim\nwait 3");
            // 30 more, then back to the map: the daily goal's popup starts at 90.
            M_GameData.AddPlayerGold(-30);
            Application.LoadLevel(1);
            Engine.Run(1);
            SingleTaskProcess[] popups = GameObject.Find("Go_Task(Clone)").GetComponentsInChildren<SingleTaskProcess>();
            Assert.Contains(popups, p => p.transform.Find("Count").GetComponent<Text>().text == "90/100");
            Assert.Empty(Engine.Exceptions);
        }
    }
}
