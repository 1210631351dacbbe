/*
 * Ties one delivery package id to the Messenger event system, with its delivery data fetched
 * through BookkeeperDeliveryHelper. Initialize must run before any messaging works. It stores the
 * message names, subscribes the status-request and claim listeners, loads the skinnable assets,
 * schedules notifications and announces that the client is available. SetExpired removes the same
 * two listeners and announces expiry. pendingDeliveries is refetched from the helper whenever
 * HasPendingDeliveries is read. A claim for this package triggers a server refresh, then a status
 * rebroadcast, a notification reschedule and the claim callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedCore;

public class BookkeeperDeliveryClient
{
    /// <summary>
    /// Messenger event names. An empty or null OnRequestForDeliveryStatus or OnDeliveryClaimed
    /// skips that listener, and an empty BroadcastDeliveryStatus suppresses status broadcasts. An
    /// empty available or expired name logs an error instead of broadcasting.
    /// </summary>
    public struct DeliveryMessages
    {
        public string OnRequestForDeliveryStatus;
        public string BroadcastDeliveryStatus;
        public string OnDeliveryClaimed;
        public string OnDeliveryClientAvailable;
        public string OnDeliveryClientExpired;
    }

    private Guid packageId;
    private List<BookkeeperDeliveryHelper.DeliveryInfo> pendingDeliveries;
    private SkinnableDeliveryData deliveryAssets;
    private DeliveryMessages deliveryMessages;
    private Action<BookkeeperDeliveryHelper.DeliveryInfo> claimCallback;

    /// <summary>
    /// Rebuilt by ChangePackageId so every log line names the package currently tracked.
    /// </summary>
    string logPrefix;
    public BookkeeperDeliveryClient(Guid deliveryPackageId)
    {
        ChangePackageId(deliveryPackageId);
    }

    /// <summary>
    /// Reading this property calls RequestDeliveries, so it replaces pendingDeliveries. A null
    /// result from the helper counts as no deliveries.
    /// </summary>
    public bool HasPendingDeliveries
    {
        get
        {
            RequestDeliveries();
            return pendingDeliveries != null && pendingDeliveries.Count > 0;
        }
    }

    /// <summary>
    /// Listeners are not re-registered here. OnDeliveryClaimed compares against packageId when it
    /// runs, so claims for the new id are accepted from now on.
    /// </summary>
    public void ChangePackageId(Guid id)
    {
        packageId = id;
        logPrefix = "[BDC: " + packageId + "] ";
    }

    /// <summary>
    /// May return null when the helper finds no deliveries for the package; callers must
    /// null-check.
    /// </summary>
    public List<BookkeeperDeliveryHelper.DeliveryInfo> RequestDeliveries()
    {
        pendingDeliveries = BookkeeperDeliveryHelper.GetDeliveriesForPackage(packageId);
        return pendingDeliveries;
    }

    public void CollectDeliveries(Action success, Action fail)
    {
        if (!HasPendingDeliveries)
        {
            BDCLogError("No deliveries to consume");
            return;
        }

        // Reached only after the property getter refreshed pendingDeliveries and found at least
        // one entry.
        BookkeeperDeliveryHelper.CollectDeliveries(packageId, success, fail);
    }

    /// <summary>
    /// Paired with SetExpired, which removes the same listeners using the message names stored
    /// here.
    /// </summary>
    public void Initialize(DeliveryMessages messages, AssetByGuidBundleReference assets, Action<BookkeeperDeliveryHelper.DeliveryInfo> onClaimedCallback)
    {
        claimCallback = onClaimedCallback;

        deliveryMessages = messages;
        if (!string.IsNullOrEmpty(deliveryMessages.OnRequestForDeliveryStatus))
        {
            Messenger.AddListener(deliveryMessages.OnRequestForDeliveryStatus, OnDeliveryStatusRequested);
        }
        if (!string.IsNullOrEmpty(deliveryMessages.OnDeliveryClaimed))
        {
            Messenger.AddListener<BookkeeperDeliveryHelper.DeliveryInfo>(deliveryMessages.OnDeliveryClaimed, OnDeliveryClaimed);
        }
        
        // Loaded before ScheduleNotifications, which needs deliveryAssets.Notifications.
        deliveryAssets = ContentAssistant.main.LoadResource<SkinnableDeliveryData>(assets);
        ScheduleNotifications();

        BroadcastDeliveryAvailable();
    }

    void ScheduleNotifications()
    {
        if (deliveryAssets == null || deliveryAssets.Notifications == null)
        {
            BDCLogError("Missing notifications for scheduling");
            return;
        }

        var deliveriesForPackage = RequestDeliveries();
        if (deliveriesForPackage != null && deliveriesForPackage.Count > 0)
        {
            // Only future times are scheduled. Goods available now are stamped with the UTC time
            // at fetch, so they never pass this filter.
            var availableDates = deliveriesForPackage.Where(a => a.AvailableAt > DateTime.UtcNow).Select(b => b.AvailableAt).ToList();
            if (availableDates.Count > 0)
            {
                BDCLog("Scheduling delivery notifications for number of dates: " + availableDates.Count);
                deliveryAssets.Notifications.ScheduleNotifications(availableDates);
            }
        }
    }

    /// <summary>
    /// Leaves pendingDeliveries and assets in place; only the event wiring is torn down.
    /// </summary>
    public void SetExpired()
    {
        if (!string.IsNullOrEmpty(deliveryMessages.OnRequestForDeliveryStatus))
        {
            Messenger.RemoveListener(deliveryMessages.OnRequestForDeliveryStatus, OnDeliveryStatusRequested);
        }
        if (!string.IsNullOrEmpty(deliveryMessages.OnDeliveryClaimed))
        {
            Messenger.RemoveListener<BookkeeperDeliveryHelper.DeliveryInfo>(deliveryMessages.OnDeliveryClaimed, OnDeliveryClaimed);
        }
        BroadcastDeliveryExpired();
    }

    void OnDeliveryStatusRequested()
    {
        if (string.IsNullOrEmpty(deliveryMessages.BroadcastDeliveryStatus))
        {
            return;
        }

        List<BookkeeperDeliveryHelper.DeliveryInfo> checkResults = RequestDeliveries();
        if (checkResults != null)
        {
            // Each entry gets the skinnable assets so listeners can render it without loading them
            // again.
            foreach (var delivery in checkResults)
            {
                delivery.Assets = deliveryAssets;
            }
            Messenger.Broadcast(deliveryMessages.BroadcastDeliveryStatus, checkResults);
        }
    }

    void OnDeliveryClaimed(BookkeeperDeliveryHelper.DeliveryInfo deliveryInfo)
    {
        // Claim messages reach every client, so each one ignores claims for other packages.
        if (deliveryInfo == null || packageId != deliveryInfo.PackageId)
            return;

        // Waits for the helper's refreshed service data before rebuilding local state. fail is
        // null, so a failed refresh ends here after the helper logs it.
        BookkeeperDeliveryHelper.RetrieveUpdatedDeliveries(
            updated =>
            {
                PostDeliveryClaimed(deliveryInfo);
            },
            null);
    }

    void PostDeliveryClaimed(BookkeeperDeliveryHelper.DeliveryInfo claimed)
    {
        // Status is rebroadcast first, then notifications are rescheduled from the fresh list, and
        // only then is the callback told about the claim.
        OnDeliveryStatusRequested();
        ScheduleNotifications();
        if (claimCallback != null)
            claimCallback(claimed);
    }

    void BroadcastDeliveryAvailable()
    {
        if (!string.IsNullOrEmpty(deliveryMessages.OnDeliveryClientAvailable))
            Messenger.Broadcast(deliveryMessages.OnDeliveryClientAvailable, packageId);
        else
            BDCLogError("Missing deliveryMessages.OnDeliveryAvailable");
    }

    void BroadcastDeliveryExpired()
    {
        if (!string.IsNullOrEmpty(deliveryMessages.OnDeliveryClientExpired))
            Messenger.Broadcast(deliveryMessages.OnDeliveryClientExpired, packageId);
        else
            BDCLogError("Missing deliveryMessages.OnDeliveryExpired");
    }

    public DateTime GetDeliveryEndTime()
    {
        if (!HasPendingDeliveries)
            return DateTime.MinValue;
        return BookkeeperDeliveryHelper.GetDeliveryEndTime(pendingDeliveries);
    }

    void BDCLog(string msg)
    {
        Log.Message(logPrefix + msg);
    }

    void BDCLogError(string msg)
    {
        Log.Error(logPrefix + msg);
    }
}
