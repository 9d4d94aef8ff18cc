using System;
using UnityEngine;

namespace Host
{
    // The build settings: index 0 the title, 1 "MapScene", 2 "LevelScene", each built in code when the game loads it.
    public static partial class Scenes
    {
        public const string Title = "TitleScene";
        public const string Map = "MapScene";
        public const string Level = "LevelScene";

        public static void Register(bool cloudMap)
        {
            Engine.SceneNames.Add(Title);
            Engine.SceneNames.Add(Map);
            Engine.SceneNames.Add(Level);
            Engine.SceneBuilders[Title] = BuildTitle;
            Engine.SceneBuilders[Map] = cloudMap ? (Action)BuildCloudMap : BuildChapterMap;
            Engine.SceneBuilders[Level] = BuildLevel;
            Assets.Register();
        }

        // Each scene's own orthographic main camera.
        static Camera MainCamera()
        {
            GameObject go = Make.Root("Main Camera", typeof(Camera));
            go.tag = "MainCamera";
            Camera cam = go.GetComponent<Camera>();
            cam.orthographicSize = 9.6f;
            go.transform.position = new Vector3(0, 0, -10);
            return cam;
        }
    }
}
