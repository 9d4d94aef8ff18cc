using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    // "MapScene" with the cloud map (MapsManager + HeadInMap), the host's option --map cloud.
    public static partial class Scenes
    {
        static void BuildCloudMap()
        {
            MainCamera();
            Make.Root("EventSystem", typeof(EventSystem));
        }
    }
}
