/*
 * Builds one entry in the task list. SetTask must come before Initialize, which adds a row per
 * requested element, an icon per award and the claim button state. Claiming applies the awards,
 * drops the task from TaskSystem's doing list and flies award copies upward. After one second the
 * background plays its out animation, and the item is destroyed 0.3 seconds later.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskListItemControl : MonoBehaviour {
	[SerializeField]
	GameObject background, elementProgressPrefab;
	[SerializeField]
	Transform awardArea;
	[SerializeField]
	GameObject awardPrefab;
	[SerializeField]
	Button claimButton;
	[SerializeField]
	Color[] claimTextColor;
	[SerializeField]
	Sprite[] claimButtonColor;
	[SerializeField]
	SpriteScriptableObject SpriteAsset;
	TaskControl task;
	List<GameObject> awardList = new List<GameObject>();

	public void SetTask(TaskControl t) {
		task = t;
	}

	public void Initialize() {
		SetElementProgress();
		SetAwardArea();
		SetClaimButton();
	}

	//设置元素进度
	public void SetElementProgress() {
		// An underlying value of 0 in the first element skips the rows and leaves the sizes
		// unchanged.
		if ((int)task.GetRequest().elements[0] == 0)
			return;

		float standHeight = 0;
		float firstPosY = 30.0f;
		for (int i = 0; i < task.GetRequest().elements.Length; i++) {
			GameObject element = Instantiate(elementProgressPrefab, background.transform);
			element.GetComponent<ElementProgressControl>().Initialize(task, i);
			element.transform.localPosition = Vector3.zero;
			element.transform.localScale = Vector3.one;
			standHeight = element.GetComponent<RectTransform>().sizeDelta.y;
			// Rows stack downward from y = -30: with a row height of 80 they sit at -30, -110 and
			// -190.
			element.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(firstPosY + i * standHeight));
		}
		// The growth uses the last row's height: three rows of 80 add 80 * 2 + 30 = 190, and one
		// row adds only 30.
		standHeight *= task.GetRequest().elements.Length - 1;
		Vector2 temp = background.GetComponent<RectTransform>().sizeDelta;
		background.GetComponent<RectTransform>().sizeDelta = new Vector2(temp.x, temp.y + standHeight + firstPosY);
		GetComponent<RectTransform>().sizeDelta = new Vector2(temp.x, temp.y + standHeight + firstPosY);
	}

	//设置奖励区域
	public void SetAwardArea() {
		if ((int)task.GetReward().awards[0] == 0)
			return;
		// Two awards get a spacing of 50 and three get 150; any other count keeps the layout
		// group's spacing.
		if (task.GetReward().awards.Length == 2) {
			awardArea.GetComponent<HorizontalLayoutGroup>().spacing = 50.0f;
		}
		if (task.GetReward().awards.Length == 3) {
			awardArea.GetComponent<HorizontalLayoutGroup>().spacing = 150.0f;
		}
		for (int i = 0; i < task.GetReward().awards.Length; i++) {
			GameObject award = Instantiate(awardPrefab, awardArea);
			award.transform.localScale = Vector3.one;
			award.GetComponentInChildren<Image>().sprite = SpriteAsset.getFieldValue(task.GetReward().awards[i].ToString()) as Sprite;
			award.GetComponentInChildren<Image>().SetNativeSize();
			award.GetComponentInChildren<Image>().gameObject.GetComponent<RectTransform>().sizeDelta *= 2;
			Transform amountTrans = award.transform.GetChild(0);
			Transform tripleTrans = award.transform.GetChild(1);
			// Child 0 holds the amount text and child 1 a group whose first child shows times. A
			// value of 10000 shows times and hides the amount; any other value does the reverse.
			if (task.GetReward().values[i] == 10000) {
				tripleTrans.GetChild(0).GetComponentInChildren<Text>().text = task.GetReward().times[i].ToString();
				amountTrans.gameObject.SetActive(false);
			} else {
				amountTrans.GetComponent<Text>().text = task.GetReward().values[i].ToString();
				tripleTrans.gameObject.SetActive(false);
			}
			awardList.Add(award);
		}
	}

	//设置能否领取奖励
	public void SetClaimButton() {
		// The button is claimable only when the task is completed and not yet claimed; index 0 of
		// the sprite and outline arrays is the active look and index 1 the inactive one.
		if (task.GetIsCompleted() && !task.GetIsClaim()) {
			claimButton.interactable = true;
			claimButton.gameObject.GetComponent<Image>().sprite = claimButtonColor[0];
			claimButton.GetComponentInChildren<CustomOutline>().effectColor = claimTextColor[0];
		} else {
			claimButton.interactable = false;
			claimButton.gameObject.GetComponent<Image>().sprite = claimButtonColor[1];
			claimButton.GetComponentInChildren<CustomOutline>().effectColor = claimTextColor[1];
		}
	}

	public void ClickClaimButton() {
		// Disabled at once so the button cannot be clicked again during the delayed teardown.
		claimButton.interactable = false;
		//播放按钮点击声音
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

		//状态和信息更改
		task.SetIsClaim(true);
		task.ProcessAward();
		TaskSystem.GetInstance().GetDoingTaskList().Remove(task);
		AwardMove();

		//地图点上显示是否完成任务
		try {
			// Any exception, such as no "MapCanvas" object being in the scene, is ignored so the
			// claim continues.
			GameObject.Find("MapCanvas").GetComponent<MapSceneManager>().ChangeTaskListState();
		} catch {

		}

		//缩小消失
		Common_Expand.delayCall(this, () => {
			background.GetComponent<NewTween>().PlayOutAnimation();
			Common_Expand.delayCall(this, () => {
				try {
					transform.root.GetComponent<TaskCanvasManager>().OpenNoTaskDescription();
				} catch {

				}
				Destroy(gameObject);
			}, 0.3f);
		}, 1.0f);
	}

	void AwardMove() {
		foreach (GameObject award in awardList) {
			// Each copy is parented to the root at the same world position, so it stays visible
			// while the original is hidden. It grows to 1.5 and moves to local (0, Screen.height,
			// 1) with InBack, then is destroyed.
			GameObject copy = Instantiate(award, award.transform.position, Quaternion.identity, award.transform.root);
			award.SetActive(false);
			copy.transform.DOScale(1.5f, 1.0f);
			copy.transform.DOLocalMove(new Vector3(0, Screen.height, 1.0f), 1.0f).SetEase(Ease.InBack).OnComplete(() => {
				Destroy(copy);
			});
		}
	}
}
