/*
 * Map icon whose visual is loaded synchronously from an asset bundle reference under a given root.
 * Every constructor chains to the two-argument one, which stores the click action and the
 * reference; the others add a fixed priority and id, an optional visibility predicate, or both. It
 * never reports itself for removal, and with no predicate it is always visible.
 */
using System;
using UnityEngine;

public class InjectableIconAssetBundle : InjectableIconBase
{
    protected long _id;
    protected long _priority;
    protected AssetByGuidBundleReference _assetBundleReference;
    protected Func<bool> _isVisiblePredicate;

    public InjectableIconAssetBundle(Action onButtonClick, AssetByGuidBundleReference assetBundle)
    {
        OnButtonClick = onButtonClick;
        _assetBundleReference = assetBundle;
    }

    public InjectableIconAssetBundle(Action onButtonClick, AssetByGuidBundleReference assetBundle,
        Func<bool> isVisiblePredicate) : this(onButtonClick, assetBundle)
    {
        _isVisiblePredicate = isVisiblePredicate;
    }

    public InjectableIconAssetBundle(Action onButtonClick, AssetByGuidBundleReference assetBundle, long priority,
        long id) : this(onButtonClick, assetBundle)
    {
        _priority = priority;
        _id = id;
    }

    public InjectableIconAssetBundle(Action onButtonClick, AssetByGuidBundleReference assetBundle, long priority,
        long id, Func<bool> isVisiblePredicate) : this(onButtonClick, assetBundle)
    {
        _priority = priority;
        _id = id;
        _isVisiblePredicate = isVisiblePredicate;
    }

    /// <summary>
    /// An auto-property with its own storage, separate from the base class's OnButtonClick field of
    /// the same name.
    /// </summary>
    public virtual Action OnButtonClick { get; protected set; }

    public override GameObject SpawnVisual(Transform root)
    {
        _currentVisualIcon = ContentAssistant.main.LoadFromBundleRectTranformSync(_assetBundleReference, root);
        return _currentVisualIcon;
    }

    public override bool IsToRemove()
    {
        return false;
    }

    public override bool IsVisible()
    {
        // A null predicate means visible; otherwise the predicate is invoked on each call.
        return _isVisiblePredicate == null || _isVisiblePredicate.Invoke();
    }

    public override long Priority
    {
        get { return _priority; }
        protected set { _priority = value; }
    }

    public override long Id
    {
        get { return _id; }
        protected set { _id = value; }
    }
}
