/*
 * Fills one row of a task's element progress: an icon looked up by element name, a bar, a
 * "progress/target" text and the task's description text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElementProgressControl : MonoBehaviour {
	[SerializeField]
	Image elementImage;
	[SerializeField]
	Image elementProgressBar;
	[SerializeField]
	Text elementProgressPrecent;
	[SerializeField]
	Text elementDescription;
	[SerializeField]
	SpriteScriptableObject SpriteAsset;

	public void Initialize(TaskControl task, int index) {
		Request request = task.GetRequest();
		elementImage.sprite = SpriteAsset.getFieldValue(task.GetRequest().elements[index].ToString()) as Sprite;
		elementImage.SetNativeSize();
		// Uses the constructor-time snapshot in progresses, not the stored value; a progress of 3
		// against a target of 10 gives 0.3 and "3/10".
		elementProgressBar.fillAmount = (float)request.progresses[index] / (float)request.targets[index];
		elementProgressPrecent.text = request.progresses[index].ToString() + "/" + request.targets[index].ToString();
		elementDescription.text = LanguageManager.GetInstance().GetGameText(task.GetShow().description);
	}
}
