/*
 * Declares retrieve and recycle hooks for pooled-object components.
 */
using UnityEngine;

public abstract class PooledComponentInterface : MonoBehaviour
{
	public abstract void OnRetrieve();
	public abstract void OnRecycle();
}
