using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text and the colours it switches between (0 normal, 1 hard level).
/// </summary>
[Serializable]
public class UIText_Color_Pairs
{
	public Text _text;
	public Color[] _colors;

	public void RefreshColor(int index)
	{
		_text.color = _colors[index];
	}
}
