using System;
using UnityEngine;

/// <summary>
/// Base of the game's one-per-game components. Instance finds the live object of type T; when
/// there is none and T carries [Prefab("name")], it is made from that prefab in Resources.
/// HasInstance only looks, it never creates.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                    _instance = CreateFromPrefab();
            }
            return _instance;
        }
    }

    public static T main
    {
        get { return Instance; }
    }

    public static bool HasInstance()
    {
        if (_instance == null)
            _instance = FindObjectOfType<T>();
        return _instance != null;
    }

    private static T CreateFromPrefab()
    {
        var attribute = (SharedCore.PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(SharedCore.PrefabAttribute));
        if (attribute == null)
            return null;
        var prefab = Resources.Load<GameObject>(attribute.Name);
        if (prefab == null)
        {
            Debug.LogError(typeof(T).Name + ": prefab '" + attribute.Name + "' not found in Resources");
            return null;
        }
        var go = Instantiate(prefab);
        go.name = prefab.name;
        return go.GetComponent<T>();
    }

    protected virtual void Awake()
    {
        if (_instance == null)
            _instance = (T)this;
        else if (_instance != this)
            Debug.LogWarning("A second " + typeof(T).Name + " woke on " + name + "; Instance stays on " + _instance.name);
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    public virtual void OnApplicationQuit()
    {
    }
}
