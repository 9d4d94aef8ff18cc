/*
 * Keeps HardTags, a shared static map from integer keys to flags.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MapParser : MonoBehaviour
{
    
	public static Dictionary<int, bool> HardTags = new Dictionary<int, bool>();
}
