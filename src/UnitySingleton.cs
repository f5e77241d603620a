using UnityEngine;

/// <summary>
/// Instance is the one that registered itself in Awake; without one, a new GameObject is made for it.
/// </summary>
public class UnitySingleton<T> : MonoBehaviour where T : UnitySingleton<T>, new()
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        instance = (T)this;
    }
}
