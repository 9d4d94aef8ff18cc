// Stand-in for UnityEngine's Application (Unity engine, not available here): a Linux player whose network is this machine's;
// scene loads by build index or name go to SceneManager.
using System;
using System.IO;
using System.Net.NetworkInformation;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        // Host: the folder for saved data (PlayerPrefs).
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        // As a desktop player answers: a usable network interface on this machine means reachable over the local network.
        // Host: a test may set the answer; Engine.Reset drops it.
        public static NetworkReachability internetReachability
        {
            get
            {
                if (s_reachability.HasValue)
                    return s_reachability.Value;
                return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
            set { s_reachability = value; }
        }
        internal static NetworkReachability? s_reachability;
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get { return Engine.s_sceneName; } }

        public static void LoadLevel(int index)
        {
            SceneManager.LoadScene(SceneName(index));
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            return SceneManager.LoadSceneAsync(SceneName(index));
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return SceneManager.LoadSceneAsync(name);
        }

        static string SceneName(int index)
        {
            return index >= 0 && index < Engine.SceneNames.Count ? Engine.SceneNames[index] : "#" + index;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url + " (no browser here)");
        }

        // Quits at the end of this frame: OnApplicationQuit is sent and Engine.HasQuit turns true.
        public static void Quit()
        {
            Engine.RequestQuit();
        }
    }
}
