/*
 * Popup that applies its font on Awake and destroys its whole GameObject when ui_destroy is
 * called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class RedeemMessage : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		this.SetFont ();
    }

    public void ui_destroy()
    {
        Destroy(this.gameObject);
    }
}
