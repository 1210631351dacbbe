using System.Linq;
using System;
using SharedCore;
using UnityEngine;
/// <summary>
/// Represents all data than relevant for the cherry tree.
/// Should be Save by our server API and local save.
/// </summary>
[System.Serializable]
public class CherryTreeState 
{
    /// <summary>
    /// Harvested cherries today.
    /// the daily limit is set with CherryTree.Instance.HarvestPerDay while the limit can be reset,
    /// the total amount of possible harvests over the duration is set by CherryTree.Instance.EventDurationInCycles
    /// </summary>
    public int HarvestsToday;
    /// <summary>
    /// Not serialized, so it is false again after every load.
    /// </summary>
    [NonSerialized]
    public bool SeenCallout = false;
    /// <summary>
    /// Current state time is set to local timezone
    /// Accessing it from UI is time UTC + time in LocalTimeZoneOffest.
    /// </summary>
    public System.DateTime LastClaimTimeLocal;
    /// <summary>
    /// UTC as start date of an event.
    /// </summary>
    public System.DateTime EventStartServerUTC;
    /// <summary>
    /// Holds the device's DateTime.Now at event start.
    /// </summary>
    public System.DateTime EventStartLocalUTC;
    /// <summary>
    /// LocalTime as start date of an event.
    /// </summary>
    public System.DateTime EventStartTime;
    /// <summary>
    /// LocalTime as end date of an event, calculated from StartTime + CherryTree.Instance.EventDurationInCycles.
    /// </summary>
    public System.DateTime EventEndTime;
    /// <summary>
    /// Time zone as difference from local time zone to server UTC Time.
    /// Needed to offset any Time to LocalTime.
    /// </summary>
    [SerializeField]
    protected TimeSpan _localTimeZoneOffest = new TimeSpan();
    public TimeSpan LocalTimeZoneOffset { get => _localTimeZoneOffest; set => _localTimeZoneOffest = value; }

    public CherryTreeState()
    {
        
    }

    public CherryTreeState(System.DateTime serverTime)
    {
        SetNewState(serverTime);
    }

    /// <summary>
    /// Sets everything to a "new" cherry tree event.
    /// </summary>
    public void SetNewState(System.DateTime serverTime)
    {
        EventStartServerUTC = serverTime;
        EventStartLocalUTC = System.DateTime.Now;
        // Device time minus server time, captured once per event. It covers both the zone
        // difference and any device clock skew. For example, server 12:00 with device 14:03 gives
        // 2:03, and every later server time is shifted by it.
        LocalTimeZoneOffset = System.DateTime.Now - serverTime;
        // Start and end are midnights of the shifted time. An event begun at 17:40 with
        // EventDurationInDays 7 ends at the midnight seven days after that day's midnight.
        EventStartTime = GetStartOfDay(GetTimeOffsetted(serverTime));
        EventEndTime = GetStartOfDay(EventStartTime.AddDays(CherryTree.Instance.EventDurationInDays));
        ResetDialyHarvestCount();

        SeenCallout = false;
    }

    /// <summary>
    /// Reset the daily  limit of harvests per day.
    /// </summary>
    public void ResetDialyHarvestCount()
    {
        HarvestsToday = 0;
    }

    public DateTime GetTimeOffsetted(System.DateTime time)
    {
        return time + LocalTimeZoneOffset;
    }

    public DateTime GetStartOfDay(DateTime dateTime)
    {
        return dateTime.Date;
    }

    /// <summary>
    /// Expects a time already shifted by the offset. The end is exclusive.
    /// </summary>
    public bool IsExpired(System.DateTime serverTimeToLocalTime)
    {
        return serverTimeToLocalTime >= EventEndTime;
    }
    
    public bool IsDiallyLimitReached()
    {
        return HarvestsToday >= CherryTree.Instance.HarvestPerDay;
    }

    public int GetNumHarvestsToday()
    {
        return HarvestsToday; 
    }

    public bool CanHarvest(System.DateTime serverTimeUTC)
    {
        System.DateTime timeToLocalTime = GetTimeOffsetted(serverTimeUTC);
        CherryTree.Print(string.Format("## time: {0} offested to local: {1} timeZone {2}", serverTimeUTC, timeToLocalTime, LocalTimeZoneOffset));

        // Order matters. Expiry beats everything, and a first harvest skips the grow wait. This
        // method never clears HarvestsToday, so once the limit is reached it blocks even on a
        // later day until ResetDialyHarvestCount runs.
        if (IsExpired(timeToLocalTime))
        {
            CherryTree.PrintRed("The harvest date is outside the event dates.");
            return false;
        }
        else if (HarvestsToday == 0) // sure you can harvest once at least
        {
            CherryTree.Print("Can harvest a chery. 0 Harvests today.");
            return true;
        }
        else if (IsDiallyLimitReached())
        {
            CherryTree.PrintRed("The dialy limit of "+ CherryTree.Instance.HarvestPerDay + " harvests per day. Have been reached");
            return false;
        }
        else if ((timeToLocalTime - LastClaimTimeLocal).TotalSeconds >= CherryTree.Instance.GrowTimeInSeconds)
        {
            CherryTree.Print("Can harvest a cherry. Claim limit passed.");
            return true;
        }
        else if (timeToLocalTime.Date > LastClaimTimeLocal.Date)
        {
            CherryTree.Print("Can harvest a cherry. After dialy reset.");
            return true;
        }
        else
        {
            System.DateTime availableTime = LastClaimTimeLocal.AddSeconds(CherryTree.Instance.GrowTimeInSeconds);
            System.TimeSpan diff = availableTime - timeToLocalTime;
            CherryTree.PrintRed(string.Format("Can't make a harverst timeout is active {0:00}:{1:00}:{2:00} HH/MM/SS left. Last harvest timestamp is: {3}", diff.Hours, diff.Minutes, diff.Seconds, LastClaimTimeLocal));
            return false;
        }
    }

    /// <summary>
    /// Try to harvest a cherry.
    /// The serverTime will be received by the backend when the request is send.
    /// Success if backend time check is valid, the daily amount is reached and the LastClaimTime is > threashold otherwise Fail.
    /// Upon successes the HarvestsToday increased and a save to the backend and locally is perfomed.
    /// </summary>
    public void HarvestCherry(System.Action onSuccess, System.Action onFail, System.Action onNoInternet)
    {
        CherryTree.PrintRed("HarvestCherry 2");
        if(CherryShopModule.m!=null)
        {
            CherryShopModule.m.SetTextState(CherryShopModule.ModuleState.collectingServer);
        }

        ControlAssistant.main.EnableAllInput(false);
       
        // serverTime is nullable and .Value throws if the reachability flow returns null.
        UIAssistant.Instance.DoBackendReachabilityPagesFlow(serverTime => OnBackendSuccess(serverTime.Value, onSuccess, onFail), onNoInternet);
    }

    private void OnBackendSuccess(System.DateTime serverTime, System.Action onSuccess, System.Action onFail)
    {
        CherryTree.PrintRed("OnBackendSuccess");
        // The state is validated against the fresh server time before any check runs.
        CherryTree.Instance.ValidateCherryTreeState(serverTime);
        if (CanHarvest(serverTime))
        {
            HarvestInternal(serverTime);
            // onSuccess runs after the increment, so callers read the new count.
            if (onSuccess != null) onSuccess();
            CherryTree.Print(string.Format("Cherry have been successfully claimed. time: {0} offested: {1} timeZone {2}", serverTime, GetTimeOffsetted(serverTime), LocalTimeZoneOffset));
        }
        else
        {
            if (onFail != null)
            {
                onFail();
            }
            CherryTree.PrintRed("Can't harvest a cherry. Some condition have been failed.");
        }
        // Broadcast after both success and failure.
        Messenger.Broadcast(CherryTree.OnCherryHarvested);
    }

    private void HarvestInternal(System.DateTime serverTime)
    {
        // Stored in shifted time, the same frame CanHarvest compares against.
        LastClaimTimeLocal = GetTimeOffsetted(serverTime);
        HarvestsToday++;
        MonoSingleton<ApiManager>.Instance.SaveLocal(false, 0f);
    }
}
