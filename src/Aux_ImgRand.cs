/*
 * Sets X and Y scale once in Awake from _randScale, and negates X on a 0-or-1 roll when _randFlip
 * is set.
 */
using UnityEngine;

public class Aux_ImgRand : MonoBehaviour {
	[SerializeField] private ValMinMax _randScale;
	[SerializeField] private bool _randFlip;

	private void Awake()
	{
		var trans = this.transform;
		var scale = _randScale.RandVal;
		var result = new Vector3(scale, scale, 1);
		if (_randFlip && Random.Range(0, 2) == 1)
		{
			result.x = -result.x;
		}
		trans.localScale = result;
	}
}
