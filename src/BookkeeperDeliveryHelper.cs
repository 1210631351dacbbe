/*
 * Converts the payments service's delivery data (TGPayments, TGApi) into DeliveryInfo lists for
 * the game. GetDeliveriesForPackage reads the locally held UserSubsAndDeliveries snapshot. Goods
 * available now become one entry stamped with the current UTC time, and each scheduled Next item
 * becomes its own entry at its scheduled time. RetrieveUpdatedDeliveries refreshes that snapshot
 * through a coroutine that first waits for login, and CollectDeliveries asks the service to hand
 * over a package's goods. The remaining helpers derive end times and schedule lengths from these
 * lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyleRex.TG;
using Net.Sylerex.Services.Bookkeeper;

public static class BookkeeperDeliveryHelper
{
    public class DeliveryInfo
    {
        public DateTime AvailableAt;
        public List<RewardData> Rewards;
        public Guid PackageId;

        public SkinnableDeliveryData Assets;

        // Temp placeholders to decide how long a delivery runs
        public TimeSpan Duration;
        public int Multiplier;
        public int Offset;
        public DateTime ActivationDateTime;

        public DeliveryInfo()
        { }

        public void SetAssets(SkinnableDeliveryData assets)
        {
            Assets = assets;
        }

        /// <summary>
        /// Counts whole days only, so hours inside Duration are dropped. Example: Duration of 7
        /// days, Multiplier 2, Offset 1 gives 7*2+1 = 15.
        /// </summary>
        public int GetTotalDuration()
        {
            return (Duration.Days * Multiplier) + Offset;
        }

        /// <summary>
        /// MinValue or MaxValue activation is treated as never activated, which means no expiry.
        /// Otherwise, activation at 10:30 on day D with a total of 15 gives AddDays(16).Date, which
        /// is midnight starting day D+16, so the final day is covered in full.
        /// </summary>
        public DateTime GetExpirationDate()
        {
            if (ActivationDateTime == DateTime.MaxValue || ActivationDateTime == DateTime.MinValue)
            {
                return DateTime.MaxValue;
            }
            return ActivationDateTime.AddDays(GetTotalDuration() + 1).Date;
        }
    }

    private static int _debugDeliveryIndex = -1;
    public static int DebugDeliveryIndex
    {
        // The getter returns -1 whatever was assigned, so DebugGetDeliveriesForPackage keeps all
        // five generated entries.
        get { return -1; }
        set { _debugDeliveryIndex = value; }
    }
    
    public static void DebugMarkDeliveryPackagePurchased(Guid packageId, bool purchased)
    {
    }

    public static bool DebugIsDeliveryPackagePurchased(Guid packageId)
    {
        // A missing PlayerPrefs key reads as 0, which means not purchased.
        return UnityEngine.PlayerPrefs.GetInt("DELIVERY_" + packageId) > 0;
    }

    public static List<DeliveryInfo> GetDeliveriesForPackage(Guid packageId)
    {
        // Falls back to the current local time when no sale history exists for the package.
        DateTime deliveryActivationDate = DateTime.Now;

        // Need this to calculate period difference
        SkinnableSaleAssistant.TriggerSaleHistory saleHistory = SkinnableSaleAssistant.Instance.GetTriggerSaleHistoryForPackageId(packageId, true);
        if (saleHistory != null)
        {
            deliveryActivationDate = saleHistory.PurchasedTime;
            UnityEngine.Debug.Log("packageId deliveryActivationDate" + deliveryActivationDate);
        }

        TGUserSubsAndDeliveries deliveries = TGPayments.UserSubsAndDeliveries;
        if (deliveries.UserDeliveries == null || deliveries.UserDeliveries.Length <= 0)
            return null;

        List<TGUserDelivery> allPackageDeliveries = deliveries.UserDeliveries.Where(d => d.PackageId == packageId).ToList();
        if (allPackageDeliveries.Count > 0)
        {
            List<DeliveryInfo> availableDates = new List<DeliveryInfo>();
            foreach (var packageDelivery in allPackageDeliveries)
            {
                // Goods already available become a single entry, provided they convert to at least
                // one reward.
                if (packageDelivery.AvailableGoods != null && packageDelivery.AvailableGoods.Length > 0)
                {
                    var rewards = SkinnableSaleAssistant.ConvertTGProductsIntoRewards(packageDelivery.AvailableGoods);
                    if (rewards != null && rewards.Count > 0)
                    {
                        availableDates.Add(new DeliveryInfo
                        {
                            PackageId = packageDelivery.PackageId,
                            AvailableAt = DateTime.UtcNow,
                            Rewards = rewards,
                            ActivationDateTime = deliveryActivationDate
                        });
                    }
                }
                // Each future item becomes its own entry with one reward, converted to UTC to
                // match the AvailableAt convention.
                if (packageDelivery.Next != null && packageDelivery.Next.Length > 0)
                {
                    foreach (var nextDelivery in packageDelivery.Next)
                    {
                        var reward = SkinnableSaleAssistant.ConvertTGProductsIntoReward(nextDelivery.Item);
                        if (reward != null)
                        {
                            availableDates.Add(new DeliveryInfo
                            {
                                PackageId = packageDelivery.PackageId,
                                AvailableAt = nextDelivery.When.ToUniversalTime(),
                                Rewards = new List<RewardData>() { reward },
                                ActivationDateTime = deliveryActivationDate
                            });
                        }
                    }
                }
            }
            return availableDates;
        }
        // Null also when deliveries exist but none belong to this package.
        return null;
    }

    /// <summary>
    /// Builds five entries due 30, 60, 90, 120 and 150 minutes from now, giving 1 to 5 gold, but
    /// only when the PlayerPrefs purchase flag is set.
    /// </summary>
    private static List<DeliveryInfo> DebugGetDeliveriesForPackage(Guid packageId)
    {
        if (!DebugIsDeliveryPackagePurchased(packageId))
        {
            return null;
        }

        List<DeliveryInfo> info = new List<DeliveryInfo>();
        for (int i = 0; i < 5; ++i)
        {
            info.Add(new DeliveryInfo
            {
                PackageId = packageId,
                AvailableAt = DateTime.UtcNow + new TimeSpan(0, 30 * (i + 1), 0),
                Rewards = new List<RewardData>() { new RewardData() { Amount = 1 + i, Type = RewardType.gold } },
            });
        }

        // A valid index keeps only that entry, now due in 10 seconds. An out-of-range index
        // empties the list.
        if (DebugDeliveryIndex > -1)
        {
            if (DebugDeliveryIndex < info.Count)
            {
                var single = info[DebugDeliveryIndex];
                single.AvailableAt = DateTime.UtcNow + new TimeSpan(0, 0, 10);
                info.Clear();
                info.Add(single);
            }
            else
            {
                info.Clear();
            }
        }

        return info;
    }

    public static void RetrieveUpdatedDeliveries(Action<TGUserSubsAndDeliveries> success, Action fail)
    {
        // A static class cannot run coroutines, so the CharmKing singleton hosts this one.
        MonoSingleton<CharmKing>.main.StartCoroutine(WaitRetrieveUpdatedDeliveries(success, fail));
    }

    /// <summary>
    /// Polls once per frame until the API is both initialised and logged in, then issues a single
    /// retrieve request.
    /// </summary>
    static IEnumerator WaitRetrieveUpdatedDeliveries(Action<TGUserSubsAndDeliveries> success, Action fail)
    {
        // Wait for login to ensure valid api
        while (!TGApi.IsInit || !TGApi.IsLogin)
        {
            yield return null;
        }
        TGPayments.RetrieveUserSubsAndDeliveries(
            updated =>
            {
                Log.Message("Retrieved delivery count: " + (updated.UserDeliveries != null ? updated.UserDeliveries.Length : 0));
                if (success != null)
                    success(updated);
            },
            exception =>
            {
                Log.Error("Failed RetrieveUpdatedDeliveries: " + exception);
                if (fail != null)
                    fail();
            }
        );
    }

    public static TimeSpan GetRemainingDurationOfDelivery(List<DeliveryInfo> deliveries)
    {
        // Returns zero when the list is empty. The result can be negative once the latest delivery
        // time has passed.
        DateTime endDelivery = GetDeliveryEndTime(deliveries);
        if (endDelivery == DateTime.MinValue)
        {
            return TimeSpan.Zero;
        }
        return endDelivery - DateTime.UtcNow;
    }

    /// <summary>
    /// The end time is the latest AvailableAt in the list, found by sorting in descending order and
    /// taking the first entry.
    /// </summary>
    public static DateTime GetDeliveryEndTime(List<DeliveryInfo> deliveries)
    {
        var byEnd = deliveries.OrderByDescending(d => d.AvailableAt);
        if (byEnd.Any())
        {
            return byEnd.First().AvailableAt;
        }
        return DateTime.MinValue;
    }

    /// <summary>
    /// limit multiplies the unit. For example, Weekly with limit 2 gives 14 days. Months count as
    /// 30 days and years as 365. Perpetual ignores limit and gives MaxValue, and any other value
    /// gives MinValue.
    /// </summary>
    public static TimeSpan DeliveryScheduleToTimeSpan(DeliverySchedule schedule, int limit = 1)
    {
        switch (schedule)
        {
            case DeliverySchedule.Minutely:
                return new TimeSpan(0, limit, 0);
            case DeliverySchedule.Hourly:
                return new TimeSpan(limit, 0, 0);
            case DeliverySchedule.Daily:
                return new TimeSpan(limit, 0, 0, 0);
            case DeliverySchedule.Weekly:
                return new TimeSpan(7 * limit, 0, 0, 0);
            case DeliverySchedule.Monthly:
                return new TimeSpan(30 * limit, 0, 0, 0);
            case DeliverySchedule.Yearly:
                return new TimeSpan(365 * limit, 0, 0, 0);
            case DeliverySchedule.Perpetual:
                return TimeSpan.MaxValue;
            default:
                return TimeSpan.MinValue;
        }
    }

    public static void CollectDeliveries(Guid packageId, Action success, Action fail)
    {
        // The returned inventory is ignored; success only signals completion. On error the package
        // id and exception are logged before fail runs.
        TGPayments.CollectDeliveries(
            packageId,
            (inventory) =>
            {
                success();
            },
            (exception) =>
            {
                Log.Error("Failed to collect deliveries for packageId " + packageId + ": " + exception);
                fail();
            }
        );
    }
}
