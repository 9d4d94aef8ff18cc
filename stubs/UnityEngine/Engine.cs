// Stand-in for Unity's player loop (Unity engine, not available here): the host's frames of fixed 1/60 s game time, the
// MonoBehaviour life cycle in Unity's order, coroutines, mouse clicks on 2D colliders, end-of-frame destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives a simulated world frame by frame: Step advances a frame counter and fixed game time,
    /// walks the registered scripts for Start, Update and LateUpdate, and resumes the coroutines
    /// whose wait is over. At the end of each frame it empties the destroy queue, finishes load
    /// operations that are due, swaps scenes and handles a requested quit. Scripts put on the
    /// pending list while the Suspend count is above zero are refreshed together once Resume brings
    /// it back to zero, which is why scene and prefab builders run between Suspend and Resume. A
    /// destroyed object is flagged at once but leaves the engine's lists only at the end of
    /// EndOfFrame.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Game time always advances by exactly this much per frame, whatever the wall-clock time;
        /// Unity's frame time varies from frame to frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        // Raised once a frame after Update and the coroutines, before LateUpdate (DOTween runs its tweens here).
        public static event Action FrameUpdate;

        // Build index -> scene name, and scene name -> code that builds the scene's objects.
        public static readonly List<string> SceneNames = new List<string>();
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

        // Every exception the game's code threw into the engine since Reset (each is also logged, as Unity does).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Set once OnApplicationQuit has been sent (Quit, or Application.Quit at the end of a frame).
        public static bool HasQuit { get; private set; }

        internal static int s_frame;
        internal static double s_time;
        // Frames since the process started: not cleared by Reset, as the game's statics are not.
        internal static long s_allFrames;
        internal static string s_sceneName = "";

        static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
        static readonly List<MonoBehaviour> s_pending = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int s_suspend;
        static string s_sceneToLoad;
        static bool s_quitRequested;
        static bool s_inEndOfFrame;
        static GameObject s_mouseTarget;

        // A new world: every object is gone (without callbacks), scenes, prefabs and time are cleared, PlayerPrefs are read again.
        public static void Reset()
        {
            foreach (GameObject go in s_gameObjects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components)
                    c.m_destroyed = true;
            }
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_operations.Clear();
            s_pending.Clear();
            s_suspend = 0;
            s_frame = 0;
            s_time = 0;
            s_sceneName = "";
            s_sceneToLoad = null;
            s_quitRequested = false;
            s_mouseTarget = null;
            HasQuit = false;
            SceneNames.Clear();
            SceneBuilders.Clear();
            Exceptions.Clear();
            Resources.Clear();
            Input.Clear();
            Application.s_reachability = null;
            DG.Tweening.DOTween.KillAll();
            PlayerPrefs.Load();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
                Step();
        }

        // One frame: Start, mouse events, Update, coroutines, FrameUpdate, LateUpdate, end-of-frame coroutines, then destroys,
        // finished loads and scene changes.
        public static void Step()
        {
            s_frame++;
            s_allFrames++;
            s_time = s_frame * (double)FrameTime;
            RunStarts();
            DispatchMouse();
            // No FixedUpdate pass and no physics step run here, unlike Unity, which calls
            // FixedUpdate on its fixed timestep before Update.
            RunBehaviours("Update");
            RunCoroutines(false);
            RaiseFrameUpdate();
            RunBehaviours("LateUpdate");
            s_inEndOfFrame = true;
            RunCoroutines(true);
            EndOfFrame();
            s_inEndOfFrame = false;
            Input.EndFrame();
        }

        // Sends OnApplicationQuit to the live scripts and saves PlayerPrefs.
        public static void Quit()
        {
            if (HasQuit)
                return;
            HasQuit = true;
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_destroyed && mb.m_awoken && mb.gameObject.IsLive)
                    Call(mb, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        // Builds a prefab asset: the objects made by build never wake (no Awake, no Update), stay out of the world's searches
        // and survive scene loads; Instantiate makes live copies of them.
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            Suspend();
            try
            {
                GameObject root = build();
                root.transform.SetParent(null, false);
                root.m_isAsset = true;
                return root;
            }
            finally
            {
                Resume();
            }
        }

        internal static void Register(GameObject go)
        {
            s_gameObjects.Add(go);
        }

        internal static void Register(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                s_behaviours.Add(mb);
        }

        // The objects of the running world (active, not assets, not destroyed), in order of making.
        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < s_gameObjects.Count; i++)
            {
                if (s_gameObjects[i].IsLive)
                    yield return s_gameObjects[i];
            }
        }

        // While suspended (scene building, Instantiate, prefab building) new scripts wait to wake until all is in place.
        internal static bool Suspended { get { return s_suspend > 0; } }

        internal static void Suspend()
        {
            s_suspend++;
        }

        internal static void Resume()
        {
            s_suspend--;
            if (s_suspend > 0)
                return;
            MonoBehaviour[] batch = s_pending.ToArray();
            s_pending.Clear();
            foreach (MonoBehaviour mb in batch)
            {
                mb.m_pending = false;
                mb.Refresh();
            }
        }

        internal static void AddPending(MonoBehaviour mb)
        {
            s_pending.Add(mb);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (GameObject g in go.Tree())
            {
                foreach (Component c in g.m_components.ToArray())
                    c.Refresh();
            }
        }

        static void RunStarts()
        {
            for (int i = 0; i < s_behaviours.Count; i++)
            {
                MonoBehaviour mb = s_behaviours[i];
                if (mb.m_started || !mb.m_enabledState || mb.m_destroyed)
                    continue;
                mb.m_started = true;
                Call(mb, "Start");
            }
        }

        // Scripts made during this pass wait for the next frame.
        static void RunBehaviours(string message)
        {
            int n = s_behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = s_behaviours[i];
                if (mb.m_started && mb.m_enabledState && !mb.m_destroyed)
                    Call(mb, message);
            }
        }

        static void RaiseFrameUpdate()
        {
            if (FrameUpdate == null)
                return;
            foreach (Action a in FrameUpdate.GetInvocationList())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // Calls a message method (Awake, Update, OnMouseDown...) if the script's class has one; an exception is logged.
        internal static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, 0);
            if (m == null)
                return;
            try
            {
                m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // A method of the script's class or its bases (private ones too) by name and number of parameters.
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            (Type, string, int) key = (type, name, parameters);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_methods[key] = found;
            return found;
        }

        // ---- coroutines ----

        // Runs the routine at once up to its first yield, as Unity does.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (!owner.gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (co.m_owner != owner)
                    continue;
                if ((routine == null || co.m_routine == routine) && (methodName == null || co.m_methodName == methodName))
                    co.m_finished = true;
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_finished)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_finished = true;
                    return;
                }
                if (co.m_finished)
                    return;
                if (!more)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0)
                        co.m_finished = true;
                    continue;
                }
                IEnumerator nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                Wait(co, top.Current);
                return;
            }
        }

        // Anything a coroutine yields that is not known here (null, 0, a texture...) waits for the next frame.
        static void Wait(Coroutine co, object y)
        {
            co.m_waitFor = y;
            co.m_readyFrame = s_frame + 1;
            WaitForSeconds seconds = y as WaitForSeconds;
            if (seconds != null)
                co.m_resumeTime = s_time + seconds.m_seconds;
            if (y is WaitForEndOfFrame && !s_inEndOfFrame)
                co.m_readyFrame = s_frame;
        }

        static bool IsReady(Coroutine co, bool endOfFrame)
        {
            if (s_frame < co.m_readyFrame)
                return false;
            object y = co.m_waitFor;
            if (y is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame)
                return false;
            if (y is WaitForSeconds)
                return s_time >= co.m_resumeTime - 1e-6;
            AsyncOperation op = y as AsyncOperation;
            if (op != null)
                return op.isDone;
            Coroutine other = y as Coroutine;
            if (other != null)
                return other.m_finished;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            int n = s_coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = s_coroutines[i];
                if (!co.m_finished && IsReady(co, endOfFrame))
                {
                    co.m_waitFor = null;
                    Advance(co);
                }
            }
        }

        // ---- mouse ----

        // OnMouseDown goes to the scripts of the object whose BoxCollider2D is under the mouse (the nearest one);
        // OnMouseUp to the object that got OnMouseDown.
        static void DispatchMouse()
        {
            // Only OnMouseDown and OnMouseUp are sent; Unity also sends OnMouseDrag, OnMouseEnter,
            // OnMouseOver, OnMouseExit and OnMouseUpAsButton.
            if (Input.GetMouseButtonDown(0))
            {
                s_mouseTarget = ObjectUnderMouse();
                if (s_mouseTarget != null)
                    SendMessage(s_mouseTarget, "OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0))
            {
                GameObject target = s_mouseTarget;
                s_mouseTarget = null;
                if (target != null && target.IsLive)
                    SendMessage(target, "OnMouseUp");
            }
        }

        /// <summary>
        /// The target is found by testing every live, enabled BoxCollider2D against the camera's
        /// world point and keeping the one with the smallest z, not by a physics raycast as in
        /// Unity, so no other kind of collider can receive the mouse.
        /// </summary>
        static GameObject ObjectUnderMouse()
        {
            Camera cam = Camera.main;
            if (cam == null)
                return null;
            Vector3 world = cam.ScreenToWorldPoint(Input.mousePosition);
            GameObject best = null;
            float bestZ = 0f;
            foreach (GameObject go in LiveObjects())
            {
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                if (box == null || !box.enabled || !box.Contains(world))
                    continue;
                float z = go.transform.position.z;
                if (best == null || z < bestZ)
                {
                    best = go;
                    bestZ = z;
                }
            }
            return best;
        }

        static void SendMessage(GameObject go, string message)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_destroyed)
                    Call(mb, message);
            }
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed)
                return;
            if (IsAssetPart(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (!s_destroyQueue.Contains(obj))
                s_destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed)
                return;
            if (IsAssetPart(obj))
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
                DestroyGameObject(go);
            else if (c is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (c != null)
                DestroyComponent(c);
            else
                obj.m_destroyed = true;
        }

        static bool IsAssetPart(Object obj)
        {
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (c != null)
                go = c.gameObject;
            return go != null && go.IsAsset;
        }

        // OnDisable for the whole hierarchy, then OnDestroy for the scripts that woke; then all of it is gone.
        static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroying)
                return;
            List<GameObject> tree = go.Tree();
            foreach (GameObject g in tree)
                g.m_destroying = true;
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_components.ToArray())
                    c.Refresh();
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.m_awoken)
                        Call(mb, "OnDestroy");
                }
            }
            go.transform.Detach();
            foreach (GameObject g in tree)
            {
                g.m_destroyed = true;
                foreach (Component c in g.m_components)
                    c.m_destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                if (mb.m_enabledState)
                {
                    mb.m_enabledState = false;
                    Call(mb, "OnDisable");
                }
                if (mb.m_awoken)
                    Call(mb, "OnDestroy");
            }
            c.gameObject.m_components.Remove(c);
            c.m_destroyed = true;
        }

        static void ProcessDestroyQueue()
        {
            while (s_destroyQueue.Count > 0)
            {
                Object[] batch = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object o in batch)
                    DestroyNow(o);
            }
        }

        // ---- end of frame, scenes ----

        static void EndOfFrame()
        {
            ProcessDestroyQueue();
            foreach (AsyncOperation op in s_operations.ToArray())
            {
                if (op.m_readyFrame > s_frame)
                    continue;
                s_operations.Remove(op);
                op.Finish();
                ProcessDestroyQueue();
            }
            if (s_sceneToLoad != null)
            {
                string name = s_sceneToLoad;
                s_sceneToLoad = null;
                LoadSceneNow(name);
                ProcessDestroyQueue();
            }
            if (s_quitRequested)
            {
                s_quitRequested = false;
                Quit();
            }
            s_gameObjects.RemoveAll(go => go.m_destroyed);
            s_behaviours.RemoveAll(mb => mb.m_destroyed);
            s_coroutines.RemoveAll(co => co.m_finished);
        }

        internal static void RequestQuit()
        {
            s_quitRequested = true;
        }

        internal static bool HasScene(string name)
        {
            if (name != null && SceneBuilders.ContainsKey(name))
                return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        // Loaded at the end of this frame.
        internal static void LoadScene(string name)
        {
            if (HasScene(name))
                s_sceneToLoad = name;
        }

        // Loaded at the end of the next frame; the operation is done from then on.
        internal static AsyncOperation LoadSceneAsync(string name)
        {
            if (!HasScene(name))
                return null;
            AsyncOperation op = new AsyncOperation();
            op.m_readyFrame = s_frame + 1;
            op.m_onDone = () => LoadSceneNow(name);
            s_operations.Add(op);
            return op;
        }

        // Done at the end of this frame.
        internal static ResourceRequest LoadAsync(Object asset)
        {
            ResourceRequest op = new ResourceRequest();
            op.m_asset = asset;
            op.m_readyFrame = s_frame;
            s_operations.Add(op);
            return op;
        }

        // Destroys every root object not kept with DontDestroyOnLoad (or HideAndDontSave), then builds the new scene.
        static void LoadSceneNow(string name)
        {
            ProcessDestroyQueue();
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (go.m_destroyed || go.transform.parent != null || go.m_isAsset || go.m_dontDestroyOnLoad
                    || go.hideFlags == HideFlags.HideAndDontSave)
                    continue;
                DestroyGameObject(go);
            }
            s_sceneName = name;
            Suspend();
            try
            {
                SceneBuilders[name]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Resume();
            }
        }
    }
}
