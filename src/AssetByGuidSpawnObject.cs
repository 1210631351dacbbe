/*
 * Instantiates a prefab under a chosen node, either on Start when AutoLoadAndSpawn is set or on
 * demand through LoadAndSpawnObject. LoadAndSpawnObject returns the new instance, or logs an error
 * and returns null when the node or the prefab is unassigned.
 */
using UnityEngine;
using Debug = Log;

public class AssetByGuidSpawnObject : MonoBehaviour
{

	public bool AutoLoadAndSpawn;
	public Transform NodeForObject;

	public bool parentToTransform = true;
	public bool setActiveOnSpawn = true;

	public AssetByGuidBundleReference objectGuid;
	public GameObject TempObjectNotGuid;



	void Start()
	{
		if (AutoLoadAndSpawn)
		{
			AutoLoadAndSpawn = false;
			LoadAndSpawnObject();
		}
	}

	public GameObject LoadAndSpawnObject()
	{
		if (NodeForObject == null)
		{
			Debug.Error("AssetByGuidSpawnObject NodeForObject is null, assign a node/Transform please");
			return null;
		}

		if (TempObjectNotGuid == null)
		{
			Debug.Error("AssetByGuidSpawnObject guid is null, assign a bundle guid please");
			return null;
		}

		var spawned = GameObject.Instantiate(TempObjectNotGuid);

		if (spawned != null)
		{
			// Passing false keeps the clone's local transform values, and the position is then
			// zeroed so the clone sits at the node's origin.
			spawned.transform.SetParent(NodeForObject, false);
			spawned.transform.localPosition = Vector3.zero;
			if (setActiveOnSpawn)
			{
				NodeForObject.gameObject.SetActive(true);
				spawned.SetActive(true);
			}
		}
		else
		{
			Debug.Error("SunshineStreakDialog StreakEventFlavorArea failed to load");
		}

		return spawned;
	}
}
