// Stand-in for UnityEngine's AndroidJavaObject and AndroidJavaClass (Unity engine, not available here): there is no Android here, so every call is logged and gives the type's default.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("No Android: " + m_className + "." + methodName + " not called");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("No Android: " + m_className + "." + fieldName + " not read");
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
