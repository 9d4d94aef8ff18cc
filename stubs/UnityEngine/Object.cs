// Stand-in for UnityEngine's Object (Unity engine, not available here): names and ids, Unity's null rule (a destroyed object
// equals null), Instantiate, Destroy at the end of the frame, DestroyImmediate, DontDestroyOnLoad and FindObjectOfType.

namespace UnityEngine
{
    public enum HideFlags
    {
        HideAndDontSave = 61,
    }

    public class Object
    {
        static int s_nextId;
        readonly int m_instanceId;
        string m_name = "";
        internal bool m_destroyed;

        public Object()
        {
            m_instanceId = ++s_nextId;
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        public HideFlags hideFlags { get; set; }

        internal virtual string GetName()
        {
            return m_name;
        }

        internal virtual void SetName(string value)
        {
            m_name = value;
        }

        public int GetInstanceID()
        {
            return m_instanceId;
        }

        // Unity's rule: a destroyed object compares equal to null and is false as a bool.
        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
                return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        // The copy keeps its local position, rotation and scale under the new parent.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, position, rotation);
        }

        // Done at the end of the frame; until then the object is still there.
        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        // Only a root GameObject (or a component on one) is kept when another scene loads, as in Unity.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (c != null)
                go = c.gameObject;
            if (go == null)
                return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_dontDestroyOnLoad = true;
        }

        // The first such component on an active object of the loaded world.
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                foreach (Component c in go.m_components)
                {
                    T t = c as T;
                    if (t != null)
                        return t;
                }
            }
            return null;
        }
    }
}
