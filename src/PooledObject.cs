using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks an instance made by an ObjectPool: it waits inactive under the pool until retrieved, and goes back there when
/// recycled. Its PooledComponentInterface children hear both moments.
/// </summary>
public class PooledObject : MonoBehaviour
{
    private ObjectPool _parentPool;
    private readonly List<PooledComponentInterface> _pooledChildren = new List<PooledComponentInterface>();

    public bool Active { get; private set; }

    public void Initialize(ObjectPool pool)
    {
        _parentPool = pool;
        Active = false;
        gameObject.SetActive(false);
        transform.SetParent(pool.transform, false);
        RefreshPooledChildren();
    }

    public void RefreshPooledChildren()
    {
        _pooledChildren.Clear();
        _pooledChildren.AddRange(GetComponentsInChildren<PooledComponentInterface>(true));
    }

    public void Retrieve()
    {
        Active = true;
        if (_parentPool != null)
        {
            _parentPool.ActiveCount++;
            transform.localPosition = _parentPool.LocalPosition;
            transform.localRotation = _parentPool.LocalRotation;
            transform.localScale = _parentPool.LocalScale;
        }
        gameObject.SetActive(true);
        foreach (PooledComponentInterface child in _pooledChildren)
            child.OnRetrieve();
    }

    /// <summary>
    /// Returns the instance to its pool; one whose pool was torn down is destroyed.
    /// </summary>
    public void Recycle()
    {
        if (!Active)
            return;
        Active = false;
        foreach (PooledComponentInterface child in _pooledChildren)
            child.OnRecycle();
        if (_parentPool == null)
        {
            Destroy(gameObject);
            return;
        }
        _parentPool.ActiveCount--;
        gameObject.SetActive(false);
        transform.SetParent(_parentPool.transform, false);
    }

    public void DisassociateParentPool()
    {
        _parentPool = null;
    }

    private void OnDestroy()
    {
        if (_parentPool != null)
            _parentPool.RemovePooledObject(this);
    }
}
