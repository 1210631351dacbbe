using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Helpers on Unity objects: instantiating under a parent, clearing children, components.
/// </summary>
public static class UnityExtension
{
    /// <summary>
    /// Instantiates the prefab at path in Resources under parent; name, when given, names it.
    /// </summary>
    public static GameObject LoadFromResources(this GameObject parent, string path, string name = null)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            Debug.LogError("No prefab in Resources at " + path);
            return null;
        }
        return LoadFromPrefab(parent, prefab, name);
    }

    /// <summary>
    /// Instantiates the prefab under parent; name, when given, names it.
    /// </summary>
    public static GameObject LoadFromPrefab(this GameObject parent, GameObject prefab, string name = null)
    {
        if (prefab == null)
            return null;
        GameObject instance = InstantiateChild(parent, prefab);
        instance.name = string.IsNullOrEmpty(name) ? prefab.name : name;
        return instance;
    }

    public static GameObject LoadFromPrefab(this Transform parent, GameObject prefab, string name = null)
    {
        return parent.gameObject.LoadFromPrefab(prefab, name);
    }

    public static GameObject InstantiateChild(GameObject parent, GameObject prefab, bool worldPositionStays = false, bool active = true)
    {
        GameObject instance = Object.Instantiate(prefab, parent.transform, worldPositionStays);
        instance.SetActive(active);
        return instance;
    }

    public static void KillChildren(this Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
            Object.Destroy(parent.GetChild(i).gameObject);
    }

    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        T component = gameObject.GetComponent<T>();
        return component != null ? component : gameObject.AddComponent<T>();
    }

    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
        return component.gameObject.GetOrAddComponent<T>();
    }

    /// <summary>
    /// The first T on this object or a parent, active or not.
    /// </summary>
    public static T GetComponentInParentIncludeInactive<T>(this Component component) where T : Component
    {
        for (Transform current = component.transform; current != null; current = current.parent)
        {
            T found = current.GetComponent<T>();
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// Turns the animator on and plays the state.
    /// </summary>
    public static void EnableAndPlay(this Animator animator, string stateName)
    {
        animator.enabled = true;
        animator.Play(stateName);
    }

    /// <summary>
    /// True while the animator's current state has not played through, or it is changing state.
    /// </summary>
    public static bool isPlaying(this Animator animator)
    {
        return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f || animator.IsInTransition(0);
    }

    public static void OnClickInvoke(this UnityEngine.UI.Button button)
    {
        button.onClick.Invoke();
    }

    /// <summary>
    /// Component-wise a / b.
    /// </summary>
    public static Vector3 Divide(this Vector3 a, Vector3 b)
    {
        return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    /// <summary>
    /// Adds a listener at run time (persistent listeners are otherwise set in the editor).
    /// </summary>
    public static void AddPersistentListener(this UnityEvent unityEvent, UnityAction call)
    {
        unityEvent.AddListener(call);
    }
}
