/*
 * Destroys its GameObject when the skeleton's animation state reports Complete on any track; _ani
 * falls back to the SkeletonAnimation on this object.
 */
using System;
using Spine;
using Spine.Unity;
using UnityEngine;

public class Aux_SpineFx : MonoBehaviour {
	[SerializeField] private SkeletonAnimation _ani;

	void Awake ()
	{
		if (_ani == null)
			_ani=this.GetComponent<SkeletonAnimation>();
	}

	// Use this for initialization
	void Start ()
	{
		_ani.state.Complete += state_Complete;
	}

	private void state_Complete(TrackEntry trackEntry)
	{
		UnityEngine.Object.Destroy(gameObject);
	}
}
