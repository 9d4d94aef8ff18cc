using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Task overlay with four states (list, progress, introduction, conversation); only one state panel
/// under the shade is active at a time, and finishing each flow sets a MapSceneStatus flag.
/// </summary>
public class TaskCanvasManager : MonoBehaviour {

	[SerializeField] private Image shade;

	[SerializeField] private GameObject taskList;
	[SerializeField] private Transform taskListParent;
	[SerializeField] private GameObject taskListItemPrefab;
	[SerializeField] private GameObject noTask;

	[SerializeField] private GameObject taskProgress;
	[SerializeField] private Transform taskProgressParent;
	[SerializeField] private GameObject taskProgressPrefab;

	[SerializeField] private GameObject taskIntroduction;

	[SerializeField] private GameObject conversation;
	[SerializeField] private GameObject profile;
	[SerializeField] private GameObject characterName;
	[SerializeField] private Text content;
	[SerializeField] private GameObject conversationNextPage;
	[SerializeField] private GameObject conversationSkip;

	[SerializeField] private Sprite confirm;

	[SerializeField] private Transform scrollView;

	[SerializeField] private GameObject taskProgressAppearPoint;
	[SerializeField] private GameObject taskProgressFirstPoint;

	[SerializeField] private SpriteScriptableObject SpriteAsset;
	[SerializeField] private Transform targetParent;
	[SerializeField] private GameObject targetPrefab;

	private List<TaskControl> doingTaskList;
	private List<GameObject> showTaskProgressList = new List<GameObject>();
	private List<GameObject> showTaskList = new List<GameObject>();
    private bool nextPage;

	/// <summary>
	/// Slides the list up from below the screen and fills it with active tasks, completed but
	/// unclaimed ones first.
	/// </summary>
	public void ShowTaskList()
	{
		gameObject.SetActive(true);
		ChangeState(CanvasState.list);
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopShow);
		noTask.SetActive(false);

		doingTaskList = TaskSystem.GetInstance().GetDoingTaskList();
		SortDoingTaskList(); //排序任務列表，讓Complete未領獎的放在最前面

		showTaskList.Clear();

		if (doingTaskList.Count != 0)
		{
			for (int j = 0; j < doingTaskList.Count; j++)
			{
				TaskControl task = doingTaskList[j];

                Debug.Log("Open New Level is " + M_GameData.getIsOpenNewLevel());
                Debug.Log("The level is  " + ((task.GetCorrespondingLevel() == M_GameData.getLastLevel()) == false));
                // While a new level is open, tasks belonging to the last level are held back from
                // the list.
                if (!M_GameData.getIsOpenNewLevel() || task.GetCorrespondingLevel() != M_GameData.getLastLevel())
				{
					GameObject taskItem = Instantiate(taskListItemPrefab, taskListParent);
					taskItem.transform.localPosition = Vector3.zero;
					taskItem.transform.localScale = Vector3.one;
					// Items are added to the list's animation order so they run with its start and
					// end animations; ClickTaskListCloseButton destroys them afterwards.
					taskList.GetComponent<AnimationPlayOrder>().AddGameObjectInStartList(taskItem.transform.GetChild(0).gameObject, 0f);
					taskList.GetComponent<AnimationPlayOrder>().AddGameObjectInEndList(taskItem.transform.GetChild(0).gameObject, 0f);
					taskItem.GetComponent<TaskListItemControl>().SetTask(task);
					taskItem.GetComponent<TaskListItemControl>().Initialize();
					showTaskList.Add(taskItem);					
				}
			}
		}
		else {
			noTask.SetActive(true);
		}

		float tlHeight = taskList.GetComponent<RectTransform>().sizeDelta.y;
		// Start position puts the list fully below the screen; with screen height 1920 and list
		// height 1000, y = -(460 + 1000) = -1460.
		float distance = -((Screen.height - tlHeight) / 2.0f + tlHeight);
		Vector3 originPosition = new Vector3(taskList.transform.localPosition.x, distance, 0.0f);
		taskList.transform.localPosition = new Vector3(originPosition.x, originPosition.y, 0);

		ShadeAppear(0.3f);
		DOTween.To(
			() => { return distance; }, (val) =>
			{
				taskList.transform.localPosition = new Vector3(originPosition.x, val, 0);
			}, 0, 0.3f).OnComplete(() =>
			{
				taskList.GetComponent<AnimationPlayOrder>().PlayStartAnimation();
			});
	}

	/// <summary>
	/// Makes one hidden, zero-scaled progress item at the appear point for each task goal whose
	/// stored progress differs from the current progress.
	/// </summary>
	public void InitializeTaskProgress()
	{
		doingTaskList = TaskSystem.GetInstance().GetDoingTaskList();
		showTaskProgressList.Clear();

		for (int i = 0; i < doingTaskList.Count; i++)
		{
			TaskControl task = doingTaskList[i];

			for (int j = 0; j < task.GetRequest().elements.Length; j++) //生成需要的Target
			{
				if (task.GetRequest().progresses[j] != task.GetRequest().GetProgress(task.GetTaskID(), j))
				{
					GameObject taskProgress = Instantiate(taskProgressPrefab, taskProgressParent);
					taskProgress.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
					taskProgress.transform.localPosition = new Vector3(taskProgressAppearPoint.transform.localPosition.x, taskProgressAppearPoint.transform.localPosition.y, 0);
					taskProgress.GetComponent<TaskProgressItemControl>().Initialize(task, j);
					taskProgress.SetActive(false); //	記得在初始化後取消掉SetActive（false），方便在ShowProgressAnimation()中的動態改變進度條
					showTaskProgressList.Add(taskProgress);
				}
			}
		}
	}

	/// <summary>
	/// Waits for the daily check, then jumps each changed goal into a column, fills its bar from 0
	/// to 1 in 0.5s, and jumps them all back out; then shows the list or flags it done.
	/// </summary>
	public IEnumerator ShowProgressAnimation()
	{
		while (!MapSceneStatus.GetFinishDailyCheck())
		{
			yield return null;
		}

		if (TaskSystem.GetInstance().GetDoingTaskList().Count > 0 && M_GameData.GetProgressUpdate())
		{
			// The change is shown once, for the win that made it.
			M_GameData.SetProgressUpdate(false);
			gameObject.SetActive(true);
			ChangeState(CanvasState.progress);
			Color tempColor = shade.color;
			tempColor.a = 0;
			shade.color = tempColor;
			InitializeTaskProgress();

			float inTime = 0.5f;
			// Short pause so the freshly made items exist before the first jump.
			yield return new WaitForSeconds(0.1f);

			for (int i = 0; i < showTaskProgressList.Count; i++)
			{
				GameObject progressItem = showTaskProgressList[i];
				progressItem.SetActive(true);

				Vector3 positionStart = progressItem.transform.localPosition;

				// Items stack upward with 50 units of gap; with an item height of 120, item 2 sits
				// 340 above the first point and jumps 840 high.
				float newY = i * (50f + progressItem.GetComponent<RectTransform>().sizeDelta.y);
				float height = 500f + newY;

				Vector3 positionDestination = taskProgressFirstPoint.transform.localPosition;
				positionDestination = new Vector3(positionDestination.x, positionDestination.y + newY, positionDestination.z);

				Vector3 sizeDestination = progressItem.transform.localScale;

				LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.TaskProgressAppear);
				progressItem.transform.DOLocalJump(positionDestination, height, 1, inTime);
				progressItem.transform.DOScale(new Vector3(1.0f, 1.0f, 0.0f), inTime);

				// Items enter one after another, each waiting for the previous 0.5s jump.
				yield return new WaitForSeconds(inTime);
			}
			
			float progressChangeTime = 0.5f;
			for (int i = 0; i < showTaskProgressList.Count; i++)
			{
				GameObject progressItem = showTaskProgressList[i];
				DOTween.To(
					() => { return 0.0f; }, (val) =>
					{
						progressItem.GetComponent<TaskProgressItemControl>().ChangeProgress(val);
					}, 1.0f, progressChangeTime);				
			}

			yield return new WaitForSeconds(progressChangeTime);

			float outTime = 0.7f;
			LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.TaskProgressDisappear);
			for (int i = 0; i < showTaskProgressList.Count; i++)
			{
				GameObject progressItem = showTaskProgressList[i];

				Vector3 positionStart = progressItem.transform.localPosition;

				// Jump height grows the lower the item sits, so every item rises clear before it
				// drops back.
				float height = 100f + (-(positionStart.y));

				Vector3 positionDestination = taskProgressAppearPoint.transform.localPosition;

				Vector3 sizeDestination = progressItem.transform.localScale;

				Debug.Log(height);

				progressItem.transform.DOLocalJump(positionDestination, height, 1, outTime);
				progressItem.transform.DOScale(new Vector3(0.0f, 0.0f, 0.0f), outTime);
			}

			yield return new WaitForSeconds(outTime);
		}		

		gameObject.SetActive(false);
		// The flag is set just above, so this wait finishes on the next check.
		MapSceneStatus.SetFinishTaskProgressAnimation(true);

		while (!MapSceneStatus.GetFinishTaskProgressAnimation())
		{
			yield return null;
		}

		if (M_GameData.GetShowTaskList())
		{
			M_GameData.SetShowTaskList(false);
			ShowTaskList();
		}
		else { MapSceneStatus.SetFinishTaskListShow(true); }
		

	}

	public void ShowTaskIntroduction(TaskControl task)
	{
		gameObject.SetActive(true);
		ChangeState(CanvasState.introduction);
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopShow);

		for (int i = 0; i < task.GetRequest().elements.Length; i++) //生成需要的Target
		{
			GameObject target = Instantiate(targetPrefab, targetParent);
			
			target.GetComponentInChildren<Image>().sprite = SpriteAsset.getFieldValue(task.GetRequest().elements[i].ToString()) as Sprite;
			target.GetComponentInChildren<Image>().SetNativeSize();
			target.gameObject.GetComponentInChildren<Text>().text = task.GetRequest().targets[i].ToString();
			target.transform.localPosition = new Vector3(target.transform.localPosition.x, target.transform.localPosition.y, 0);
			target.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			taskIntroduction.GetComponent<AnimationPlayOrder>().AddGameObjectInStartList(target.GetComponentInChildren<Image>().gameObject, 0f);
			taskIntroduction.GetComponent<AnimationPlayOrder>().AddGameObjectInEndList(target.GetComponentInChildren<Image>().gameObject, 0f);
		}

		Vector3 destination = taskIntroduction.transform.localPosition;
		Vector3 start = taskProgressAppearPoint.transform.localPosition;
		taskIntroduction.transform.localPosition = start;
		taskIntroduction.transform.localScale = Vector3.zero;
		ShadeAppear(0.3f);
		DOTween.To(
			() => { return 0.0f; }, (val) =>
			{
				taskIntroduction.transform.localPosition = start + (destination - start) * val;
				taskIntroduction.transform.localScale = new Vector3(val, val, 0.0f);
			}, 1, 0.3f).OnComplete(() =>
			{
				taskIntroduction.GetComponent<AnimationPlayOrder>().PlayStartAnimation();
			});
	}

	/// <summary>
	/// Plays the dialogue typewriter style at 0.02s per character; each line waits for
	/// ClickNextPageButton to set nextPage.
	/// </summary>
	public IEnumerator ShowConversationAnimation(TaskControl task)
	{
		gameObject.SetActive(true);
		profile.SetActive(false);
		characterName.SetActive(false);
		ChangeState(CanvasState.conversation);

		if (task == null)
		{
			yield break;
		}

		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.DiaLogShow);
		ShadeAppear(0.3f);

		conversation.transform.GetChild(1).GetComponent<NewTween>().PlayInAnimation();
		CharacterType[] order = task.GetConversationOrder();
		int[] talk = task.GetConversationContent();

		yield return new WaitForSeconds(0.4f);

		profile.SetActive(true);
		characterName.SetActive(true);
		// Order and talk are read by the same index, so talk needs at least as many entries as
		// order, and order must not be empty.
		CharacterType lastCharacter = order[0];
		for (int i = 0; i < order.Length; i++)
		{
			// On the last line Skip is hidden and the next-page button shows text 20004.
			if (i == order.Length - 1)
			{
				conversationSkip.SetActive(false);
				conversationNextPage.transform.GetChild(1).gameObject.SetActive(false);
				conversationNextPage.GetComponentInChildren<Text>().text = LanguageManager.GetInstance().GetGameText((int)UITextIndex.Ok);
			}

			// When the speaker changes, portrait and name mirror to the other side; flipping x
			// scale turns the portrait around.
			if (lastCharacter != order[i])
			{
				profile.transform.localPosition = new Vector3(-(profile.transform.localPosition.x), profile.transform.localPosition.y, profile.transform.localPosition.z);
				characterName.transform.localPosition = new Vector3(-(characterName.transform.localPosition.x), characterName.transform.localPosition.y, characterName.transform.localPosition.z);
				profile.transform.localScale = new Vector3(-(profile.transform.localScale.x), profile.transform.localScale.y, profile.transform.localScale.z);
				lastCharacter = order[i];
			}

			profile.GetComponent<Image>().sprite = SpriteAsset.getFieldValue(order[i].ToString() + "Profile") as Sprite;
			profile.GetComponent<Image>().SetNativeSize();
			characterName.GetComponentInChildren<Text>().text = Name.GetCharacterTypeName(order[i]);
			content.text = string.Empty;
			string sentence = LanguageManager.GetInstance().GetGameText(talk[i]);
			for (int j = 0; j < sentence.Length; j++)
			{
				content.text += sentence[j];
				yield return new WaitForSeconds(0.02f);
			}

			while (!nextPage)
			{
				yield return null;
			}

			// Reset so the next line waits for a new click.
			nextPage = false;
		}

		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.DiaLogOut);
		profile.SetActive(false);
		conversation.transform.GetChild(1).GetComponent<NewTween>().PlayOutAnimation();

		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.DiaLogOut);
		ShadeDisappear(0.3f);
		Common_Expand.delayCall(this, () =>
		{
			gameObject.SetActive(false);
			MapSceneStatus.SetFinishConversationAnimation(true);
		}, 0.5f);		
	}

    /// <summary>
    /// Hides the dialogue and flags it finished after 0.5s.
    /// </summary>
    public void ClickSkipButton()
    {
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.DiaLogOut);
		conversation.transform.GetChild(1).GetComponent<NewTween>().PlayOutAnimation();

		ShadeDisappear(0.3f);
		Common_Expand.delayCall(this, () =>
		{
			gameObject.SetActive(false);
			MapSceneStatus.SetFinishConversationAnimation(true);
		}, 0.5f);
	}

    public void ClickNextPageButton()
    {
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
		nextPage = true;
    }

	/// <summary>
	/// Same close order as the settings window: end animations, then after 0.3s the shade fade and
	/// the shrink to the appear point, then the introduction is flagged done.
	/// </summary>
	public void ClickTaskIntroductionStartButton()
	{
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
		taskIntroduction.GetComponent<AnimationPlayOrder>().PlayEndAnimation();
		Vector3 destination = taskProgressAppearPoint.transform.localPosition;
		Vector3 start = taskIntroduction.transform.localPosition;

		Common_Expand.delayCall(this, () =>
		{
			LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopEnd);
		}, 0.3f);
		Common_Expand.delayCall(this, () =>
		{
			ShadeDisappear(0.3f);
		}, 0.3f);
		DOTween.To(
		() => { return 0.0f; }, (val) =>
		{
			taskIntroduction.transform.localPosition = start + (destination - start) * val;
			taskIntroduction.transform.localScale = new Vector3(1.0f - val, 1.0f - val, 0.0f);

		}, 1.0f, 0.3f).SetDelay(0.3f).OnComplete(() =>
		{
			// Targets are destroyed here so the next ShowTaskIntroduction starts with an empty parent.
			foreach (Transform child in targetParent)
			{
				Destroy(child.gameObject);
			}
			gameObject.SetActive(false);
			MapSceneStatus.SetFinishTaskIntroduction(true);
		});
	}

	public void ClickTaskListCloseButton()
	{
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
		taskList.GetComponent<AnimationPlayOrder>().PlayEndAnimation();

		float tlHeight = taskList.GetComponent<RectTransform>().sizeDelta.y;
		// Positive target sends the list off the top of the screen; the tween starts from y 0,
		// where the list rests once open.
		float endDistance = ((Screen.height - tlHeight) / 2.0f + tlHeight);
		Vector3 nowPosition = taskList.transform.localPosition;		

		Common_Expand.delayCall(this, () =>
		{
			LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.PopEnd);
		}, 0.3f);
		Common_Expand.delayCall(this, () =>
		{
			ShadeDisappear(0.3f);
		}, 0.3f);
		DOTween.To(
		() => { return 0.0f; }, (val) =>
		{
			taskList.transform.localPosition = new Vector3(nowPosition.x, val, 0);

		}, endDistance, 0.3f).SetDelay(0.4f).OnComplete(() =>
		{
			// Items are destroyed here so the next ShowTaskList starts with an empty parent.
			showTaskList.Clear();
			foreach (Transform child in taskListParent)
			{
				Destroy(child.gameObject);
			}

			gameObject.SetActive(false);
			MapSceneStatus.SetFinishTaskListShow(true);
		});
	}

	public void ClickTaskIntroductionButton()
	{
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Height for itemNum items with space between each pair; 3 items of 100 with 20 gap gives 340.
	/// </summary>
	private void ChangeContentSize(int itemNum, float itemHeight, float space)
	{
		float tempHeight = (itemNum * itemHeight) + ((itemNum - 1) * space);
		Vector2 tempSize = new Vector2(scrollView.GetComponent<RectTransform>().sizeDelta.x, tempHeight);

		taskListParent.gameObject.GetComponent<RectTransform>().sizeDelta = tempSize;
	}

	//doingTaskList用SortTaskList決定，會把已經完成並未領獎的任務放在前面
	//讓他們不會被其他任務擠到下面看不到，造成玩家無法領獎
	private void SortDoingTaskList()
	{
		List<TaskControl> sortTaskList = new List<TaskControl>();
		foreach (TaskControl task in doingTaskList)
		{
			if (task.GetIsCompleted() && !task.GetIsClaim())
			{
				sortTaskList.Insert(0, task);
			}
			else
			{
				sortTaskList.Add(task);
			}
		}

		doingTaskList = sortTaskList;
	}

	/// <summary>
	/// Hides every child of the shade first, so only the requested panel is left active.
	/// </summary>
	private void ChangeState(CanvasState state)
	{
		for (int i = 0; i < shade.transform.childCount; i++)
		{
			shade.transform.GetChild(i).gameObject.SetActive(false);
		}

		switch (state)
		{
			case CanvasState.list:
				taskList.SetActive(true);
				break;
			case CanvasState.progress:
				taskProgress.SetActive(true);
				break;
			case CanvasState.introduction:
				taskIntroduction.SetActive(true);
				break;
			case CanvasState.conversation:
				conversation.SetActive(true);
				break;
		}
	}

	private void ShadeAppear(float time) //0-125
	{
		float shadeAlphaValue = 0.49019608f;
		Color tempColor = shade.color;
		tempColor.a = 0;
		shade.color = tempColor;
		DOTween.To(
			() => { return 0.0f; }, (val) =>
			{
				tempColor.a = val * shadeAlphaValue;
				shade.color = tempColor;
			}, 1, time);
	}

	private void ShadeDisappear(float time)
	{
		float shadeAlphaValue = 0.49019608f;
		Color tempColor = shade.color;
		DOTween.To(
			() => { return 1.0f; }, (val) =>
			{
				tempColor.a = val * shadeAlphaValue;
				shade.color = tempColor;
			}, 0, time);
	}

	/// <summary>
	/// Checks after 0.4s, once the list has been filled or emptied, whether to show the no-task
	/// note.
	/// </summary>
	public void OpenNoTaskDescription()
    {
		Common_Expand.delayCall(this, () =>
		{
			if (taskListParent.transform.childCount == 0)
			{
				noTask.SetActive(true);
			}
			
		}, 0.4f);		
	}
}
