// Stand-in for UnityEngine's MonoBehaviour (Unity engine, not available here): the game's scripts. The engine calls their
// Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy... (found by name) and runs their coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        // OnEnable has been called and OnDisable not since.
        internal bool m_enabledState;
        internal bool m_started;
        internal bool m_pending;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartNamed(methodName, new object[0]);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartNamed(methodName, new object[] { value });
        }

        Coroutine StartNamed(string methodName, object[] args)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, args.Length);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutines(this, routine, null);
        }

        // Stops the coroutines started with this method name.
        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, null, methodName);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, null, null);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // Awake the first time the object is active in the world, then OnEnable/OnDisable as activity and enabled change;
        // deactivating the object stops its coroutines.
        internal override void Refresh()
        {
            if (m_destroyed)
                return;
            GameObject go = gameObject;
            if (!m_awoken)
            {
                if (!go.IsLive)
                    return;
                if (Engine.Suspended)
                {
                    if (!m_pending)
                    {
                        m_pending = true;
                        Engine.AddPending(this);
                    }
                    return;
                }
                m_awoken = true;
                Engine.Call(this, "Awake");
                if (m_destroyed)
                    return;
            }
            bool want = m_enabled && go.IsLive;
            if (want != m_enabledState)
            {
                m_enabledState = want;
                Engine.Call(this, want ? "OnEnable" : "OnDisable");
            }
            if (!go.activeInHierarchy || go.m_destroying)
                StopAllCoroutines();
        }
    }
}
