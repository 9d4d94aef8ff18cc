// Stand-in for UnityEngine's enums WrapMode, RuntimePlatform, RenderMode, NetworkReachability (Unity engine, not available here).
namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        ClampForever = 8,
    }

    // The host runs as LinuxPlayer; the others are only compared against.
    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum RenderMode
    {
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2,
    }
}
