/*
 * Map icon that instantiates a given prefab under the root. It is always visible and never
 * removed, and it carries a fixed priority and id that stay 0 when the two-argument constructor is
 * used.
 */
using System;
using UnityEngine;

public class InjectableIconPrefab : InjectableIconBase
{
    protected long _id;
    protected long _priority;

    /// Prefab of the object displayed if visible 
    protected GameObject _icon;

    public InjectableIconPrefab(Action onButtonClick, GameObject icon)
    {
        OnButtonClick = onButtonClick;
        _icon = icon;
    }

    public InjectableIconPrefab(Action onButtonClick, GameObject icon, long priority, long id) : this(onButtonClick,
        icon)
    {
        _priority = priority;
        _id = id;
    }

    /// <summary>
    /// Unlike the asset-bundle icons, this property reads and writes the base class's OnButtonClick
    /// field, so both names share one value.
    /// </summary>
    public virtual Action OnButtonClick
    {
        get { return base.OnButtonClick; }
        protected set { base.OnButtonClick = value; }
    }

    public override GameObject SpawnVisual(Transform root)
    {
        _currentVisualIcon = ContentAssistant.main.InstantiateAndParentToRectTransform(_icon, root);
        return _currentVisualIcon;
    }

    public override bool IsVisible()
    {
        return true;
    }

    public override bool IsToRemove()
    {
        return false;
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
