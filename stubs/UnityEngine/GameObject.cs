// Stand-in for UnityEngine's GameObject (Unity engine, not available here): a named, tagged node of the hierarchy that holds
// components; activation runs the MonoBehaviour life cycle; Find looks among the active objects of the loaded world.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        // Set on the root of a prefab asset built by the host: never awake, never part of the world.
        internal bool m_isAsset;
        internal bool m_destroying;

        public GameObject() : this("New Game Object")
        {
        }

        // With typeof(RectTransform) among the components the object gets a RectTransform instead of a Transform.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.Register(this);
            m_transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(m_transform);
            foreach (Type t in components)
                AddComponent(t);
        }

        /// <summary>
        /// Any string is taken as a tag in this stub, unlike Unity, which throws when a tag that is
        /// not defined in the Tag Manager is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_activeSelf)
                        return false;
                }
                return true;
            }
        }

        internal bool IsAsset { get { return m_transform.root.gameObject.m_isAsset; } }

        // Part of the running world: active, not a prefab asset, not destroyed.
        internal bool IsLive { get { return !m_destroyed && !m_destroying && activeInHierarchy && !IsAsset; } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            m_activeSelf = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_transform is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    rt.TakeOver(m_transform);
                    m_transform.m_destroyed = true;
                    m_components[0] = rt;
                    rt.m_gameObject = this;
                    m_transform = rt;
                }
                return componentType.IsInstanceOfType(m_transform) ? m_transform : null;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            c.Refresh();
            return c;
        }

        void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.Register(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T)
                    list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        // Depth first, this object first; only objects active in the hierarchy are searched, as in Unity.
        public T GetComponentInChildren<T>()
        {
            foreach (GameObject go in Tree())
            {
                if (!go.activeInHierarchy)
                    continue;
                T t = go.GetComponent<T>();
                if (t != null)
                    return t;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            foreach (GameObject go in Tree())
            {
                if (go.activeInHierarchy)
                    list.AddRange(go.GetComponents<T>());
            }
            return list.ToArray();
        }

        // This object and all below it, inactive ones included, depth first.
        internal List<GameObject> Tree()
        {
            List<GameObject> list = new List<GameObject>();
            AddTree(m_transform, list);
            return list;
        }

        static void AddTree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.m_children)
                AddTree(child, list);
        }

        // A name, or a path "a/b/c" (a leading "/" means a root object); only active objects are found.
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name != first || (rooted && go.transform.parent != null))
                    continue;
                if (slash < 0)
                    return go;
                Transform t = go.transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here (and so null from
        /// FindGameObjectWithTag), unlike Unity, where both methods throw for such a tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.tag == tag)
                    list.Add(go);
            }
            return list.ToArray();
        }
    }
}
