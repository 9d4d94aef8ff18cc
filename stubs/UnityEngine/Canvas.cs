// Stand-in for UnityEngine's Canvas and CanvasGroup (Unity engine, not available here): they hold their settings; nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public RenderMode renderMode;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
