/*
 * Asset-bundle map icon bound to a limited-time event. It loads its visual through the base class,
 * then adds the stored click action as a listener on the first Button found among the spawned
 * object's children. The icon's priority comes from the event's end date, and it is marked for
 * removal once the event expires or is missing. Visibility also requires the event not to have
 * expired and any predicate passed to the base to hold.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InjectableEventIconAssetBundle : InjectableIconAssetBundle
{
    private AssetByGuidBundleReference _assetBundle;
    private LimitedTimeEventAssistant.EventBase _associatedGameEvent;

    public InjectableEventIconAssetBundle(Action onButtonClick, AssetByGuidBundleReference assetBundle,
        LimitedTimeEventAssistant.EventBase eventBase) : base(onButtonClick, assetBundle)
    {
        // Sets this class's own OnButtonClick property, which hides the base one; the base
        // constructor has already stored its own copy.
        OnButtonClick = onButtonClick;
        _assetBundle = assetBundle;
        _associatedGameEvent = eventBase;
    }

    public InjectableEventIconAssetBundle(Action onButtonClick, AssetByGuidBundleReference assetBundle,
        LimitedTimeEventAssistant.EventBase eventBase, Func<bool> isVisiblePredicate) : base(onButtonClick, assetBundle, isVisiblePredicate)
    {
        OnButtonClick = onButtonClick;
        _assetBundle = assetBundle;
        _associatedGameEvent = eventBase;
    }

    public Action OnButtonClick { get; private set; }

    /// <summary>
    /// Filled on the first read of FinishDate; a later change to the event's end date is not picked
    /// up.
    /// </summary>
    private DateTime? _finishDate = null;

    public DateTime FinishDate
    {
        get
        {
            if (!_finishDate.HasValue)
            {
                if (_associatedGameEvent != null)
                {
                    _finishDate = _associatedGameEvent.EndDate;
                }
                else
                {
                    // With no event, MinValue gives a Priority of 0 ticks.
                    _finishDate = DateTime.MinValue;
                }
            }

            return _finishDate.Value;
        }
    }


    public override GameObject SpawnVisual(Transform root)
    {
        var spawnedGameObject = base.SpawnVisual(root);

        // hookup custom action to the button click
        if ((bool) spawnedGameObject)
        {
            Button ltmButton = spawnedGameObject.GetComponentInChildren<Button>();
            if (ltmButton != null)
            {
                ltmButton.enabled = true;
                if (OnButtonClick != null)
                {
                    UnityEngine.Events.UnityAction ua = () => { OnButtonClick(); };
                    ltmButton.onClick.AddListener(ua);
                }
            }
        }

        // The base SpawnVisual stored its result in this field, so this is the same object as
        // spawnedGameObject.
        return _currentVisualIcon;
    }

    public override bool IsVisible()
    {
        return !_associatedGameEvent.HasExpired && (base.IsVisible());
    }

    public override bool IsToRemove()
    {
        return _associatedGameEvent == null || _associatedGameEvent.HasExpired;
    }

    public override long Priority
    {
        // Ticks of the end date, so an event that ends sooner yields a smaller value.
        get { return FinishDate.Ticks; }
    }

    public override long Id
    {
        get { return _associatedGameEvent != null ? _associatedGameEvent.Id : -1; }
    }
}
