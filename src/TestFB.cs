using UnityEngine;
using System.Collections;

public class TestFB : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		StartCoroutine (findTex ());
	}



	// Update is called once per frame
	void Update () {
	
	}


	/// <summary>
	/// Downloads an image and applies it to this object's material once the download finishes.
	/// </summary>
	IEnumerator findTex(){

		WWW	www= new WWW("https://images.example/profile/sample.jpg");
		
		yield return www;

		 Texture2D m_tex = www.texture;

		yield return m_tex;

		GetComponent<MeshRenderer> ().material.mainTexture = m_tex;
	}
}
