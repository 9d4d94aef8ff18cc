using UnityEngine;

/// <summary>
/// One tutorial step of a level file's GUIDE line: the lit window and the finger, in board cells,
/// with the hero's position and the text.
/// </summary>
public class M_GuideInfo
{
	public int HeroPos;
	public string GuideText;
	public Vector2 WindowPos;
	public Vector2 WindowScale;
	public int FingerMod;
	public Vector2 FingerStartPos;
	public Vector2 FingerStopPos;
	public int EndMod;
}
