using UnityEngine;

/// <summary>
/// Holds one serialized sprite reference. Start is empty, so the component does nothing at runtime.
/// </summary>
public class SpriteEditor : MonoBehaviour {

    [SerializeField]
    private Sprite hawkMother;
	// Use this for initialization
	void Start () {
	
	}
}
