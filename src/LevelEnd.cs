using UnityEngine;
using UnityEngine.UI;


public class LevelEnd : MonoBehaviour {

	public Text m_endText;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void setText(string m_text){
		m_endText.text = m_text;
	}

	public void restartLevel(){
		LevelManager.Instance.restartLevel ();
	}

	public void startNextLevel(){
		// With no saved value this reads 8; the next level starts only while the count is below
		// 10, so level 10 is the last one reached here.
		int levelCount = PlayerPrefs.GetInt ("MapLevel", 8);
		if (levelCount < 10)
			LevelManager.Instance.startLevel (levelCount + 1);
	}



}
