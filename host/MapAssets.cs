using Spine.Unity;
using UnityEngine;

namespace Host
{
    // The chapter map's layouts, MapRes/Chapter1..5: a MapData with 30 level points winding up the map, the two doors and two drifting clouds.
    // The task list ships no map-point or conversation rows, so no chapter has task or character points.
    public static partial class Assets
    {
        static partial void RegisterMapAssets()
        {
            for (int chapter = 1; chapter <= 5; chapter++)
            {
                int n = chapter;
                Resources.Register("MapRes/Chapter" + n, Engine.BuildPrefab(() => Chapter(n)));
            }
        }

        static GameObject Chapter(int chapter)
        {
            GameObject go = Make.Root("Chapter" + chapter, typeof(MapData));
            MapScriptableObject layout = new MapScriptableObject();
            for (int i = 0; i < 30; i++)
                layout.levelPointPositions.Add(new Vector3((i % 4 - 1.5f) * 200f, 300f + i * 240f, 0f));
            layout.inDoor = new Vector3(0f, 100f, 0f);
            layout.outDoor = new Vector3(0f, 300f + 30 * 240f, 0f);
            for (int i = 0; i < 2; i++)
            {
                layout.cloudPointPositions.Add(new Vector3(0f, 2000f + i * 3000f, 0f));
                layout.cloudPointScales.Add(Vector3.one);
                layout.cloudPointOffsets.Add(new Vector2(-600f, 600f));
            }
            MapData data = go.GetComponent<MapData>();
            Make.Set(data, "positionData", layout);
            Make.Set(data, "longShot", new[] { Make.Sprite("chapter" + chapter + "_far") });
            Make.Set(data, "mediumShot", new[] { Make.Sprite("cloud1"), Make.Sprite("cloud2") });
            Make.Set(data, "closeShot", new[] { Make.Sprite("chapter" + chapter + "_near") });
            Make.Set(data, "taskAnimation", new SkeletonDataAsset[0]);
            Make.Set(data, "characterAnimation", new SkeletonDataAsset[0]);
            Make.Set(data, "itemBase", Make.Sprite("item_base"));
            return go;
        }
    }
}
