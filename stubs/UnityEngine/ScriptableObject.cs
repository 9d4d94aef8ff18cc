// Stand-in for UnityEngine's ScriptableObject (Unity engine, not available here): a data asset, a plain Object here.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
