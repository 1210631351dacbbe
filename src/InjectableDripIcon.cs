/*
 * Prefab-based map icon that, once spawned, hands its delivery info to the DeliveryMapButton on
 * the spawned object. On top of the base visibility rule, it stays hidden during royal tournament
 * progression.
 */
using System;
using UnityEngine;

public class InjectableDripIcon : InjectableIconPrefab
{
    BookkeeperDeliveryHelper.DeliveryInfo _deliveryInfo;

    public InjectableDripIcon(BookkeeperDeliveryHelper.DeliveryInfo deliveryInfo, Action onButtonClick, GameObject icon) : base(onButtonClick, icon)
    {
        _deliveryInfo = deliveryInfo;
    }

    public InjectableDripIcon(BookkeeperDeliveryHelper.DeliveryInfo deliveryInfo, Action onButtonClick, GameObject icon, long priority, long id) : base(onButtonClick, icon, priority, id)
    {
        _deliveryInfo = deliveryInfo;
    }

    public override GameObject SpawnVisual(Transform root)
    {
        _currentVisualIcon = base.SpawnVisual(root);
        var dripButton = _currentVisualIcon.GetComponent<DeliveryMapButton>();
        dripButton.Set(_deliveryInfo);
        return _currentVisualIcon;
    }

    public override bool IsVisible()
    {
        // The base prefab icon always reports visible, so only the progression type decides here.
        return base.IsVisible() && (Level.CurrentProgressionType != ProgressionType.RoyalTournament);
    }
}
