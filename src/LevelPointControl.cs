/*
 * Sets up one level button on the map. Initialize compares its number with the last reached level
 * to choose the doing, done or to-do look and the star display. Each status method sets
 * interactivity, the background sprite, the title colours and the task light. A click opens the
 * level start canvas once map events have finished and hearts remain, or the health prompt when
 * none remain.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelPointControl : MonoBehaviour {
	[SerializeField]
	GameObject LevelStartCanvas;
	[SerializeField]
	Text title;
	[SerializeField]
	Image[] stars;
	[SerializeField]
	Image background;
	[SerializeField]
	Sprite[] starType;
	[SerializeField]
	Sprite[] backgroundType;
	[SerializeField]
	GameObject TaskLight;

	Status currentStatus;
	int starNum, levelNum;

	public void Initialize(int level_num) {
		levelNum = level_num;
		title.text = level_num.ToString();

		int lastLevel = M_GameData.getLastLevel();
		if (levelNum == lastLevel) {
			SetDoingStatus();
			SetStars(0);
		}
		else if (levelNum < lastLevel) {
			SetDoneStatus();
			SetStars(M_GameData.getLevelStar(levelNum));
		}
		else {
			SetToDoStatus();
			SetStars(0);
		}

		//如果新的章节内当前关卡的最后一关来时没开启新关卡
		if (!M_GameData.getIsOpenNewChapter() && M_GameData.getIsOpenNewLevel() && levelNum == M_GameData.getLastLevel()) {
			SetToDoStatus();
		}
	}

	//黄色
	public void SetDoingStatus() {
		GetComponent<Button>().interactable = true;
		background.sprite = backgroundType[1];
		currentStatus = Status.Doing;
		title.color = Color.white;
		title.gameObject.GetComponent<CustomOutline>().effectColor = new Color(122f / 255, 86f / 255, 54f / 255);
		TaskLight.SetActive(false);
	}

	//绿色
	public void SetDoneStatus() {
		GetComponent<Button>().interactable = true;
		background.sprite = backgroundType[2];
		currentStatus = Status.Done;
		title.color = Color.white;
		title.gameObject.GetComponent<CustomOutline>().effectColor = new Color(122f / 255, 86f / 255, 54f / 255);
		TaskLight.SetActive(false);
	}

	//灰色
	public void SetToDoStatus() {
		GetComponent<Button>().interactable = false;
		background.sprite = backgroundType[0];
		currentStatus = Status.ToDo;
		title.color = new Color(204f / 255, 203f / 255, 205f / 255);
		title.gameObject.GetComponent<CustomOutline>().effectColor = new Color(80f / 255, 87f / 255, 123f / 255);

		// The light, with its looping "loop" animation, appears only on locked points whose level
		// has a map-point task.
		TaskControl task = TaskSystem.GetInstance().GetCertainTaskByLevel(levelNum);
		if (task != null && task.CheckIsMapPoint()) {
			TaskLight.SetActive(true);
			SkeletonAnimation animation = TaskLight.GetComponent<SkeletonAnimation>();
			animation.state.ClearTrack(0);
			animation.state.SetAnimation(0, "loop", true);
		}
		else
			TaskLight.SetActive(false);
	}

	/// <summary>
	/// A starNum of 0 or less hides every star. Otherwise the first three images show, and the
	/// first starNum of them are filled: 2 gives filled, filled, empty.
	/// </summary>
	public void SetStars(int starNum) {
		if (starNum > 0) {
			for (int i = 0; i < 3; i++) {
				stars[i].enabled = true;
				if (i < starNum)
					stars[i].sprite = starType[1];
				else
					stars[i].sprite = starType[0];
			}
		}
		else {
			foreach (Image star in stars)
				star.enabled = false;
		}
	}

	public void ClickSelf() {
		// Clicks are ignored until the map's events have finished.
		if (MapSceneStatus.GetFinishAllEvents()) {
			if (M_GameData.getHeart() <= 0)//生命值不够
				transform.root.GetComponent<MapSceneManager>().ClickHealthButton();
			else {
				GameObject canvas = Instantiate(LevelStartCanvas, Vector2.zero, Quaternion.identity);
				canvas.GetComponent<LevelStartCanvasManager>().Initialize(levelNum);
				// The canvas receives levelNum directly; the current level is stored afterwards.
				M_GameData.SetCurrentLevel(levelNum);
			}
		}
	}

	public Status GetStatus() {
		return currentStatus;
	}
}
