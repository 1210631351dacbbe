using UnityEngine;

/// <summary>
/// Bundle init data for a sale's drip delivery. Its fields reach consumers as this object through
/// GetMyGenericData.
/// </summary>
public class SkinnableDeliveryData : GameEventBundleInitExt
{
  [Tooltip("Map button prefab for drip activated by this sale")]
  public GameObject PrefabDripMapButton;
  [Tooltip("Drip info prefab for drip activated by this sale")]
  public GameObject PrefabDripInfoDialog = null;
  [Tooltip("Notifications for drip schedule")]
  public RecurringNotification Notifications = null;

  public override void Init()
  {
    base.Init();
  }

  //unfortunately we cannot send out [Serializable] data directly through the bundler
  //so we add it as custom fields to the GameEventBundleInitExt object and return it in this function
  public override object GetMyGenericData()
  {
    // Returns the asset itself, so consumers get its prefab and notification references.
    return this;
  }
}
