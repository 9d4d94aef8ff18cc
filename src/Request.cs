/*
 * Holds a task's element kinds and their index-aligned targets. At construction it snapshots each
 * element's progress from PlayerPrefs, and it later reads or writes the live value under the key
 * made of the ID, an underscore and the element name.
 */
using UnityEngine;

public class Request {
	public TaskType type;
	public ElementType[] elements;
	public int[] targets;
	public int[] progresses;

	public Request(TaskType tType, ElementType[] e, int[] t, int ID) {
		type = tType;
		elements = e;

		targets = t;
		progresses = new int[elements.Length];
		for (int i = 0; i < progresses.Length; i++) {
			// For ID 7 the key is "7_" followed by the element name; a missing key gives 0.
			string elementID = ID.ToString() + "_" + elements[i].ToString();
			progresses[i] = PlayerPrefs.GetInt(elementID, 0);
		}
	}

	//Progresses
	public int GetProgress(int ID, int index) {
		string elementID = ID.ToString() + "_" + elements[index].ToString();
		return PlayerPrefs.GetInt(elementID);
	}

	public void SetPorgress(int ID, int index, int value) {
		string elementID = ID.ToString() + "_" + elements[index].ToString();
		PlayerPrefs.SetInt(elementID, value);
	}
}
