using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    // Build index 2, "LevelScene": the level played is PlayerPrefs MapLevel.
    public static partial class Scenes
    {
        static void BuildLevel()
        {
            MainCamera();
            Make.Root("EventSystem", typeof(EventSystem));
        }
    }
}
