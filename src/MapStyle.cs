using System;
using UnityEngine;

/// <summary>
/// The look of one map segment (30 levels): the background cloud prefabs MapsManager picks from,
/// and the extra clouds put beside each background cloud at a random x offset.
/// </summary>
[Serializable]
public class MapStyle
{
    public GameObject[] _bgCloudPfbs = new GameObject[0];
    public GameObject[] _exCloudPfbs = new GameObject[0];
    public ValMinMax _exOffsetX = new ValMinMax(0, 0);
}
