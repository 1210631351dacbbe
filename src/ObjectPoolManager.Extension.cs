/*
 * Adds helpers that retrieve pooled instances through the ObjectPoolManager singleton, keyed by
 * prefab or prefab name, and optionally parent, position, layer and scale them. The
 * GameObject-and-prefab overloads build on one another, and the Transform overloads forward to the
 * GameObject ones.
 */
using UnityEngine;

/// <summary>
/// Extension methods for ObjectPools.
/// </summary>
public static class ObjectPoolManagerExtension
{

	/// <summary>
	/// Added component helper to make life easier when getting a pooled component needed OnRetrieve/OnRecycle events and has children.
	/// i.e., we need to add Pooled Children again whenever we add a component after game play has begun (when the pooled object is retrieved).
	/// </summary>
	public static T AddPooledComponent<T> (this GameObject go) where T : Component
	{
		// The component is added before the refresh so the refresh can include it.
		var t = go.AddComponent<T>();

        PooledObject po = go.GetComponent<PooledObject>();
        if (po) {
			// Only objects that already carry a PooledObject are refreshed; others just get the
			// component.
			po.RefreshPooledChildren();
		}
		return t;
	}

    public static GameObject Retrieve(this GameObject prefab)
	{
		// GetPool creates and fills a pool under the prefab's name when none exists.
		return ObjectPoolManager.Instance.GetPool(prefab).Retrieve();
	}
	public static GameObject Retrieve(string prefabName)
	{
		// The name only finds a pool that is already registered; none is created.
		return ObjectPoolManager.Instance.GetPool(prefabName).Retrieve();
	}
    public static GameObject Retrieve(this GameObject parent, GameObject prefab, string layerName = "")
    {
        GameObject go = Retrieve(prefab);

        if (go != null) {
            // worldPositionStays false keeps the instance's local transform, placing it relative
            // to the new parent.
            go.transform.SetParent(parent.transform, false);
            // An empty layerName, the default, leaves the layer as it is.
            if (layerName != string.Empty) {
                go.layer = LayerMask.NameToLayer(layerName);
            }
        }

		return go;
    }

    public static GameObject Retrieve(this GameObject parent, GameObject prefab, Vector3 position, string layerName = "")
    {
        GameObject go = Retrieve(parent, prefab, layerName);
        if (go != null) {
            // The world position is set after parenting, so it is not offset by the parent.
            go.transform.position = position;
        }
        return go;
    }

    public static GameObject Retrieve(this Transform parent, GameObject prefab, string layerName = "")
    {
        return Retrieve(parent.gameObject, prefab, layerName);
    }

    public static GameObject Retrieve(this Transform parent, GameObject prefab, Vector3 position, string layerName = "")
    {
        return Retrieve(parent.gameObject, prefab, position, layerName);
    }

    public static GameObject Retrieve(this Transform parent, GameObject prefab, Vector3 position, float scaleBy, string layerName = "")
    {
        GameObject go = Retrieve(parent.gameObject, prefab, position, layerName);
        // Scales the current local scale, so a (1,1,1) scale with scaleBy 2 becomes (2,2,2).
        go.transform.localScale *= scaleBy;
        return go;
    }

    public static GameObject Retrieve(this GameObject parent, string prefab, string layerName = "")
    {
        GameObject go = Retrieve(prefab);
        go.transform.SetParent(parent.transform, false);
        if (layerName != string.Empty) {
            go.layer = LayerMask.NameToLayer(layerName);
        }

        return go;
    }

    public static GameObject Retrieve(this GameObject parent, string prefab, Vector3 position, string layerName = "")
    {
        GameObject go = Retrieve(parent, prefab, layerName);
        if (go != null) {
            go.transform.position = position;
        }
        return go;
    }

    public static GameObject Retrieve(this Transform parent, string prefab, string layerName = "")
    {
        return Retrieve(parent.gameObject, prefab, layerName);
    }

    public static GameObject Retrieve(this Transform parent, string prefab, Vector3 position, string layerName = "")
    {
        return Retrieve(parent.gameObject, prefab, position, layerName);
    }

    public static GameObject Retrieve(this Transform parent, string prefab, Vector3 position, float scaleBy, string layerName = "")
    {
        GameObject go = Retrieve(parent.gameObject, prefab, position, layerName);
        go.transform.localScale *= scaleBy;
        return go;
    }
}
