/*
 * Pooled score popup: setScore sets the number and color, and ShowScore plays "UI_Score" and
 * despawns the object 1.5 s later.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreShowManager : MonoBehaviour {

	[SerializeField]
	private Text Text_Score;
	[SerializeField]
	private Animation m_animation;
	// Use this for initialization
	void Start () {
		
		ShowScore ();
	}

	/// <summary>
	/// Omitting baseColor gives new Color(), with every component zero, so the text is fully
	/// transparent.
	/// </summary>
	public void setScore(int Count,Color baseColor = new Color()){
		Text_Score.color = baseColor;
		Text_Score.text = Count.ToString ();
	}

	public void ShowScore(){
		m_animation.Play ("UI_Score");
		this.delayCall (() => {
			PoolMaster.GetInstance().DespawnItem(this.transform);
		}, 1.5f);
	}



}
