// Stand-in for UnityEngine's Screen (Unity engine, not available here): the size in pixels, set by the host (a 1080x1920
// phone unless it says otherwise).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }
}
