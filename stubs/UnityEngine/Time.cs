// Stand-in for UnityEngine's Time (Unity engine, not available here): game time advanced only by the host's frames of 1/60 s.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float time { get { return (float)Engine.s_time; } }

        // Game time since the process started: it keeps running across Engine.Reset.
        public static float realtimeSinceStartup { get { return (float)(Engine.s_allFrames * (double)Engine.FrameTime); } }
    }
}
