/*
 * Ties a task id and level to its Request, Reward and Show. The start, completed and claimed flags
 * live in PlayerPrefs under "Task" + id + suffix keys, and the getters reread the store rather
 * than the fields loaded in the constructor. Progress goes through Request's stored values, capped
 * at each target. ProcessAward applies every reward entry to tools, hearts or gold.
 */
using UnityEngine;

public class TaskControl {
	int taskID, correspondingLevel;
	bool isStart, isCompleted, isClaim;
	Request requestInfo; Reward rewardInfo; Show showInfo;

	public TaskControl(int id, int cLevel, Request rInfo, Reward reInfo, Show sInfo) {
		taskID = id;
		correspondingLevel = cLevel;
		// Any stored value other than 1, or a missing key, reads as false.
		isStart = (PlayerPrefs.GetInt("Task" + id.ToString() + "isStart", 0) == 1) ? true : false;
		isCompleted = (PlayerPrefs.GetInt("Task" + id.ToString() + "isCompleted", 0) == 1) ? true : false;
		isClaim = (PlayerPrefs.GetInt("Task" + id.ToString() + "isClaimed", 0) == 1) ? true : false;
		requestInfo = rInfo;
		rewardInfo = reInfo;
		showInfo = sInfo;
	}

	public int GetTaskID() {
		return taskID;
	}

	public int GetCorrespondingLevel() {
		return correspondingLevel;
	}

	public void SetIsStart(bool b) {
		PlayerPrefs.SetInt("Task" + taskID.ToString() + "isStart", (b == true) ? 1 : 0);
	}

	public bool GetIsStart() {
		return (PlayerPrefs.GetInt("Task" + taskID.ToString() + "isStart") == 1) ? true : false;
	}

	public void SetIsCompleted(bool b) {
		PlayerPrefs.SetInt("Task" + taskID.ToString() + "isCompleted", (b == true) ? 1 : 0);
	}

	public bool GetIsCompleted() {
		return (PlayerPrefs.GetInt("Task" + taskID.ToString() + "isCompleted") == 1) ? true : false;
	}

	/// <summary>
	/// Writes under the "isClaimed" suffix, which GetIsClaim and the constructor also use.
	/// </summary>
	public void SetIsClaim(bool b) {
		PlayerPrefs.SetInt("Task" + taskID.ToString() + "isClaimed", (b == true) ? 1 : 0);
	}

	public bool GetIsClaim() {
		return (PlayerPrefs.GetInt("Task" + taskID.ToString() + "isClaimed") == 1) ? true : false;
	}

	public Request GetRequest() {
		return requestInfo;
	}

	public Reward GetReward() {
		return rewardInfo;
	}

	public Show GetShow() {
		return showInfo;
	}

	public int[] GetConversationContent() {
		return showInfo.conversationContent;
	}

	public CharacterType[] GetConversationOrder() {
		return showInfo.conversationOrder;
	}

	/// <summary>
	/// Adds value to the stored progress and caps it at the target: stored 8, value 5 and target 10
	/// stores 10.
	/// </summary>
	public void ProcessRequestByIndex(int index, int value) {
		int result = requestInfo.GetProgress(taskID, index) + value;
		if (result > requestInfo.targets[index])
			requestInfo.SetPorgress(taskID, index, requestInfo.targets[index]);
		else
			requestInfo.SetPorgress(taskID, index, result);
	}

	/// <summary>
	/// The task is complete only when every stored progress reaches its target; with no elements
	/// the loop is skipped and the result is true.
	/// </summary>
	public bool CheckIsCompleted() {
		for (int i = 0; i < requestInfo.elements.Length; i++) {
			if (requestInfo.targets[i] > requestInfo.GetProgress(taskID, i))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true when any stored progress differs from the snapshot in requestInfo.progresses,
	/// which TaskProgressItemControl.Initialize advances.
	/// </summary>
	public bool CheckIsUpdate() {
		bool result = false;
		for (int i = 0; i < requestInfo.elements.Length; i++) {
			int tempProgress = requestInfo.GetProgress(taskID, i);
			if (tempProgress != requestInfo.progresses[i])
				result = true;
		}
		return result;
	}

	/// <summary>
	/// The reward arrays are read by the same index, so times and values need at least as many
	/// entries as awards. For the three tool kinds, a value of 10000 passes times[i] * 60 to
	/// SetToolFreeTimeStamp (3 gives 180); any other value adds that many tools.
	/// </summary>
	public void ProcessAward() {
		for (int i = 0; i < rewardInfo.awards.Length; i++) {
			switch (rewardInfo.awards[i]) {
			case AwardType.single:
				if (rewardInfo.values[i] == 10000) {
					M_GameData.SetToolFreeTimeStamp(M_Tool_Type.Hammer, rewardInfo.times[i] * 60); //一次一分钟
				} else {
					M_GameData.AddTool(M_Tool_Type.Hammer, rewardInfo.values[i]);
				}
				break;
			case AwardType.oneColumn:
				if (rewardInfo.values[i] == 10000) {
					M_GameData.SetToolFreeTimeStamp(M_Tool_Type.FlyBroom, rewardInfo.times[i] * 60); //一次一分钟
				} else {
					M_GameData.AddTool(M_Tool_Type.FlyBroom, rewardInfo.values[i]);
				}
				break;
			case AwardType.all:
				if (rewardInfo.values[i] == 10000) {
					M_GameData.SetToolFreeTimeStamp(M_Tool_Type.MagicCap, rewardInfo.times[i] * 60); //一次一分钟
				} else {
					M_GameData.AddTool(M_Tool_Type.MagicCap, rewardInfo.values[i]);
				}
				break;
			case AwardType.health:
				if (rewardInfo.values[i] == 10000) {
					// Unlimited health also tops up hearts to at least 5 and starts the map's
					// countdown when a "MapCanvas" object is in the scene.
					if (M_GameData.getHeart() < GlobalConstVariable.Max_heartNum)
						M_GameData.setHeart(GlobalConstVariable.Max_heartNum);
					M_GameData.SetUnlimitedHealth(true);
					M_GameData.SetCountDownUnlimitedHealth(rewardInfo.times[i]);
					GameObject mapCanvas = GameObject.Find("MapCanvas");
					if (mapCanvas != null)
						mapCanvas.GetComponent<MapSceneManager>().UnlimitedHealthCountDown();
				} else {
					M_GameData.setHeart(M_GameData.getHeart() + rewardInfo.values[i]);
				}
				break;
			case AwardType.money:
				// Gold ignores times and the 10000 case.
				M_GameData.AddPlayerGold(rewardInfo.values[i]);
				break;
			default:
				break;
			}
		}
	}

	//功能性函数
	public bool CheckIsMapPoint() {
		return (showInfo.type == ShowType.mapPoint) ? true : false;
	}

	public bool CheckIsStory() {
		return (requestInfo.type == TaskType.story) ? true : false;
	}

	public bool CheckIsTask() {
		// Any request type except story and none counts as a task.
		return (requestInfo.type != TaskType.story && requestInfo.type != TaskType.none) ? true : false;
	}
}
