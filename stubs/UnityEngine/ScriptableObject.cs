// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data object; Instantiate copies its fields.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }
}
