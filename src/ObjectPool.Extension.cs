using UnityEngine;


/// <summary>
/// Extension methods for ObjectPools.
/// </summary>
public static class ObjectPoolUnityExtension
{
	/// <summary>
	/// Objects without a PooledObject are destroyed, so this is usable on any GameObject.
	/// </summary>
	public static void Recycle(this GameObject subject)
	{
        PooledObject pooled = subject.GetComponent<PooledObject>();
        if (pooled) {
			pooled.Recycle();
		}
		else {
			// if we don't have the object was not instantiated by the ObjectPool
			// then just destroy it normally
			GameObject.Destroy(subject);
		}
	}


	public static void RecycleChildren(this GameObject self)
	{
		self.transform.KillChildren();
	}


	public static void RecycleChildren(this Transform self)
	{
		self.KillChildren();
	}
}
