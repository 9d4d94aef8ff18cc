using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    // Build index 1, "MapScene": the chapter map (MapSceneManager + MapSystem).
    public static partial class Scenes
    {
        static void BuildChapterMap()
        {
            MainCamera();
            Make.Root("EventSystem", typeof(EventSystem));
        }
    }
}
