using UnityEngine;

/// <summary>
/// Base of the scene's managers: Awake registers the object, and Instance is that live object
/// (null once it is destroyed).
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static T Instance
    {
        get { return _instance; }
    }

    public static bool Exists
    {
        get { return _instance != null; }
    }

    protected virtual void Awake()
    {
        _instance = this as T;
    }
}
