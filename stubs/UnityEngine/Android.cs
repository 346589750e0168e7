// Stand-in for Unity's Java bridge (UnityEngine): AndroidJavaObject, AndroidJavaClass. No Java is here:
// each call is logged and answers default(T); a static field of an object type is a stand-in object
// named after it, so calls on it are logged too.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string _name;

        internal AndroidJavaObject(string name)
        {
            _name = name;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject " + _name + "." + methodName + "(" + string.Join(", ", args) + ") called; no Java here");
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("AndroidJavaObject " + _name + "." + fieldName + " read; no Java here");
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(_name + "." + fieldName);
            }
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
