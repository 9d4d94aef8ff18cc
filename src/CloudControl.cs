/*
 * Scrolls a cloud's local x toward offset.y. The first pass covers only the remaining share of a
 * 20-second run; after that it loops from offset.x to offset.y indefinitely.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class CloudControl : MonoBehaviour {

	const float speedLow = 20.0f;
	const float speedMedium = 13.0f;
	const float speedHigh = 17.0f;

	public void MoveAnimation(Vector2 offset) {
		float completeTime = speedLow;
		Transform targetTransform = gameObject.transform;
		// For offset (-500, 500) and x = 0, process = 500 / 1000 = 0.5, so the first tween lasts
		// 20 * 0.5 = 10 s.
		float process = Math.Abs(targetTransform.localPosition.x - offset.x) / (Math.Abs(offset.x) + Math.Abs(offset.y));
		DOTween.To(() => { return targetTransform.localPosition.x; }, val => targetTransform.localPosition = new Vector3(val, targetTransform.localPosition.y, targetTransform.localPosition.z), offset.y, completeTime * (1 - process)).OnComplete(() => {
			DOTween.To(() => { return offset.x; }, val => targetTransform.localPosition = new Vector3(val, targetTransform.localPosition.y, targetTransform.localPosition.z), offset.y, completeTime).SetLoops(-1, LoopType.Restart);
		});
	}
}
