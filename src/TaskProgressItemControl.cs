using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Animates one element's progress from the old snapshot to the new stored value.
/// </summary>
public class TaskProgressItemControl : MonoBehaviour {
	[SerializeField]
	Image elementImage;
	[SerializeField]
	Image elementProgressBar;
	[SerializeField]
	Text elementProgressPrecent;
	[SerializeField]
	SpriteScriptableObject SpriteAsset;
	int currentProgress, lastProgress, targetProgress;

	public void Initialize(TaskControl task, int index) {
		Request request = task.GetRequest();
		currentProgress = request.progresses[index];
		lastProgress = request.GetProgress(task.GetTaskID(), index);
		targetProgress = request.targets[index];
		// The snapshot is moved up to the stored value so the same gain is not animated again.
		request.progresses[index] = lastProgress;
		elementImage.sprite = SpriteAsset.getFieldValue(task.GetRequest().elements[index].ToString()) as Sprite;
		elementProgressBar.fillAmount = (float)currentProgress / (float)targetProgress;
		elementProgressPrecent.text = currentProgress.ToString() + "/" + targetProgress.ToString();
	}

	/// <summary>
	/// value runs from 0 to 1; the bar goes from the old progress toward the new one.
	/// </summary>
	public void ChangeProgress(float value) {
		int delta = lastProgress - currentProgress;
		elementProgressBar.fillAmount = (currentProgress + value * delta) / targetProgress;
		elementProgressPrecent.text = (currentProgress + (int)(value * delta)).ToString() + "/" + targetProgress.ToString();
	}
}
