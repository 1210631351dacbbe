/*
 * Places an instance of prefab under target, either from a pool via Retrieve or as a new instance
 * via LoadFromPrefab, and keeps the latest one in result. Messenger messages can spawn, despawn,
 * or do either based on a bool, and listeners are registered only while enabled. Despawning
 * detaches the instance, stops its particle systems and recycles it, after DespawnFromMessageTime
 * seconds when that is positive. onUnParent receives instances handed off by UnparentRecentObject.
 */
using System;
using UnityEngine;
using System.Collections;
using SharedCore;

public class SpawnEffect : MonoBehaviour
{
    public GameObject prefab;
    public Transform target;
    public Vector3 localOffset;
    /// <summary>
    /// Only the most recent spawn is tracked; spawning again replaces it without despawning the
    /// previous one.
    /// </summary>
    private GameObject result;
    public Action<GameObject> onUnParent;

    public string SpawnMessage;
    public string DespawnMessage;
    public string SpawnOrDespawnMessage;
    public float DespawnFromMessageTime;
    public bool preserveWorldScale = true;

    private void OnEnable()
    {
        if (!String.IsNullOrEmpty(this.DespawnMessage))
        {
            Messenger.AddListener(this.DespawnMessage, DespawnEventListener);
        }
        if (!String.IsNullOrEmpty(this.SpawnMessage))
        {
            Messenger.AddListener(this.SpawnMessage, SpawnEventListener);
        }
        if (!String.IsNullOrEmpty(this.SpawnOrDespawnMessage))
        {
            Messenger.AddListener<bool>(this.SpawnOrDespawnMessage, SpawnOrDespawnEventListener);
        }
    }

    private void OnDisable()
    {
        if (!String.IsNullOrEmpty(this.DespawnMessage))
        {
            Messenger.RemoveListener(this.DespawnMessage, DespawnEventListener);
        }
        if (!String.IsNullOrEmpty(this.SpawnMessage))
        {
            Messenger.RemoveListener(this.SpawnMessage, SpawnEventListener);
        }
        if (!String.IsNullOrEmpty(this.SpawnOrDespawnMessage))
        {
            Messenger.RemoveListener<bool>(this.SpawnOrDespawnMessage, SpawnOrDespawnEventListener);
        }
    }

    private void SpawnEventListener()
    {
        this.PoolRetrieveEvent();
    }

    private void DespawnEventListener()
    {
        this.UnparentAndRecycleRecentObject(this.DespawnFromMessageTime);
    }

    private void SpawnOrDespawnEventListener(bool result)
    {
        if (result)
        {
            this.SpawnEventListener();
        }
        else
        {
            this.DespawnEventListener();
        }
    }

    public void PoolRetrieveEvent()
    {
        result = target.Retrieve(prefab);

        if (preserveWorldScale)
        result.transform.localScale = result.transform.localScale.Divide(target.lossyScale);
    	// The offset is added to whatever local position the instance already has.
    	result.transform.localPosition+=localOffset;
    }

    /// <summary>
    /// Same steps as PoolRetrieveEvent, but returns the instance.
    /// </summary>
    public GameObject PoolRetrieve()
    {
        result = target.Retrieve(prefab);

        if (preserveWorldScale)
            result.transform.localScale = result.transform.localScale.Divide(target.lossyScale);
        result.transform.localPosition += localOffset;
        return result;
    }

    public void InstantiateEvent()
    {
        result = target.LoadFromPrefab(prefab);

        if (preserveWorldScale)
            result.transform.localScale = result.transform.localScale.Divide(target.lossyScale);

        result.transform.localPosition += localOffset;
    }

    public GameObject Instantiate()
    {
        result = target.LoadFromPrefab(prefab);

        if (preserveWorldScale)
            result.transform.localScale = result.transform.localScale.Divide(target.lossyScale);

        result.transform.localPosition += localOffset;
        return result;
    }

    public void UnparentRecentObject()
    {
        if (result)
        {
            // Detaching means the instance no longer follows target.
            result.transform.parent = null;

            ParticleSystem[] systems = result.GetComponentsInChildren<ParticleSystem>();
            foreach (var t in systems)
            {
                // Stop lets particles already emitted finish rather than removing them.
                t.Stop();
            }

            var r = result;
            // Clearing result before the callback hands the instance to onUnParent; this component
            // no longer recycles it.
            result = null;
            if (this.onUnParent != null)
            {
                this.onUnParent.Invoke(r);
            }
        }
    }

    public void RecycleRecentObject(float delay = 0f)
    {
        if (result)
        {
            StartCoroutine(this.RecycleObjectCoroutine(result, delay));
        }
    }

    public void UnparentAndRecycleRecentObject(float delay = 0f)
    {
        if (result)
        {
            result.transform.parent = null;

            ParticleSystem[] systems = result.GetComponentsInChildren<ParticleSystem>();
            foreach (var t in systems)
            {
                t.Stop();
            }

            // A positive delay recycles through a coroutine; zero or less recycles at once.
            if (delay > 0)
            {
                StartCoroutine(this.RecycleObjectCoroutine(result, delay));
            }
            else
            {
                this.RecycleObject(result);
            }
        }
    }

    /// <summary>
    /// Runs on this component, so it ends early if this GameObject is deactivated or destroyed
    /// before the delay passes.
    /// </summary>
    private IEnumerator RecycleObjectCoroutine(GameObject target, float delay = 0f)
    {
        // result is cleared before waiting, so a spawn during the delay is tracked normally and is
        // not recycled with this one.
        result = null;
        yield return new WaitForSeconds(delay);
        this.RecycleObject(target);
    }
    private void RecycleObject(GameObject target)
    {
        target.Recycle();
        // Clears result only if it still points at the recycled object, leaving any newer spawn in
        // place.
        if (result == target)
            result = null;
    }

}
