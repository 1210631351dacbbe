/*
 * Reconciles this profile with another copy and derives player activity traits from the per-device
 * records. Merge is the entry point: it mostly keeps the larger or later value, adopts other
 * devices' ContextVault entries and then calls MergeAllDeviceContextValues. That method zeroes
 * summed traits, folds in every device and rebuilds the 7- and 14-day figures from per-day maps.
 * The maps come from the 30-slot arrays through ReadPlayedPerDayFromVault and go back through
 * WritePlayedPerDayForVault, and pruned days feed Post30DaysPlayedTotal. Star and score accessors,
 * the payer score, the score converter and the post-load repairs complete it.
 */
using UnityEngine;
using System.Collections.Generic;
using SharedCore;
using SyleRex.TG;
using System;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using JsonConverter = Newtonsoft.Json.JsonConverter;

public partial class UserData
{
    /// <summary>
    /// Rebuilds every cross-device trait from scratch. Summed totals are zeroed first so repeated
    /// calls do not double-count, then each device context is folded in, and the windowed,
    /// days-played and per-session figures are computed from the merged maps after the loop. A
    /// remote copy also contributes its starter-pack values, which the latching setters can only
    /// raise, and a larger Post30DaysPlayedTotal. Merge calls this after adopting the remote
    /// contexts, so the loop sees them.
    /// </summary>
    public void MergeAllDeviceContextValues(UserData remoteVault = null)
    {
        ResetPlayerTotalsContext();

        Dictionary<DateTime, int> mergedAllDevicesGamesPlayedPerDayInfo = new Dictionary<DateTime, int>();
        Dictionary<DateTime, int> mergedAllDevicesSessionsPerDayInfo = new Dictionary<DateTime, int>();

        HashSet<DateTime> addDaysPlayedToPost30Days = null;

        // Ideally we would just keep track of the in-memory UserData object (which always contains the most recent data
        // from the other devices in the context), however many of the places values are written to only write to the current device context until the Versioned User Data Save occurs.
        // Instead we have to go through all the device data in the context, and merge them all, so we don't overwrite data.
        // I've gone a bit overboard on safety checks, and made several traits do additive totals based since they are uncertain where these are stored

        // Have to Add or Merge StarterPackPaid from user's vault
        if (remoteVault != null)
        {
            StarterPackPaidAmount_Player = remoteVault.StarterPackPaidAmount_Player;
            StarterPackPaidAmount = remoteVault.StarterPackPaidAmount;

            StarterPackPaid_Player = remoteVault.StarterPackPaid_Player;
            StarterPackPaid = remoteVault.StarterPackPaid;

            if (remoteVault.Post30DaysPlayedTotal > Post30DaysPlayedTotal)
            {
                Post30DaysPlayedTotal = remoteVault.Post30DaysPlayedTotal;
                ApiManager.Instance.SaveLocal();
            }
        }

        // Stores the merged level on the running device's context; the trait itself is set after
        // the loop.
        Context.HighestLevel_Player = current_level;

        foreach (KeyValuePair<string, UserData.ContextVault> contextPair in AllDeviceContext)
        {
            UserData.ContextVault deviceContext = contextPair.Value;

            TGTraits.GameActivity.TotalGamesPlayed_Player += deviceContext.TotalGamesPlayed_Player;

            // Compared with the current device's timestamp, not with a running maximum. Every
            // device at or after that timestamp overwrites the trait, so the last such device
            // enumerated wins, and the current device always qualifies against itself.
            if (deviceContext.LastLevelPlayedTimestamp >= Context.LastLevelPlayedTimestamp)
            {
                TGTraits.GameActivity.LastLevelPlayed_Player = deviceContext.LastLevelPlayed_Player;
            }

            if (deviceContext.EndOfContentReachedDate_Player > DateTime.MinValue)
            {
                // Only moves forward: set when the trait holds no date yet, or when this device's
                // date is the same or later.
                if (TGTraits.GameActivity.EndOfContentReachedDate_Player == null || deviceContext.EndOfContentReachedDate_Player >= TGTraits.GameActivity.EndOfContentReachedDate_Player)
                {
                    TGTraits.GameActivity.EndOfContentReachedDate_Player = deviceContext.EndOfContentReachedDate_Player;
                    TGTraits.GameActivity.AtEndOfContent_Player = deviceContext.AtEndOfContent_Player;
                }
            }

            // Same pattern as the last-level check: each device whose DaysAtHighestLevelStart is
            // not earlier than the current device's overwrites both traits, and the last one
            // enumerated wins.
            if (deviceContext.DaysAtHighestLevelStart >= Context.DaysAtHighestLevelStart)
            {
                TGTraits.GameActivity.DaysAtHighestLevel_Player = deviceContext.DaysAtHighestLevel_Player;
                TGTraits.GameActivity.GamesAtHighestLevel_Player = deviceContext.GamesAtHighestLevel_Player;
            }

            // Runs once per device, the current one included; comparing the current device with
            // itself takes the equal-number branch.
            MergeLevelFailsData(deviceContext);

            TGTraits.Economy.PGB3MovesUseCount_Player += deviceContext.PGB3MovesUseCount_Player;
            TGTraits.Economy.PGBArrowVolleyUseCount_Player += deviceContext.PGBArrowVolleyUseCount_Player;
            TGTraits.Economy.PGBMagicWandUseCount_Player += deviceContext.PGBMagicWandUseCount_Player;

            TGTraits.Economy.IGBArrowUseCount_Player += deviceContext.IGBArrowUseCount_Player;
            TGTraits.Economy.IGBCharmBombUseCount_Player += deviceContext.IGBCharmBombUseCount_Player;
            TGTraits.Economy.IGBSuperCharmStarUseCount_Player += deviceContext.IGBSuperCharmStarUseCount_Player;
            TGTraits.Economy.IGBSuperVolleyUseCount_Player += deviceContext.IGBSuperVolleyUseCount_Player;

            // Adds each device's daily counts into the merged maps. Zero-filled days are copied
            // too, which is why the later counts test Value > 0.
            MergePlayedPerDayInfos(mergedAllDevicesGamesPlayedPerDayInfo, deviceContext.GamesPlayedPerDayStart, deviceContext.GamesPlayedPerDay);
            MergePlayedPerDayInfos(mergedAllDevicesSessionsPerDayInfo, deviceContext.SessionPerDayStart, deviceContext.SessionsPerDay);

            TGTraits.GameEngagement.TotalSessionsPlayed_Player += deviceContext.TotalSessionsPlayed_Player;

            // This is a bit excessive.  Because callers set these values with Context.SessionPerDayStart etc
            // they are setting them on the current device context, so the startTime and wasCleared
            // calculation after merging needs to be concerned about missing days in the context for the current device
            Dictionary<DateTime, int> currDeviceSessionInfo = ReadPlayedPerDayFromVault(deviceContext.SessionPerDayStart, deviceContext.SessionsPerDay);
            Dictionary<DateTime, int> removedDates = PruneDatesFromPlayedPerDay(currDeviceSessionInfo);

            if (removedDates != null && removedDates.Count > 0)
            {
                // The pruned days go into a set, so a date that several devices dropped counts
                // only once toward Post30DaysPlayedTotal.
                if (addDaysPlayedToPost30Days == null)
                {
                    addDaysPlayedToPost30Days = new HashSet<DateTime>();
                }

                foreach (KeyValuePair<DateTime, int> removedDate in removedDates)
                {
                    // Add this day as this player has played it already
                    addDaysPlayedToPost30Days.Add(removedDate.Key);
                }

                // Repacks the device's array from the pruned map, moving SessionPerDayStart up to
                // the earliest remaining date. If every date was pruned, the array is left as it
                // was.
                WritePlayedPerDayForVault(currDeviceSessionInfo, ref deviceContext.SessionPerDayStart, ref deviceContext.SessionsPerDay);

                if (contextPair.Key == TGApi.DeviceId)
                {
                    // Readd the values we removed from the range if this is the current device
                    RestoreExistingPlayedPerDayFromVault();
                }

                ApiManager.Instance.SaveLocal();
            }

            // Only other devices feed LastActiveAt_Player here, and only a later, non-null value
            // replaces the trait.
            if (contextPair.Key != TGApi.DeviceId)
            {
                if (deviceContext.LastActiveAt_Player.HasValue && (!TGTraits.GameEngagement.LastActiveAt_Player.HasValue || deviceContext.LastActiveAt_Player.Value > TGTraits.GameEngagement.LastActiveAt_Player.Value))
                {
                    TGTraits.GameEngagement.LastActiveAt_Player = deviceContext.LastActiveAt_Player;
                }
            }

            TGTraits.PlayerProfile.SessionsPlayedD3_Player += deviceContext.SessionsPlayedD3_Player;
        }

        // Adds each distinct pruned date once: when devices A and B both dropped the same day, the
        // total rises by 1.
        if (addDaysPlayedToPost30Days != null && addDaysPlayedToPost30Days.Count > 0)
        {
            Post30DaysPlayedTotal += addDaysPlayedToPost30Days.Count;
            ApiManager.Instance.SaveLocal();
        }

        // Remove the dates we know we don't need for this merged dataset
        PruneDatesFromPlayedPerDay(mergedAllDevicesGamesPlayedPerDayInfo);

        // Compute the traits from all device data
        CalculateContextGamesPlayedValues(mergedAllDevicesGamesPlayedPerDayInfo);

        PruneDatesFromPlayedPerDay(mergedAllDevicesSessionsPerDayInfo);

        CalculateContextSessionPlayedValues(mergedAllDevicesSessionsPerDayInfo);
        CalculateContextDaysPlayedValues(mergedAllDevicesSessionsPerDayInfo);

        CalculateContextActiveGames(mergedAllDevicesGamesPlayedPerDayInfo, mergedAllDevicesSessionsPerDayInfo);

        // The star total and highest level come from this profile's merged lists and are not
        // summed per device.
        TGTraits.GameActivity.TotalStarsEarned_Player = stars.Sum();
        TGTraits.GameActivity.HighestLevel_Player = current_level;

        // Legacy games are added last, with the -1 unset marker clamped to 0.
        TGTraits.GameActivity.TotalGamesPlayed_Player += Math.Max(legacy_games_played, 0);
    }

    /// <summary>
    /// FirstLevelFailed_Player becomes the larger of the trait (0 when unset) and the other
    /// device's value, and it is written to both the trait and the profile ApiManager exposes. For
    /// HighestLevelFails_Player, lastLevelFailedNumber decides. Equal numbers keep the larger fail
    /// count. A higher local number pushes the local pair onto the other context. A higher other
    /// number copies its pair into the current context: local 40 against other 42 makes the current
    /// context take the other's count and 42.
    /// </summary>
    private void MergeLevelFailsData(ContextVault otherContext)
    {
        var highestLevelFails = (long)Mathf.Max((TGTraits.GameActivity.FirstLevelFailed_Player ?? 0),
                                                          otherContext.FirstLevelFailed_Player);
        TGTraits.GameActivity.FirstLevelFailed_Player = highestLevelFails;
        MonoSingleton<ApiManager>.Instance.UserData.Context.FirstLevelFailed_Player = highestLevelFails;

        if (Context.lastLevelFailedNumber == otherContext.lastLevelFailedNumber)
        {
            var highestFailCounter = (long)Mathf.Max((TGTraits.GameActivity.HighestLevelFails_Player ?? 0),
                                                               otherContext.HighestLevelFails_Player);
            TGTraits.GameActivity.HighestLevelFails_Player = highestFailCounter;
            MonoSingleton<ApiManager>.Instance.UserData.Context.HighestLevelFails_Player = highestFailCounter;
            Context.HighestLevelFails_Player = highestFailCounter;
        }
        else if (Context.lastLevelFailedNumber > otherContext.lastLevelFailedNumber)
        {
            // detecting the same state case, when both devices keep syncing levels with minor fails
            otherContext.HighestLevelFails_Player = Context.HighestLevelFails_Player;
            otherContext.lastLevelFailedNumber = Context.lastLevelFailedNumber;
        }
        else
        {
            Context.HighestLevelFails_Player = otherContext.HighestLevelFails_Player;
            Context.lastLevelFailedNumber = otherContext.lastLevelFailedNumber;
        }
    }

    /// <summary>
    /// Zeroes only the traits that the device loop adds to with +=. Compared traits such as
    /// LastLevelPlayed_Player are left as they are and overwritten in the loop.
    /// </summary>
    private void ResetPlayerTotalsContext()
    {
        TGTraits.GameActivity.TotalGamesPlayed_Player = 0;

        TGTraits.PlayerProfile.SessionsPlayedD3_Player = 0;

        TGTraits.GameEngagement.TotalSessionsPlayed_Player = 0;

        TGTraits.Economy.PGB3MovesUseCount_Player = 0;
        TGTraits.Economy.PGBArrowVolleyUseCount_Player = 0;
        TGTraits.Economy.PGBMagicWandUseCount_Player = 0;

        TGTraits.Economy.IGBArrowUseCount_Player = 0;
        TGTraits.Economy.IGBCharmBombUseCount_Player = 0;
        TGTraits.Economy.IGBSuperCharmStarUseCount_Player = 0;
        TGTraits.Economy.IGBSuperVolleyUseCount_Player = 0;
    }

    /// <summary>
    /// Expands one device's array into dates and adds each day's count into the shared map,
    /// creating the key when absent: two devices with 3 and 2 games on the same date give 5.
    /// </summary>
    private void MergePlayedPerDayInfos(Dictionary<DateTime, int> to, DateTime fromStart, int[] fromPerDay)
    {
        Dictionary<DateTime, int> other = ReadPlayedPerDayFromVault(fromStart, fromPerDay);

        foreach (KeyValuePair<DateTime, int> kvp in other)
        {
            // add the values together across all devices in the context
            if (to.ContainsKey(kvp.Key))
            {
                to[kvp.Key] += kvp.Value;
            }
            else
            {
                to[kvp.Key] = kvp.Value;
            }
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="info"></param>
    /// <param name="startTime"></param>
    /// <param name="vaultData"></param>
    /// <returns>A dictionary containing the data removed from the range</returns>
    public Dictionary<DateTime, int> IncrementPlayedPerDay(Dictionary<DateTime, int> info, ref DateTime startTime, ref int[] vaultData)
    {
        // Prunes old days before counting today so the repacked array stays within its window. It
        // then bumps today's local-date count and repacks the map into the array, which also moves
        // startTime to the earliest kept date. The dropped days are returned so callers can add
        // them to Post30DaysPlayedTotal.
        DateTime dateNow = GetDateToday();

        // A MinValue start means nothing was written yet, so today becomes the start; the repack
        // below recomputes it from the map anyway.
        if (startTime == DateTime.MinValue)
        {
            startTime = dateNow;
        }

        Dictionary<DateTime, int> removedDates = PruneDatesFromPlayedPerDay(info);

        if (!info.ContainsKey(dateNow))
            info[dateNow] = 0;

        info[dateNow]++;

        WritePlayedPerDayForVault(info, ref startTime, ref vaultData);

        return removedDates;
    }

    /// <summary>
    /// Drops every date at least MAX_DAYS_PLAYED whole days before today and returns the dropped
    /// dates whose count was nonzero. Zero-filled days vanish without being reported. With today
    /// the 31st of March, the 1st is 30 days back and goes, while the 2nd stays. Today and later
    /// dates are never touched, and the returned map is never null.
    /// </summary>
    private Dictionary<DateTime, int> PruneDatesFromPlayedPerDay(Dictionary<DateTime, int> info)
    {
        Dictionary<DateTime, int> removedPlayedDates = new Dictionary<DateTime, int>();
        DateTime dateNow = GetDateToday();

        //get rid of older than certain days number info
        List<DateTime> keys = info.Keys.ToList();
        if (keys.Count > 0)
        {
            // Iterates a copied key list because entries are removed inside the loop.
            foreach (var date in keys)
            {
                if (date < dateNow)
                {
                    if ((dateNow - date).Days >= MAX_DAYS_PLAYED)
                    {
                        if (info[date] > 0)
                        {
                            removedPlayedDates[date] = info[date];
                        }
                        info.Remove(date);
                    }
                }
            }
        }

        return removedPlayedDates;
    }

    /// <summary>
    /// Records one game in two places: per local day in the current device's array, and per session
    /// start in GamesPerSessionInfo when a session is running. Session keys are full timestamps,
    /// and the same 30-day pruning applies to them.
    /// </summary>
    public void IncrementGamesPlayed()
    {
        if (GamesPlayedPerDayInfo == null)
        {
            GamesPlayedPerDayInfo = new Dictionary<DateTime, int>();
        }

        IncrementPlayedPerDay(GamesPlayedPerDayInfo, ref Context.GamesPlayedPerDayStart, ref Context.GamesPlayedPerDay);

        var currentSession = GetCurrentSession();
        // A session whose start is not after DateTime.MinValue is treated as none, and the
        // per-session count is skipped.
        if (currentSession.SessionStartAt > DateTime.MinValue)
        {
            if (GamesPerSessionInfo == null)
            {
                GamesPerSessionInfo = new Dictionary<DateTime, int>();
            }

            PruneDatesFromPlayedPerDay(GamesPerSessionInfo);

            if (!GamesPerSessionInfo.ContainsKey(currentSession.SessionStartAt))
            {
                GamesPerSessionInfo[currentSession.SessionStartAt] = 0;
            }

            GamesPerSessionInfo[currentSession.SessionStartAt]++;
        }
    }

    /// <summary>
    /// Each window runs from just after today minus N days up to today, so the 7-day figure covers
    /// today and the 6 days before it: on the 10th it sums the 4th through the 10th. A null map
    /// leaves the traits untouched.
    /// </summary>
    public void CalculateContextGamesPlayedValues(Dictionary<DateTime, int> info)
    {
        DateTime today = GetDateToday();

        if (info != null)
        {
            var last7Days = info.Where(d => d.Key > (today - TimeSpan.FromDays(7)) && d.Key <= today);
            TGTraits.GameActivity.GamesPlayedLast7Days_Player = last7Days.Select(c => c.Value).Sum();

            var last14Days = info.Where(d => d.Key > (today - TimeSpan.FromDays(14)) && d.Key <= today);
            TGTraits.GameActivity.GamesPlayedLast14Days_Player = last14Days.Select(c => c.Value).Sum();
        }
    }

    /// <summary>
    /// Averages over the seven most recent days that have at least one session, not over seven
    /// calendar days, and leaves out days after the current session start. Every chosen day has a
    /// count of at least one, so sessionsLast7Days is never below daysPlayed and the per-session
    /// division never divides by zero. Example: 2 and 1 sessions on two days with 6 games give 1.5
    /// sessions per day, 3 games per day and 2 games per session.
    /// </summary>
    public void CalculateContextActiveGames(Dictionary<DateTime, int> gamesInfo, Dictionary<DateTime, int> sessionsInfo)
    {
        DateTime currentSession = GetCurrentSession().SessionStartAt;

        // Filter out missing days, or days played in session after the tree was cleared
        var dateEnumerable = sessionsInfo.Where(i => i.Value > 0 && i.Key <= currentSession).Select(d => d.Key);

        List<DateTime> playedDates = dateEnumerable.ToList();
        // Sorts newest first so that Take(7) picks the most recent active days.
        playedDates.Sort((a, b) => b.CompareTo(a));
        IEnumerable<DateTime> lastActive7Days = playedDates.Take(7);

        // get all sessions in last active 7 days
        int sessionsLast7Days = 0;
        int daysPlayed = lastActive7Days.Count();

        if (daysPlayed > 0)
        {
            foreach (var date in lastActive7Days)
            {
                sessionsLast7Days += sessionsInfo[date];
            }
            TGTraits.GameEngagement.SessionsPerDay_Player = (double)sessionsLast7Days / (double)daysPlayed;

            // Counts games only on the chosen session days; a day with games but no recorded
            // session adds nothing.
            IEnumerable<int> gamesLast7Days = gamesInfo.Where(g => lastActive7Days.Contains(g.Key)).Select(v => v.Value);
            int total = gamesLast7Days.Sum();
            TGTraits.GameActivity.GamesPerDay_Player = (double)total / (double)daysPlayed;
            TGTraits.GameActivity.GamesPerSession_Player = (double)total / (double)sessionsLast7Days;
        }
    }

    /// <summary>
    /// Counts a session once per session start. The first call for a new start records it and
    /// returns true; later calls in the same session only refresh LastActiveAt_Player and return
    /// false. Days pruned from the session map are added to Post30DaysPlayedTotal, and the local
    /// save runs only on the counting path.
    /// </summary>
    public bool IncrementSessionsPlayedPerDay()
    {
        Context.LastActiveAt_Player = DateTime.UtcNow;

        if (SessionsPerDayInfo == null)
        {
            SessionsPerDayInfo = new Dictionary<DateTime, int>();
        }

        var currentSession = GetCurrentSession();
        if (Context.LastSessionStartAt == currentSession.SessionStartAt)
        {
            return false;
        }
        Context.LastSessionStartAt = currentSession.SessionStartAt;

        Dictionary<DateTime, int> removedDates = IncrementPlayedPerDay(SessionsPerDayInfo, ref Context.SessionPerDayStart, ref Context.SessionsPerDay);
        if (removedDates != null && removedDates.Count > 0)
        {
            Post30DaysPlayedTotal += removedDates.Count;
        }

        // Track D3 counter; only count sessions within the first days after a valid install date
        var justDate = new DateTime(ApiManager.InstallDate.Year, ApiManager.InstallDate.Month, ApiManager.InstallDate.Day);
        // Counts while today is fewer than 4 days after the install date: with an install on the
        // 1st, sessions through the 4th count and the 5th does not. An install date of MinValue
        // skips the count.
        if (ApiManager.InstallDate > DateTime.MinValue && (GetDateToday() - justDate) < TimeSpan.FromDays(4))
        {
            Context.SessionsPlayedD3_Player++;
        }

        Context.TotalSessionsPlayed_Player = SyleRex.TG.TGTelemetry.TotalSessionsPlayed;

        ApiManager.Instance.SaveLocal();

        return true;
    }

    /// <summary>
    /// Uses the same windows as the games version. It also refreshes the current device's
    /// TotalSessionsPlayed_Player from telemetry, even when the map is null.
    /// </summary>
    public void CalculateContextSessionPlayedValues(Dictionary<DateTime, int> info)
    {
        DateTime today = GetDateToday();

        if (info != null)
        {
            var daysLast7 = info.Where(d => d.Key > (today - TimeSpan.FromDays(7)) && d.Key <= today);
            int last7Days = daysLast7.Select(c => c.Value).Sum();
            TGTraits.GameEngagement.SessionsPlayedLast7Days_Player = last7Days;

            var daysLast14 = info.Where(d => d.Key > (today - TimeSpan.FromDays(14)) && d.Key <= today);
            TGTraits.GameEngagement.SessionsPlayedLast14Days_Player = daysLast14.Select(c => c.Value).Sum();
        }

        Context.TotalSessionsPlayed_Player = SyleRex.TG.TGTelemetry.TotalSessionsPlayed;
    }

    /// <summary>
    /// Counts only days with a nonzero session count, so zero-filled slots do not inflate the
    /// result. The total adds legacy days (the -1 marker clamped to 0), the days already pruned and
    /// the days still in the map: -1, 12 and 20 give 32.
    /// </summary>
    public void CalculateContextDaysPlayedValues(Dictionary<DateTime, int> info)
    {
        DateTime today = GetDateToday();

        if (info != null)
        {
            TGTraits.GameEngagement.DaysPlayedLast7Days_Player = info.Count((KeyValuePair<DateTime, int> d) => d.Value > 0 && d.Key > (today - TimeSpan.FromDays(7)) && d.Key <= today);
            TGTraits.GameEngagement.DaysPlayedLast14Days_Player = info.Count((KeyValuePair<DateTime, int> d) => d.Value > 0 && d.Key > (today - TimeSpan.FromDays(14)) && d.Key <= today);

            TGTraits.GameEngagement.TotalDaysPlayed_Player = Math.Max(legacy_days_played, 0) + Post30DaysPlayedTotal + info.Count((KeyValuePair<DateTime, int> i) => i.Value > 0);
        }
    }

    /// <summary>
    /// Packs the map into the fixed array starting at its earliest date, one slot per calendar day,
    /// and writes 0 for days missing from the map. Example with 2 games on the 1st and 1 on the
    /// 3rd: slot 0 gets 2, slot 1 gets 0 for the 2nd, slot 2 gets 1 and the remaining slots get 0.
    /// Dates past the last slot are not stored, and a null or empty map leaves both the array and
    /// the start unchanged.
    /// </summary>
    private void WritePlayedPerDayForVault(Dictionary<DateTime, int> info,
                                           ref DateTime startTime,
                                           ref int[] vaultData)
    {
        if (info == null || info.Count == 0)
        {
            return;
        }

        List<DateTime> sortedDates = info.Keys.ToList();
        sortedDates.Sort((a, b) => a.CompareTo(b));
        startTime = sortedDates[0];
        DateTime nextExpectedDate = startTime;

        int foundDates = 0;
        for (int i = 0; i < vaultData.Length; i++)
        {
            // Potentially need to handle dates that are missing... fill in w/ 0
            DateTime? nextDateToApply = null;
            if (foundDates < sortedDates.Count)
            {
                nextDateToApply = sortedDates[foundDates];
            }

            if (nextDateToApply == null)
            {
                vaultData[i] = 0;
            }
            else if ((nextDateToApply.Value - nextExpectedDate).Days > 1)
            {
                // A gap of more than one day writes a zero and advances the expected date by one
                // day without using up the pending date, until that date is adjacent.
                vaultData[i] = 0;
                nextExpectedDate += TimeSpan.FromDays(1);
            }
            else
            {
                vaultData[i] = info[nextDateToApply.Value];
                nextExpectedDate = nextDateToApply.Value;
                foundDates++;
            }
        }
    }

    /// <summary>
    /// Rebuilds the in-memory session and game maps from the current device's arrays, replacing
    /// whatever they held, then saves. Merge calls it after adopting a copy of this device's
    /// context with more games.
    /// </summary>
    public void RestoreExistingPlayedPerDayFromVault()
    {
        SessionsPerDayInfo = ReadPlayedPerDayFromVault(Context.SessionPerDayStart, Context.SessionsPerDay);
        GamesPlayedPerDayInfo = ReadPlayedPerDayFromVault(Context.GamesPlayedPerDayStart, Context.GamesPlayedPerDay);
        ApiManager.Instance.SaveLocal();
    }

    /// <summary>
    /// Inverse of the packing: slot i becomes the start plus i days, zeros included, so the map has
    /// one key per slot. A null or empty array returns null.
    /// </summary>
    private Dictionary<DateTime, int> ReadPlayedPerDayFromVault(DateTime startTime, int[] daysArray)
    {
        if (daysArray == null || daysArray.Length == 0)
        {
            return null;
        }

        Dictionary<DateTime, int> ret = new Dictionary<DateTime, int>();
        for (int i = 0; i < daysArray.Length; i++)
        {
            ret[startTime + TimeSpan.FromDays(i)] = daysArray[i];
        }
        return ret;
    }

    /// <summary>
    /// Local midnight today. Every per-day key uses this local calendar date, while
    /// LastActiveAt_Player is stamped in UTC.
    /// </summary>
    private DateTime GetDateToday()
    {
        DateTime time = DateTime.Now;
        time = new DateTime(time.Year, time.Month, time.Day);
        return time;
    }

    /// <summary>
    /// The latest entry in the telemetry session list, or a freshly constructed TGSessionInfo when
    /// the list is empty.
    /// </summary>
    private TGSessionInfo GetCurrentSession()
    {
        return SyleRex.TG.TGTelemetry.SessionList.Count > 0 ? SyleRex.TG.TGTelemetry.SessionList[SyleRex.TG.TGTelemetry.SessionList.Count - 1] : new TGSessionInfo();
    }

    /// <summary>
    /// A logistic function of a weighted sum of platform flags and play counters, so the result
    /// falls in the range 0 to 1 and a larger sum moves it toward 1. Each platform flag is 1 or 0
    /// depending on Application.platform.
    /// </summary>
    public double CalculateLikelihoodToPayRatio()
    {
        double theta = 0;
        double isAndroid = Application.platform == RuntimePlatform.Android ? 1 : 0;
        double isIOS = Application.platform == RuntimePlatform.IPhonePlayer ? 1 : 0;
        double isWindows = Application.platform == RuntimePlatform.WebGLPlayer ? 1 : 0;

        int sessionsPlayed = SyleRex.TG.TGTelemetry.TotalSessionsPlayed;
        // A trait not set yet (a new player's games, friends without Facebook) counts as 0.
        long gamesPlayed = TGTraits.GameActivity.TotalGamesPlayed.GetValueOrDefault();
        int livesMinD7 = MinLivesDevice;
        long highestLevel = TGTraits.GameActivity.HighestLevel_Player.GetValueOrDefault();
        long charmCount = TGTraits.CharmKingExtensions.TotalFriends.GetValueOrDefault();

        theta = 1 / (1 + Math.Exp(
          -(
            -2.9265
            - (0.6591 * isWindows)   // Note, this value in the python model is negative.  -0.6591
            - (1.0704 * isAndroid)
            - (0.0328 * isIOS)
            - (0.0372 * sessionsPlayed)
            + (0.0083 * gamesPlayed)
            - (0.31645 * livesMinD7)
            + (0.004 * highestLevel)
            + (0.0133 * charmCount)
          )
        ));

        return theta;
    }

    /// <summary>
    /// Refreshes PayerModelScore, then decides in order. A paying player is never eligible, an
    /// existing true stays true, and a legacy payer flag of 0 makes the player eligible. Otherwise
    /// the non-payer days rule or a score at or below the cutoff decides. The score cannot drop
    /// below 0, so the -1 cutoff for fewer than 3 days leaves only the non-payer rule, and past 36
    /// days the cutoff of 1 always passes. Example: 8 days with score 0.04, under 0.05, is
    /// eligible.
    /// </summary>
    public void CalculateAdEligible()
    {
        PayerModelScore = CalculateLikelihoodToPayRatio();

        // Players that have purchased something since the last time client data was cleared, are automatically non ad-eligible
        bool isAPayer = MonoSingleton<AdService>.Instance.IsPayingPlayer();

        if (isAPayer)
        {
            TGTraits.PlayerProfile.AdEligible = false;
            return; // already positively determined to be a payer for this item
        }

        // An existing false is not kept; it is recomputed below.
        if (TGTraits.PlayerProfile.AdEligible.HasValue)
        {
            if (TGTraits.PlayerProfile.AdEligible.Value == true)
            {
                return; // already positively determined to be Not-a-payer for production run. Value must carry for this helper
            }
        }

        if (legacy_is_likely_payer == 0)
        {
            TGTraits.PlayerProfile.AdEligible = true;
            return;
        }

        double thetaCutoff = GetLikelihoodToPayThetaCutoff(TGTelemetry.TotalDaysPlayedDevice);

        bool value = AdService.NonPayerDaysMeetsShowAdThreshold || PayerModelScore <= thetaCutoff;

        TGTraits.PlayerProfile.AdEligible = value;
    }

    /// <summary>
    /// Fixed table by days played on this device: 0.01 at 3 days rising to 0.06 at 9, 0.1 for 10 to
    /// 16 days, 0.2 for 17 to 36 days and 1 beyond.
    /// </summary>
    private double GetLikelihoodToPayThetaCutoff(int numDaysPlayed)
    {
        if (numDaysPlayed < 3)
        {
            return -1;
        }

        if (numDaysPlayed == 3)
        {
            return .01;
        }
        if (numDaysPlayed == 4)
        {
            return .02;
        }
        if (numDaysPlayed == 5)
        {
            return .025;
        }
        if (numDaysPlayed == 6)
        {
            return .03;
        }
        if (numDaysPlayed == 7)
        {
            return .04;
        }
        if (numDaysPlayed == 8)
        {
            return .05;
        }
        if (numDaysPlayed == 9)
        {
            return .06;
        }
        if (numDaysPlayed >= 10 && numDaysPlayed <= 16)
        {
            return .1;
        }
        if (numDaysPlayed >= 17 && numDaysPlayed <= 36)
        {
            return .2;
        }

        return 1;
    }

    /// <summary>
    /// Removes only the first request with the matching id and then stops; when nothing matches,
    /// nothing is broadcast.
    /// </summary>
    public void RemoveCachedRequest(string requestId)
    {
        for (int i = 0; i < cachedRequests.Count; ++i)
        {
            if (cachedRequests[i].RequestId == requestId)
            {
                cachedRequests.RemoveAt(i);
                Messenger.Broadcast(OnCachedRequestRemoved);
                break;
            }
        }
    }

    /// <summary>
    /// Per-device view of DeviceAppUpgradeSent. An unknown device reads false, and setting writes
    /// only the running device's key.
    /// </summary>
    [JsonIgnore]
    public bool HasSentAppUpgradeEvent
    {
        get
        {
            if (DeviceAppUpgradeSent.ContainsKey(TGApi.DeviceId))
            {
                return DeviceAppUpgradeSent[TGApi.DeviceId];
            }
            return false;
        }
        set { DeviceAppUpgradeSent[TGApi.DeviceId] = value; }
    }

    /// <summary>
    /// Replaces the list instead of clearing it, so any reference to the old list keeps its
    /// contents.
    /// </summary>
    public void ClearCharmBracelet()
    {
        charmBraceletOrder = new List<string>();
    }

    /// <summary>
    /// Matches entries by side_game_id and keeps the higher level. Unmatched remote entries are
    /// collected and appended after the loop, so Find never sees them, and an id repeated in the
    /// remote list is appended once per occurrence. The remote objects are added by reference.
    /// </summary>
    private void Merge(List<SELevel> to, List<SELevel> from)
    {
        var toAdd = new List<SELevel>();
        for (var i = 0; i < @from.Count; i++)
        {
            var dataTo = to.Find(x => x.side_game_id == from[i].side_game_id);
            if (dataTo != null)
            {
                dataTo.current_level = Math.Max(dataTo.current_level, @from[i].current_level);
            }
            else
            {
                toAdd.Add(@from[i]);
            }
        }

        to.AddRange(toAdd);
    }

    /// <summary>
    /// Same pattern for claim states: the larger is_claimed wins, so a claim recorded on either
    /// side is kept.
    /// </summary>
    private void Merge(List<SEClaimState> to, List<SEClaimState> from)
    {
        var toAdd = new List<SEClaimState>();
        for (var i = 0; i < @from.Count; i++)
        {
            var dataTo = to.Find(x => x.side_game_id == from[i].side_game_id);
            if (dataTo != null)
            {
                dataTo.is_claimed = Math.Max(dataTo.is_claimed, @from[i].is_claimed);
            }
            else
            {
                toAdd.Add(@from[i]);
            }
        }

        to.AddRange(toAdd);
    }

    /// <summary>
    /// Same pattern for dialog states: the larger is_displayed wins.
    /// </summary>
    private void Merge(List<SEDialogState> to, List<SEDialogState> from)
    {
        var toAdd = new List<SEDialogState>();
        for (var i = 0; i < @from.Count; i++)
        {
            var dataTo = to.Find(x => x.side_game_id == from[i].side_game_id);
            if (dataTo != null)
            {
                dataTo.is_displayed = Math.Max(dataTo.is_displayed, @from[i].is_displayed);
            }
            else
            {
                toAdd.Add(@from[i]);
            }
        }

        to.AddRange(toAdd);
    }

    /// <summary>
    /// Items are matched by name and the larger quantity wins, which is not a sum: 3 and 5 give 5.
    /// </summary>
    private void Merge(List<Item> to, List<Item> from)
    {
        var toAdd = new List<Item>();
        for (var i = 0; i < @from.Count; i++)
        {
            var dataTo = to.Find(x => x.name == from[i].name);
            if (dataTo != null)
            {
                dataTo.quantity = Math.Max(dataTo.quantity, @from[i].quantity);
            }
            else
            {
                toAdd.Add(@from[i]);
            }
        }

        to.AddRange(toAdd);
    }

    /// <summary>
    /// Indexes the local scores by level, so ToDictionary throws if the local list repeats a level.
    /// The dictionary holds the same Score objects, so raising a score through it updates the list
    /// itself, and remote levels not found locally are appended.
    /// </summary>
    private void Merge(List<Score> to, List<Score> from)
    {
        var levels = to.ToDictionary(scoreOld => scoreOld.level);
        for (var i = 0; i < @from.Count; i++)
        {
            if (levels.ContainsKey(@from[i].level))
            {
                if (@from[i].score <= levels[@from[i].level].score) continue;
                levels[@from[i].level].score = @from[i].score;
            }
            else
            {
                to.Add(@from[i]);
            }
        }
    }

    /// <summary>
    /// Takes the index-wise max, then appends the remote tail: [3,1] and [2,2,3] give [3,2,3].
    /// </summary>
    private void Merge(List<int> to, List<int> from)
    {
        for (var i = 0; i < @from.Count; i++)
        {
            if (i < to.Count)
            {
                to[i] = Mathf.Max(@from[i], to[i]);
            }
            else
            {
                to.Add(@from[i]);
            }
        }
    }

    /// <summary>
    /// Builds a new list whose first maxCount slots take the higher of the two inputs, with missing
    /// entries counting as 0. It then pads with zeros up to the longer input's length, so stars
    /// beyond maxCount are reset. Example: to [3,2], from [1,3,2] and maxCount 2 give [3,3,0]. When
    /// maxCount exceeds both lengths, minRest is negative and no padding is added.
    /// </summary>
    private List<int> CreateStarsMerge(List<int> to, List<int> from, int maxCount)
    {
        var merged = new List<int>();
        var maxChecked = Mathf.Max(from.Count, to.Count);
        var minRest = maxChecked - maxCount;

        for (var i = 0; i < maxCount; i++)
        {
            var starFrom = from.Count > i ? from[i] : 0;
            var starTo = to.Count > i ? to[i] : 0;
            var star = Mathf.Max(starFrom, starTo);
            merged.Add(star);
        }

        for (var i = 0; i < minRest; i++)
        {
            merged.Add(0);
        }

        return merged;
    }

    /// <summary>
    /// A remote quest replaces every local field except id only when its current_count is strictly
    /// higher; on a tie the local quest is kept.
    /// </summary>
    private void Merge(List<Quest> to, List<Quest> from)
    {
        var toAdd = new List<Quest>();
        for (var i = 0; i < @from.Count; i++)
        {
            var dataTo = to.Find(x => x.id == from[i].id);
            if (dataTo == null)
            {
                toAdd.Add(@from[i]);
                continue;
            }

            if (from[i].current_count <= dataTo.current_count) continue;
            dataTo.current_count = from[i].current_count;
            dataTo.creation_date = from[i].creation_date;
            dataTo.isNew = from[i].isNew;
            dataTo.seen = from[i].seen;
            dataTo.special_data = from[i].special_data;
            dataTo.type = from[i].type;
        }

        to.AddRange(toAdd);
    }

    /// <summary>
    /// Union by level: new levels are appended, and an existing level is never replaced.
    /// </summary>
    private void Merge(List<DailyChallengeLevel> to, List<DailyChallengeLevel> from)
    {
        for (var i = 0; i < @from.Count; i++)
        {
            if (to.All(x => x.level != @from[i].level))
            {
                to.Add(@from[i]);
            }
        }
    }

    /// <summary>
    /// Combines a remote profile into this one. It throws when the profile is not a UserData and
    /// otherwise returns true. Progress values mostly take the larger or later value (the earlier
    /// one for sale cooldowns), and flags only turn on. Order matters: device contexts are adopted
    /// before MergeAllDeviceContextValues reads them, and previousLevel is captured before
    /// current_level rises so the item and region hooks can compare.
    /// </summary>
    public bool Merge(IPlayerProfile playerProfile)
    {
        var from = playerProfile as UserData;
        if (from == null)
        {
            throw new Exception("Player Profile types mismatch.");
        }

        var previousLevel = current_level;

        current_level = Mathf.Max(current_level, from.current_level);
        last_session_at = Mathf.Max(last_session_at, from.last_session_at);
        unlocked_to = Mathf.Max(unlocked_to, from.unlocked_to);

        Merge(score, from.score);

        // Star slots are kept only for levels below the merged current level: at level 5, the
        // first 4 entries take the larger values.
        stars = CreateStarsMerge(stars, from.stars, current_level - 1);

        facebook = facebook ?? from.facebook;

        foreach (KeyValuePair<string, UserData.ContextVault> contextPair in from.AllDeviceContext)
        {
            // Prevent overwrites from other devices by forcing persisted data to match
            if (contextPair.Key != TGApi.DeviceId && AllDeviceContext.ContainsKey(contextPair.Key))
            {
                // For another device already known locally, a later local SessionPerDayStart is
                // first copied onto the incoming context, so adopting that context below does not
                // bring back an older day window.
                if (AllDeviceContext[contextPair.Key].SessionPerDayStart > contextPair.Value.SessionPerDayStart)
                {
                    contextPair.Value.SessionPerDayStart = AllDeviceContext[contextPair.Key].SessionPerDayStart;
                    contextPair.Value.SessionsPerDay = AllDeviceContext[contextPair.Key].SessionsPerDay;
                    ApiManager.Instance.SaveLocal();
                }
            }

            // Another device's context is always taken from the remote copy. The running device's
            // context is replaced only when the remote one shows more games than the local current
            // context, and the in-memory maps are then rebuilt from the arrays.
            bool hasMoreGamesPlayed = Context.TotalGamesPlayed_Player < contextPair.Value.TotalGamesPlayed_Player;
            if (contextPair.Key != TGApi.DeviceId || hasMoreGamesPlayed)
            {
                AllDeviceContext[contextPair.Key] = contextPair.Value;
                if (hasMoreGamesPlayed)
                {
                    RestoreExistingPlayedPerDayFromVault();
                }
            }
        }

        CherriesToCompensate = from.CherriesToCompensate;
        if (CherriesCompensatedLocal < CherriesToCompensate)
        {
            ApiManager.Instance.CherryBalance += CherriesToCompensate - CherriesCompensatedLocal;
            CherriesCompensatedLocal = CherriesToCompensate;
        }

        if (from.TalesData.CurrentTaleId > TalesData.CurrentTaleId)
        {
            TalesData.CurrentTaleId = from.TalesData.CurrentTaleId;
        }

        foreach (var progress in from.TalesData.TalesProgress)
        {
            // Negative tale keys are skipped here, and the -1 key is removed after the loop.
            if (progress.Key < 0)
                continue;

            var progressDataFrom = progress.Value;
            if (!TalesData.TalesProgress.ContainsKey(progress.Key))
            {
                TalesData.TalesProgress[progress.Key] = progressDataFrom;
            }
            else
            {
                var progressDataTo = TalesData.TalesProgress[progress.Key];

                // A tale completed on either side ends up complete and inactive; otherwise it is
                // active if either side is active. A later remote chapter brings its task with it;
                // in any other case only the larger task id is taken.
                if (progressDataFrom.TaleComplete)
                {
                    progressDataTo.TaleComplete = true;
                    progressDataTo.IsActive = false;
                }

                if (!progressDataTo.TaleComplete && progressDataFrom.IsActive)
                {
                    progressDataTo.IsActive = true;
                }

                if (progressDataFrom.ChapterId > progressDataTo.ChapterId)
                {
                    progressDataTo.ChapterId = progressDataFrom.ChapterId;
                    progressDataTo.TaskId = progressDataFrom.TaskId;
                }
                else
                {
                    progressDataTo.TaskId = Mathf.Max(progressDataFrom.TaskId, progressDataTo.TaskId);
                }
            }
        }

        if (TalesData.TalesProgress.ContainsKey(-1))
        {
            TalesData.TalesProgress.Remove(-1);
        }

        TalesData.IsMapTutorialDisplayed = TalesData.IsMapTutorialDisplayed || from.TalesData.IsMapTutorialDisplayed;
        TalesData.IsTalesTutorialDisplayed = TalesData.IsTalesTutorialDisplayed || from.TalesData.IsTalesTutorialDisplayed;

        MergeAllDeviceContextValues(from);

        // Runs after the context merge and receives the level from before the merge.
        Game3Utility.ResolveItemBalancesPostSync(previousLevel);

        if (from.DeviceAppUpgradeSent.Count > 0)
        {
            foreach (KeyValuePair<string, bool> kvp in from.DeviceAppUpgradeSent)
            {
                // True wins and unknown devices are added, so a merge never clears a sent flag.
                if (!DeviceAppUpgradeSent.ContainsKey(kvp.Key) || kvp.Value)
                {
                    DeviceAppUpgradeSent[kvp.Key] = kvp.Value;
                }
            }
        }

        // Per-sale purchase and show counts keep the larger value; ids unknown locally are added
        // as they are.
        if (from.SalePurchaseCountMap != null)
        {
            foreach (KeyValuePair<int, int> kvp in from.SalePurchaseCountMap)
            {
                if (SalePurchaseCountMap.ContainsKey(kvp.Key) == false)
                {
                    SalePurchaseCountMap.Add(kvp.Key, kvp.Value);
                }
                else
                {
                    SalePurchaseCountMap[kvp.Key] = Mathf.Max(SalePurchaseCountMap[kvp.Key], from.SalePurchaseCountMap[kvp.Key]);
                }
            }
        }

        if(from.PersistentSaleShowCount != null)
        {
            foreach (KeyValuePair<int, int> saleId in from.PersistentSaleShowCount)
            {
                if (!PersistentSaleShowCount.ContainsKey(saleId.Key))
                {
                    PersistentSaleShowCount.Add(saleId.Key, saleId.Value);
                    continue;
                }

                PersistentSaleShowCount[saleId.Key] = Mathf.Max(PersistentSaleShowCount[saleId.Key], from.PersistentSaleShowCount[saleId.Key]);
            }
        }

        // Show and notification times keep whichever is later.
        PersistentSaleShowTime = PersistentSaleShowTime > from.PersistentSaleShowTime ? PersistentSaleShowTime : from.PersistentSaleShowTime;
        PersistentSaleNotificationTime = PersistentSaleNotificationTime > from.PersistentSaleNotificationTime ? PersistentSaleNotificationTime : from.PersistentSaleNotificationTime;
        
        foreach (KeyValuePair<int, DateTime> saleId in from.PersistentSaleCooldownExpiry)
        {
            if (PersistentSaleCooldownExpiry.ContainsKey(saleId.Key) == false)
            {
                PersistentSaleCooldownExpiry.Add(saleId.Key, saleId.Value);
                continue;
            }

            // For a sale on cooldown in both copies, the earlier expiry is kept.
            PersistentSaleCooldownExpiry[saleId.Key] = PersistentSaleCooldownExpiry[saleId.Key] < from.PersistentSaleCooldownExpiry[saleId.Key] ? PersistentSaleCooldownExpiry[saleId.Key] : from.PersistentSaleCooldownExpiry[saleId.Key];
        }

        if (from.leaderboardEventProgress != null && from.leaderboardEventProgress.Count > 0)
        {
            foreach (var kvp in from.leaderboardEventProgress)
            {
                if (leaderboardEventProgress.ContainsKey(kvp.Key))
                {
                    var toData = leaderboardEventProgress[kvp.Key];

                    // Flags only turn on, while score and last passed level keep the larger value.
                    if (kvp.Value.DidEnterTournament)
                    {
                        toData.DidEnterTournament = true;
                    }

                    if (kvp.Value.IsFinished)
                    {
                        toData.IsFinished = true;
                    }

                    if (kvp.Value.Score > toData.Score)
                    {
                        toData.Score = kvp.Value.Score;
                    }

                    if (kvp.Value.LastPassedLevelNum > toData.LastPassedLevelNum)
                    {
                        toData.LastPassedLevelNum = kvp.Value.LastPassedLevelNum;
                    }
                }
                else
                {
                    leaderboardEventProgress[kvp.Key] = kvp.Value;
                }
            }

            // This cleanup runs only when the remote copy had leaderboard data; a failure is
            // logged and the merge continues.
            try
            {
                LimitedTimeEventAssistant.LocalEvents.CleanLeaderboardData();
            }
            catch (Exception e)
            {
                //catch in case of invalid/corrupted data
                Log.Error("Failed to clean leaderboard post-merge data: " + e);

            }
        }

        // Example: a local stamp from yesterday and a remote stamp from today with 2 scrolls first
        // reset the local count to 0, then raise it to 2.
        if (LastScrollAddedTimeStamp.Date < DateTime.Now.Date)
        {
            RoyalTournamentScrollsGrantedToday = 0;
        }

        if (from.LastScrollAddedTimeStamp.Date >= DateTime.Now.Date)
        {
            RoyalTournamentScrollsGrantedToday = Mathf.Max(RoyalTournamentScrollsGrantedToday, from.RoyalTournamentScrollsGrantedToday);
        }

        LastScrollAddedTimeStamp = LastScrollAddedTimeStamp > from.LastScrollAddedTimeStamp ? LastScrollAddedTimeStamp : from.LastScrollAddedTimeStamp;

        LeaguesAssistant.MergeLeagueData(from.CurrentLeagueId);

        // The region hook runs only once RegionManager is initialized, with the level from before
        // the merge.
        if (RegionManager.IsInit)
        {
            MonoService<RegionManager>.Instance.HandleUserDataMerge(previousLevel);
        }

        ApiManager.Instance.SaveLocal(false);

        // Listeners hear MergeCompletedMessage only after the local save.
        Messenger.Broadcast(MergeCompletedMessage);

        return true;
    }

    /// <summary>
    /// Reads the ApiManager's profile, not this instance. Level 1 maps to index 0, and any level
    /// outside the list gives 0.
    /// </summary>
    public static int GetStarCount(int level)
    {
        var i = level - 1;

        return (i >= 0 && i < ApiManager.Instance.UserData.stars.Count) ? ApiManager.Instance.UserData.stars[i] : 0;
    }

    /// <summary>
    /// Same 1-based lookup within the event's list; an unknown event gives 0.
    /// </summary>
    public static int GetStarsForEventLevel(int eventId, int level)
    {
        var i = level - 1;

        return (i >= 0 && ApiManager.Instance.UserData.eventStars.ContainsKey(eventId) && i < ApiManager.Instance.UserData.eventStars[eventId].Count) ? ApiManager.Instance.UserData.eventStars[eventId][i] : 0;
    }

    /// <summary>
    /// Ignores levels below 1 and grows the list with zeros to reach the level: with 2 entries,
    /// level 5 adds three slots and sets index 4. The stars trait is then recomputed as the sum of
    /// the whole list.
    /// </summary>
    public static void SetStarCount(int level, int count)
    {
        if (level <= 0)
            return;

        var i = level - 1;

        if (i < ApiManager.Instance.UserData.stars.Count)
        {
            ApiManager.Instance.UserData.stars[i] = count;
        }
        else
        {
            const int nonStar = 0;
            for (int j = ApiManager.Instance.UserData.stars.Count; j <= i; j++)
            {
                ApiManager.Instance.UserData.stars.Add(nonStar);
            }
            ApiManager.Instance.UserData.stars[i] = count;
        }
        TGTraits.GameActivity.TotalStarsEarned_Player = ApiManager.Instance.UserData.stars.Sum();
    }

    /// <summary>
    /// Creates the event's list on demand and grows it to exactly level entries. The first Add
    /// raises the count and the loop starts from that new count, so from an empty list level 3 adds
    /// one zero and then two more, giving [0,0,stars]. Unlike SetStarCount, it updates no trait.
    /// </summary>
    public static void SetEventStarCount(int eventId, int level, int stars)
    {
        if (level <= 0)
            return;

        var i = level - 1;

        // There's no pre-existing entry in eventStars for this event yet... make one.
        if (!ApiManager.Instance.UserData.eventStars.ContainsKey(eventId))
            ApiManager.Instance.UserData.eventStars[eventId] = new List<int>();

        // Check if event stars list is long enough without adding anything.
        if (i < ApiManager.Instance.UserData.eventStars[eventId].Count)
        {
            ApiManager.Instance.UserData.eventStars[eventId][i] = stars;
        }
        else
        {
            // found list for this event,... but there are fewer levels than this one - buffer with 0 stars' worth, required for datalayer.
            ApiManager.Instance.UserData.eventStars[eventId].Add(0);
            const int nonStar = 0;
            for (int j = ApiManager.Instance.UserData.eventStars[eventId].Count; j <= i; j++)
            {
                ApiManager.Instance.UserData.eventStars[eventId].Add(nonStar);
            }
            ApiManager.Instance.UserData.eventStars[eventId][i] = stars;
        }
    }

    /// <summary>
    /// Returns the first entry for the level, or 0 when the level has none.
    /// </summary>
    public int GetLevelScore(int levelId)
    {
        int score = 0;
        List<Score> levels = this.score;
        Score levelScore = levels.Find(s => s.level == levelId);

        if (levelScore != null)
        {
            score = levelScore.score;
        }

        return score;
    }

    /// <summary>
    /// Overwrites the stored score even when the new one is lower. Star counts are written only
    /// when stars is 0 or more, so the default -1 leaves them alone.
    /// </summary>
    public static void SetScore(int levelId, int score, int stars = -1)
    {
        List<Score> levels = ApiManager.Instance.UserData.score;
        Score levelScore = levels.Find(s => s.level == levelId);

        if (levelScore == null)
        {
            levelScore = new Score();
            levelScore.level = levelId;
            levels.Add(levelScore);
        }

        levelScore.score = score;

        if (stars > -1)
        {
            SetStarCount(levelId, stars);
        }
    }

    /// <summary>
    /// A new empty list is allocated on every call as the fallback argument, whether or not the
    /// event exists.
    /// </summary>
    public List<Score> GetEventScores(int eventId)
    {
        return eventScores.GetOrAdd(eventId, new List<Score>());
    }

    // get event level score.
    public int GetEventLevelScore(int eventId, int levelId)
    {
        int score = 0;

        List<Score> levels = eventScores.GetOrAdd(eventId, new List<Score>());
        UserData.Score levelScore = levels.Find(s => s.level == levelId);

        if (levelScore != null)
        {
            score = levelScore.score;
        }

        return score;
    }

    /// <summary>
    /// Used by datalayer tp set user score for an event level.
    /// </summary>
    public static void SetEventScore(int eventId, int levelId, int score, int stars = -1)
    {
        // Same overwrite and star rules as SetScore, applied within the event's list.
        List<Score> levels = ApiManager.Instance.UserData.eventScores.GetOrAdd(eventId, new List<Score>());
        UserData.Score levelScore = levels.Find(s => s.level == levelId);

        if (levelScore == null)
        {
            levelScore = new Score();
            levelScore.level = levelId;
            levels.Add(levelScore);
        }

        levelScore.score = score;

        if (stars > -1)
        {
            SetEventStarCount(eventId, levelId, stars);
        }
    }

    /// <summary>
    /// Lets the score list be stored as a bare array of scores. Reading accepts a $values wrapper,
    /// an array of Score objects or an array of integers, and integers are mapped by position:
    /// [100, 250] becomes level 1 with 100 and level 2 with 250. Writing drops the level numbers,
    /// so a list holding only level 3 comes back as level 1.
    /// </summary>
    public class PublicScoresConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);

            JObject wrapper = token as JObject;
            if (wrapper != null)
            {
                JToken innerObj;
                if (wrapper.TryGetValue("$values", out innerObj))
                {
                    token = innerObj;
                }
            }

            JArray array = token as JArray;
            // An empty array fails HasValues, goes through the integer path and comes back as an
            // empty list.
            if (array != null && array.HasValues && array.First.Type != JTokenType.Integer)
            {
                return token.ToObject<List<Score>>();
            }

            List<int> tokens = token.ToObject<List<int>>();
            List<Score> scores = new List<Score>();

            for (var i = 0; i < tokens.Count; i++)
            {
                scores.Add(new Score { level = (i + 1), score = tokens[i] });
            }

            return scores;
        }

        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Clarification.")]
        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(List<Score>)) || (objectType == typeof(List<int>));
        }

        [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1119:StatementMustNotUseUnnecessaryParenthesis", Justification = "Clarification.")]
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Only a List<Score> is rewritten; any other value is serialized as given.
            if (value.GetType() == typeof(List<Score>))
            {
                List<Score> scoreList = (List<Score>)value;
                List<int> scoreValues = new List<int>();
                for (var i = 0; i < scoreList.Count; i++)
                {
                    scoreValues.Add(scoreList[i].score);
                }

                value = scoreValues;
            }

            serializer.Serialize(writer, value);
        }
    }

    /// <summary>
    /// Repairs a freshly loaded profile and saves locally only if something changed. It restores
    /// the app-upgrade flag and legacy_id from PlayerPrefs, derives stars from scores when there
    /// are none, and moves the pgb_3_moves quantity into pgb_3moves.
    /// </summary>
    public void PostLoad()
    {
        var dataFixed = false;

        AppUpgradeEventMonitor.LegacyId = legacy_id;

        if (!HasSentAppUpgradeEvent && PlayerPrefs.GetInt("AppUpgradEventSent") > 0)
        {
            HasSentAppUpgradeEvent = true;
            dataFixed = true;
        }

        // Restore ID from backup ID key as it is been seen that the api has completely lost this data when converting vault format on client
        var backupId = PlayerPrefs.GetString("backup_ID");

        if (string.IsNullOrEmpty(legacy_id) && !string.IsNullOrEmpty(backupId))
        {
            legacy_id = backupId;
            dataFixed = true;
            UnityEngine.Debug.LogError("Legacy backup ID restored because the " +
                   "legacy_id is missing");
        }

        // Stars are appended in score-list order, one per score entry.
        if (score.Count > 0 && stars.Count < 1)
        {
            foreach (Score scoreState in score)
            {
                stars.Add(ScoreStarFromMemory.LegacyThresholdCount(scoreState.level, scoreState.score));
            }

            dataFixed = true;
            UnityEngine.Debug.Log("Added " + stars.Count + " star counts to UserData");
        }

        // Merge Legacy pgb_3_moves item into updated name
        if (items != null && items.depletable != null && items.depletable.Count > 0)
        {
            UserData.Item depletableItem = items.depletable.Find(i => i.name == "pgb_3_moves");

            if (depletableItem != null)
            {
                // The quantity is added to the new item before the old entry is removed.
                ApiManager.Instance.IncreaseItemQuantity("pgb_3moves", depletableItem.quantity);
                items.depletable.Remove(depletableItem);
                dataFixed = true;
            }
        }

        if (dataFixed)
            ApiManager.Instance.SaveLocal(false);
    }

    /// <summary>
    /// Polls once per frame until login, then saves. Like any iterator it runs only when started as
    /// a coroutine.
    /// </summary>
    private IEnumerator SaveCoroutine()
    {
        while (!TGApi.IsLogin)
        {
            yield return null;
        }

        ApiManager.Instance.Save();
    }
}
