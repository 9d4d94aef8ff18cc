// Stand-in for UnityEngine.SceneManagement's SceneManager and Scene (Unity engine, not available here): one scene at a time; a
// load destroys the old scene's root objects (not those kept with DontDestroyOnLoad) and runs the host's builder for the new one.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get; internal set; }

        // The scene's active root objects, in order of making (kept-alive objects included, as the host shows them).
        public GameObject[] GetRootGameObjects()
        {
            System.Collections.Generic.List<GameObject> roots = new System.Collections.Generic.List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.transform.parent == null)
                    roots.Add(go);
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        // Loaded at the end of this frame.
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }

        // Loaded at the end of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.LoadSceneAsync(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return GetSceneByName(Engine.s_sceneName);
        }

        public static Scene GetSceneByName(string name)
        {
            Scene s = new Scene();
            s.name = name;
            s.isLoaded = name == Engine.s_sceneName && name != "";
            return s;
        }
    }
}
