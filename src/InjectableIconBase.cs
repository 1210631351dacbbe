using System;
using System.Collections.Generic;
using UnityEngine;

/// Base class to hold generic icon - anything we place on the map should derive from this
public abstract class InjectableIconBase : IEquatable<InjectableIconBase>
{
    protected GameObject _currentVisualIcon;

    /// Called when user clicks it
    public Action OnButtonClick;


    /// True when the icon needs to be shown on the map
    public abstract bool IsVisible();

    /// True when this icon should never be put on the map anymore and we can remove it fromk the queue
    public abstract bool IsToRemove();

    // Determines order if more than 1 injectable
    public abstract long Priority { get; protected set; }

    public abstract long Id { get; protected set; }

    /// Spawn an visual instance of the icon on the map
    public abstract GameObject SpawnVisual(Transform root);

    /// Returns the visual object - if there is one there
    public virtual GameObject GetVisual()
    {
        return _currentVisualIcon;
    }

    /// <summary>
    /// Equality checks the runtime type and Id only. Priority plays no part here.
    /// </summary>
    public bool Equals(InjectableIconBase obj)
    {
        if (obj == null)
        {
            return false;
        }

        // Icons of different subclasses never compare equal, even when their Ids match.
        bool check = GetType() != obj.GetType();
        if (check)
        {
            return false;
        }

        // Return true if the fields match:
        return Id == obj.Id;
    }

    public override int GetHashCode()
    {
        return new KeyValuePair<long, long>(Priority, Id).GetHashCode();
    }
}
