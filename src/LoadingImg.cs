using UnityEngine;

public class LoadingImg : MonoBehaviour {


	// Update is called once per frame
	void Update () {

		// Angle follows total time, not a per-frame step: -270 degrees per second, so one turn
		// takes about 1.33 s.
		transform.localRotation = Quaternion.Euler( new Vector3 (0,0,-270 * Time.time));
	}
}
