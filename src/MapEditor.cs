/*
 * Copies the layout of marker Transforms placed in the scene into a MapScriptableObject.
 * SetPositionButton empties each list in the asset and then appends local positions, plus local
 * scales for task and cloud points, in inspector array order. Entry i of each list therefore
 * belongs to marker i of the matching array.
 */
using UnityEngine;

public class MapEditor : MonoBehaviour
{
    [SerializeField]
    Transform[] levelPoints;
    [SerializeField]
    Transform[] taskPoints;
    [SerializeField]
    Transform[] characterPoints;
    [SerializeField]
    Transform[] cloudPoints;
    [SerializeField]
    Transform inDoor;
    [SerializeField]
    Transform outDoor;

    [SerializeField]
    MapScriptableObject MapData;

    public void SetPositionButton(string chapterName)
    {
        // Clearing first makes each press rebuild the lists; without it, a second press would
        // append a second copy after the first.
        MapData.levelPointPositions.Clear();
        MapData.taskPointPositions.Clear();
        MapData.taskPointScales.Clear();
        MapData.characterPointPositions.Clear();
        MapData.cloudPointPositions.Clear();
        MapData.cloudPointScales.Clear();
        MapData.elementIndex.Clear();
        foreach (Transform t in levelPoints)
        {
            MapData.levelPointPositions.Add(t.localPosition);
        }

        foreach (Transform t in taskPoints)
        {
            MapData.taskPointPositions.Add(t.localPosition);
            MapData.taskPointScales.Add(t.localScale);
            Debug.Log(t.GetChild(0).gameObject.activeSelf);
            // Each task point needs at least one child, since GetChild(0) throws otherwise; the
            // first child's active flag becomes one elementIndex entry, kept aligned with
            // taskPointPositions.
            if (t.GetChild(0).gameObject.activeSelf)
            { MapData.elementIndex.Add(true); }
            else
            { MapData.elementIndex.Add(false); }
        }

        foreach (Transform t in characterPoints)
        {
            MapData.characterPointPositions.Add(t.localPosition);
        }

        foreach (Transform t in cloudPoints)
        {
            MapData.cloudPointPositions.Add(t.localPosition);
            MapData.cloudPointScales.Add(t.localScale);
        }

        MapData.inDoor = inDoor.localPosition;
        MapData.outDoor = outDoor.localPosition;

    }


}
