/*
 * Serializable asset holding map layout data: door positions, level and task point positions, task
 * point scales, element flags, character points and cloud positions, scales and offsets.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapScriptableObject : ScriptableObject
{
    public Vector3 outDoor;
    public Vector3 inDoor;
    public List<Vector3> levelPointPositions = new List<Vector3>();
    public List<Vector3> taskPointPositions = new List<Vector3>();
    public List<Vector3> taskPointScales = new List<Vector3>();
    public List<bool> elementIndex = new List<bool>();
    public List<Vector3> characterPointPositions = new List<Vector3>();
    public List<Vector3> cloudPointPositions = new List<Vector3>();
    public List<Vector3> cloudPointScales = new List<Vector3>();
    public List<Vector2> cloudPointOffsets = new List<Vector2>();
}
