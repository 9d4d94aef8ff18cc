/*
 * Controls a chapter door. Initialize hides the "out" door on the last chapter and otherwise
 * starts its looping animation. ClickButton lowers the current chapter for "in" and raises it for
 * any other type, then opens a loading canvas that holds a reference back to this door.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class DoorControl : MonoBehaviour {
	[SerializeField]
	GameObject loadingCanvas;
	SkeletonAnimation skeletonAnimation;
	/// <summary>
	/// Set only by Initialize, so ClickButton needs Initialize to have run first.
	/// </summary>
	string doorType;

	public void Initialize(string type) {
		skeletonAnimation = GetComponent<SkeletonAnimation>();
		doorType = type;
		//如果是出口
		if(type.Equals("out") && M_GameData.GetCurrentChapter() == M_GameData.getLastChapter()) {
			gameObject.SetActive(false);
		}
		else 
			PlayDoorAnimation();
	}

	//加载对应的章节
	void loadLevel() {
		GameObject load = Instantiate(loadingCanvas, Vector2.zero, Quaternion.identity);
		load.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingFromChapter,
			M_Functions.RandomLoading);
		load.GetComponent<LoadingManager>().m_DoorControl = this;
		// Counts each load started from a door.
		M_Functions.TitleTime++;
	}

	public void LoadLevelScene() {
		StartCoroutine(loadSence());
	}

	IEnumerator loadSence() {
		// Loads "MapScene" asynchronously; the coroutine ends once loading finishes.
		AsyncOperation async = Application.LoadLevelAsync("MapScene");
		yield return async;
	}

	//按门按钮
	public void ClickButton() {
		if (doorType.Equals("in")) {
			M_GameData.SetDoorMode(DoorMode.inDoor);
			M_GameData.SetCurrentChapter(M_GameData.GetCurrentChapter() - 1);
			M_GameData.SetBackMode(BackMode.ChapterMode);
		}
		else {
			M_GameData.SetDoorMode(DoorMode.outDoor);
			M_GameData.SetCurrentChapter(M_GameData.GetCurrentChapter() + 1);
			M_GameData.SetBackMode(BackMode.ChapterMode);
		}
		loadLevel();
	}

	public void PlayDoorAnimation() {
		skeletonAnimation.state.ClearTrack(0);
		skeletonAnimation.state.SetAnimation(0, "animation", true);
	}
}
