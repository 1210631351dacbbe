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
    /// Instantiates the prefab under parent, active as the prefab is (a dialog panel's prefab is kept
    /// disabled, so its Awake waits until it is registered and shown); name, when given, names it.
    /// </summary>
    public static GameObject LoadFromPrefab(this GameObject parent, GameObject prefab, string name = null)
    {
        if (prefab == null)
            return null;
        GameObject instance = InstantiateChild(parent, prefab, setChildActive: false);
        instance.name = string.IsNullOrEmpty(name) ? prefab.name : name;
        return instance;
    }

    public static GameObject LoadFromPrefab(this Transform parent, GameObject prefab, string name = null)
    {
        return parent.gameObject.LoadFromPrefab(prefab, name);
    }

    /// <summary>
    /// Instantiates prefab under parent (local values kept). preDisablePrefab makes it inactive before its Awake runs,
    /// setChildActive turns it on after; useParentLayer gives the whole copy the parent's layer, resetLocalPosition
    /// puts it on the parent's origin.
    /// </summary>
    public static GameObject InstantiateChild(this GameObject parent, GameObject prefab, bool preDisablePrefab = false,
        bool setChildActive = true, bool useParentLayer = false, bool resetLocalPosition = false)
    {
        bool prefabActive = prefab.activeSelf;
        if (preDisablePrefab)
            prefab.SetActive(false);
        GameObject instance = Object.Instantiate(prefab, parent.transform, false);
        if (preDisablePrefab)
            prefab.SetActive(prefabActive);
        if (useParentLayer)
            instance.SetLayerRecursively(parent.layer);
        if (resetLocalPosition)
            instance.transform.localPosition = Vector3.zero;
        if (setChildActive)
            instance.SetActive(true);
        return instance;
    }

    public static GameObject InstantiateChild(this Transform parent, GameObject prefab, bool preDisablePrefab = false,
        bool setChildActive = true, bool useParentLayer = false, bool resetLocalPosition = false)
    {
        return parent.gameObject.InstantiateChild(prefab, preDisablePrefab, setChildActive, useParentLayer, resetLocalPosition);
    }

    /// <summary>
    /// The first descendant (depth first, self excluded) of that name, or null.
    /// </summary>
    public static Transform FindDeep(this Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name)
                return child;
            Transform found = child.FindDeep(name);
            if (found != null)
                return found;
        }
        return null;
    }

    public static GameObject FindDeep(this GameObject parent, string name)
    {
        Transform found = parent.transform.FindDeep(name);
        return found != null ? found.gameObject : null;
    }

    public static void SetLayerRecursively(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        foreach (Transform child in gameObject.transform)
            child.gameObject.SetLayerRecursively(layer);
    }

    public static void SetLayerRecursively(this GameObject gameObject, string layerName)
    {
        gameObject.SetLayerRecursively(LayerMask.NameToLayer(layerName));
    }

    public static void SetPositionZ(this Transform transform, float z)
    {
        Vector3 position = transform.position;
        position.z = z;
        transform.position = position;
    }

    public static void KillChildren(this Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
            Object.Destroy(parent.GetChild(i).gameObject);
    }

    public static void KillChildren(this GameObject parent)
    {
        parent.transform.KillChildren();
    }

    public static void DestroyChildren(this Transform parent)
    {
        parent.KillChildren();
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

    public static void EnableAndSetTrigger(this Animator animator, string name)
    {
        animator.enabled = true;
        animator.SetTrigger(name);
    }

    public static void EnableAndSetInteger(this Animator animator, string name, int value)
    {
        animator.enabled = true;
        animator.SetInteger(name, value);
    }

    /// <summary>
    /// Sets the toggle without calling its listeners.
    /// </summary>
    public static void Set(this UnityEngine.UI.Toggle toggle, bool value)
    {
        UnityEngine.UI.Toggle.ToggleEvent listeners = toggle.onValueChanged;
        toggle.onValueChanged = new UnityEngine.UI.Toggle.ToggleEvent();
        toggle.isOn = value;
        toggle.onValueChanged = listeners;
    }

    /// <summary>
    /// The vertical normalized position that puts the target's centre in the middle of the view (1 is the top).
    /// </summary>
    public static float GetScrollPosForTargetCenter(this UnityEngine.UI.ScrollRect scrollRect, RectTransform target)
    {
        RectTransform content = scrollRect.content;
        float scrollable = content.rect.height - ViewRect(scrollRect).rect.height;
        if (scrollable <= 0f)
            return 1f;
        float targetY = content.InverseTransformPoint(target.TransformPoint(target.rect.center)).y;
        float fromTop = content.rect.yMax - targetY - ViewRect(scrollRect).rect.height / 2f;
        return 1f - fromTop / scrollable;
    }

    public static void ScrollToCenter(this UnityEngine.UI.ScrollRect scrollRect, RectTransform target)
    {
        scrollRect.verticalNormalizedPosition = scrollRect.GetScrollPosForTargetCenter(target);
    }

    /// <summary>
    /// Scrolls to the top, or so that the target's top edge is at the top of the view.
    /// </summary>
    public static void ScrollToTop(this UnityEngine.UI.ScrollRect scrollRect, RectTransform target = null)
    {
        RectTransform content = scrollRect.content;
        float scrollable = content.rect.height - ViewRect(scrollRect).rect.height;
        if (target == null || scrollable <= 0f)
        {
            scrollRect.verticalNormalizedPosition = 1f;
            return;
        }
        float targetTop = content.InverseTransformPoint(target.TransformPoint(new Vector3(0f, target.rect.yMax))).y;
        scrollRect.verticalNormalizedPosition = Mathf.Clamp01(1f - (content.rect.yMax - targetTop) / scrollable);
    }

    private static RectTransform ViewRect(UnityEngine.UI.ScrollRect scrollRect)
    {
        return scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)scrollRect.transform;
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
