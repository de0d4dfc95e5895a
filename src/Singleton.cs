using UnityEngine;

/// <summary>
/// Finds the scene's one T on first use and keeps it; a kept object that was destroyed is found
/// again.
/// </summary>
public static class Singleton<T> where T : Object
{
    static T _instance;

    public static T instance
    {
        get
        {
            if (!_instance)
            {
                _instance = Object.FindObjectOfType<T>();
            }
            return _instance;
        }
    }
}

public class BaseSingleton<T> : MonoBehaviour where T : BaseSingleton<T>
{
    public static T instance;

    public virtual void Awake()
    {
        instance = (T)this;
    }
}
