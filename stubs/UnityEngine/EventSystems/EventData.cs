// Stand-in for UnityEngine.EventSystems' BaseEventData and PointerEventData (Unity engine, not available here): what a UI handler is told.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        // Screen position now and where the press began.
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }
}
