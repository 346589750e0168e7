using UnityEngine;

/// <summary>
/// A singleton that creates its own object when none lives. It shares the storage of
/// SingletonMonoBehaviour&lt;T&gt;, so a manager that lives in the scene is found, not spawned twice.
/// </summary>
public class SingletonSpawningMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
    public static new T Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject();
                go.name = typeof(T).Name;
                // AddComponent runs Awake, which registers the new component.
                _instance = go.AddComponent<T>();
            }
            return _instance;
        }
    }
}
