using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An image and the sprites it switches between (0 normal, 1 daily task or hard level).
/// </summary>
[Serializable]
public class UIImg_Spr_Pairs
{
	public Image _img;
	public Sprite[] _sprs;

	public void RefreshSpr(int index, bool isNativeSize = true)
	{
		_img.sprite = _sprs[index];
		if (isNativeSize)
			_img.SetNativeSize();
	}
}
