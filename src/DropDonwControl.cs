/*
 * Shows the dropdown's second sprite while this object exists and restores the first when it is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropDonwControl : MonoBehaviour {
	[SerializeField]
	Dropdown dropDown;
	[SerializeField]
	Sprite[] dropDownState;

	void Start() {
		dropDown.GetComponent<Image>().sprite = dropDownState[1];
	}

	void OnDestroy() {
		dropDown.GetComponent<Image>().sprite = dropDownState[0];
	}
}
