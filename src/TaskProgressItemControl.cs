/*
 * Animates one element's progress bar from the last displayed value to the stored one. Initialize
 * records both values, advances the request's snapshot and shows the old value. ChangeProgress
 * then takes a fraction from 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskProgressItemControl : MonoBehaviour {
	[SerializeField]
	Image elementImage;
	[SerializeField]
	Image elementProgressBar;
	[SerializeField]
	Text elementProgressPrecent;
	[SerializeField]
	SpriteScriptableObject SpriteAsset;
	int oldProgress, newProgress, targetProgress;

	public void Initialize(TaskControl task, int index) {
		Request request = task.GetRequest();
		oldProgress = request.progresses[index];
		newProgress = request.GetProgress(task.GetTaskID(), index);
		targetProgress = request.targets[index];
		request.progresses[index] = newProgress;
		elementImage.sprite = SpriteAsset.getFieldValue(task.GetRequest().elements[index].ToString()) as Sprite;
		elementProgressBar.fillAmount = (float)oldProgress / (float)targetProgress;
		elementProgressPrecent.text = oldProgress.ToString() + "/" + targetProgress.ToString();
	}

	public void ChangeProgress(float value) {
		int delta = newProgress - oldProgress;
		// With old 2, new 6 and target 10, a value of 0.5 gives a fill of 0.4 and the text "4/10".
		// The text truncates, so a value of 0.3 shows "3/10" while the fill is 0.32.
		elementProgressBar.fillAmount = (oldProgress + value * delta) / targetProgress;
		elementProgressPrecent.text = (oldProgress + (int)(value * delta)).ToString() + "/" + targetProgress.ToString();
	}
}
