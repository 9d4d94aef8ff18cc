// Stand-in for UnityEngine's Component and Behaviour (Unity engine, not available here): a part of a GameObject; a Behaviour
// can be switched off with enabled.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        internal override string GetName()
        {
            return ReferenceEquals(m_gameObject, null) ? base.GetName() : m_gameObject.name;
        }

        internal override void SetName(string value)
        {
            if (ReferenceEquals(m_gameObject, null))
                base.SetName(value);
            else
                m_gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }

        // Brings the life cycle up to date after a change of activity (MonoBehaviour).
        internal virtual void Refresh()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        // Turning a MonoBehaviour off calls its OnDisable and stops its Update (its coroutines go on, as in Unity).
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                Refresh();
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }
    }
}
