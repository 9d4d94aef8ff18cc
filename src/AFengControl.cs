/*
 * Drives a Spine-animated character. Initialize caches the SkeletonAnimation and subscribes to its
 * events. Each animation method then clears track 0 and sets a one-shot animation, usually queuing
 * the looping "xh" after it. The jump methods also tween the local position and play a sound.
 * Reminder shows a randomly chosen line in a speech bubble, placed on the side nearer x = 0, for
 * two seconds.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AFengControl : MonoBehaviour {
	[SerializeField]
	GameObject talk;
	[SerializeField]
	Text content;
	SkeletonAnimation skeletonAnimation;
	/// <summary>
	/// These are the candidate lines for Reminder. Random.Range with integer bounds excludes the
	/// upper bound, so indices 0 to 2 are picked.
	/// </summary>
	UITextIndex[] contentArray = { UITextIndex.AFengSpeak1, UITextIndex.AFengSpeak2, UITextIndex.AFengSpeak3 };

	/// <summary>
	/// Must run before any animation method, because they all use skeletonAnimation, which is
	/// assigned only here.
	/// </summary>
	public void Initialize() {
		skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
		skeletonAnimation.state.Event += state_Event;
		talk.gameObject.SetActive(false);
	}

	private void state_Event(Spine.TrackEntry trackEntry, Spine.Event e) {
		// Matches on the event's string form; any other event is ignored.
		switch (e.ToString()) {
		case "yuanjian_RC":
			LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.GetUp);
			break;
		default:
			break;
		}
	}

	public void Reminder() {
		talk.gameObject.SetActive(true);
		Vector3 position = talk.transform.localPosition;
		Vector3 tScale = talk.transform.localScale;
		Vector3 cScale = content.transform.localScale;
		// Places the bubble on the side opposite the character's x sign: for a character at x =
		// -300 and a bubble at local x -120, the bubble moves to 120 with positive x scales.
		if (transform.localPosition.x < 0) {
			talk.transform.localPosition = new Vector3(Math.Abs(position.x), position.y, position.z);
			talk.transform.localScale = new Vector3(Math.Abs(tScale.x), tScale.y, tScale.z);
			content.transform.localScale = new Vector3(Math.Abs(cScale.x), cScale.y, cScale.z);
		} else {
			talk.transform.localPosition = new Vector3(-Math.Abs(position.x), position.y, position.z);
			talk.transform.localScale = new Vector3(-Math.Abs(tScale.x), tScale.y, tScale.z);
			content.transform.localScale = new Vector3(-Math.Abs(cScale.x), cScale.y, cScale.z);
		}
		content.text = LanguageManager.GetInstance().GetGameText((int)contentArray[UnityEngine.Random.Range(0, contentArray.Length)]);
		// Hides the bubble again after 2 seconds; each call schedules its own hide.
		Common_Expand.delayCall(this, () => { talk.gameObject.SetActive(false); }, 2.0f);
	}

	public void NormalAnimation() {
		skeletonAnimation.state.ClearTrack(0);
		skeletonAnimation.state.SetAnimation(0, "xh", true);
	}

	public void EnterGameAnimation() {
		Common_Expand.delayCall(this, () => LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.AFengEnter), 0.1f);
		skeletonAnimation.state.ClearTrack(0);
		// The End callback fires when the "RC" entry ends, showing the reminder as the queued "xh"
		// loop takes over.
		skeletonAnimation.state.SetAnimation(0, "RC", false).End += (a => Reminder());
		skeletonAnimation.state.AddAnimation(0, "xh", true, 0);
	}

	public void ShakeHandAnimation() {
		skeletonAnimation.state.ClearTrack(0);
		skeletonAnimation.state.SetAnimation(0, "zs", false);
		skeletonAnimation.state.AddAnimation(0, "xh", true, 0);
	}

	public void JumpAnimation(Vector3 newPosition) {
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.AFengJump);
		// The move starts 0.3333 s into "tiao" and lasts 0.4 s.
		gameObject.transform.DOLocalMove(newPosition, 0.4f).SetDelay(0.3333f);
		skeletonAnimation.state.ClearTrack(0);
		skeletonAnimation.state.SetAnimation(0, "tiao", false);
		skeletonAnimation.state.AddAnimation(0, "xh", true, 0);
	}

	public void ThinkAnimation() {
		skeletonAnimation.state.ClearTrack(0);
		skeletonAnimation.state.SetAnimation(0, "sikao", false);
		skeletonAnimation.state.AddAnimation(0, "xh", true, 0);
	}

	public void JumpInDoorAnimation(Vector3 newPosition) {
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.AFengJump);
		gameObject.transform.DOLocalMove(newPosition, 0.4f).SetDelay(0.3333f);
		skeletonAnimation.state.ClearTrack(0);
		skeletonAnimation.state.SetAnimation(0, "tiao", false);
		// Nothing is queued after "CSM_TC", so the character does not return to the "xh" loop.
		skeletonAnimation.state.AddAnimation(0, "CSM_TC", false, 0);
	}

	public void JumpOutDoorAnimation() {
		skeletonAnimation.state.ClearTrack(0);
		skeletonAnimation.state.SetAnimation(0, "CSM_RC", false);
		skeletonAnimation.state.AddAnimation(0, "xh", true, 0);
	}

	public void ChangeDirection(GameObject point1, GameObject point2) {
		// Flips the skeleton when point2 lies at a smaller x than point1; an equal x leaves it
		// unflipped.
		if (point1.transform.localPosition.x > point2.transform.localPosition.x) {
			GetComponent<SkeletonAnimation>().skeleton.FlipX = true;
		} else {
			GetComponent<SkeletonAnimation>().skeleton.FlipX = false;
		}
	}
}
