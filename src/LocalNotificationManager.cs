using System;
using System.Collections.Generic;
using UnityEngine;
using JALDATIX;
using SharedCore;
using UTNotifications;

/// <summary>
/// Provides an interface to schedule and cancel local notifications.
/// </summary>
public static class LocalNotificationManager
{
  private static bool badgeNumberEnabled = false;

  /// <summary>
  /// Checks if we are initialized on the Unity Notification Manager side.
  /// </summary>
  public static bool IsInit
  {
    // Instance is checked first, so this returns false rather than throwing before the manager
    // exists.
    get { return UTNotifications.Manager.Instance != null && UTNotifications.Manager.Instance.Initialized; }
  }

  // Notification group ids
  private const int LNGroupLifeRefill = 1;
  private const int LNGroupReactivation = 2;
  private const int LNGroupincentiveOffer = 4;
  private const int LNGroupLTLEEvent = 5;
  private const int LNGroupLUCEvent = 6;
  private const int LNGroupSCEvent = 7;
  private const int LNGroupKOTHEvent = 8;
  private const int LNGroupCBEvent = 9;
  private const int LNGroupTreasureHuntEvent = 10;
  private const int LNGroupUnlimitedLives = 11;
  private const int LNGroupTournamentEvent = 12;
  private const int LNGroupStreakEvent = 13;
  private const int LNGroupMagicMatchEvent = 14;
  private const int LNGroupBadgeCollectionEvent = 15;
  private const int LNGroupTravelingTraderEvent = 16;

  /// <summary>
  /// Notification ids share one space across all features, so each start id plus its count must
  /// stay below the next range: 1-3 reactivation, 4 life refill, 6-8 incentive, 9-12 LTLE, 13-37
  /// LUC, 63-87 SC, 200 upward in steps of 50 for the other events, 450-454 unlimited lives, 1200
  /// cherry tree, 10000 QA.
  /// </summary>
  private static readonly int CherryTreeNotificationId = 1200;

  // Ids for our reactivation notification groups
  private const int ReactivationStartId = 1;
  private const int ReactivationTotalCount = 3;

  private const int OneDayInSecs = (60 * 60 * 24);
  private const int OneHourInSecs = (60 * 60);

  private const int LifeRefillStartId = 4;
  private const int LifeRefillTotalCount = 1;

  // Ids for our incentive offer notification groups
  private const int IncentiveOfferStartId = 6;
  private const int IncentiveOfferTotalCount = 3;

  // Ids for LTLE LN event
  private const int LTLEEventStartID = 9;
  private const int LTLEEventTotalCount = 4;

  // Id for LUC LN event
  private const int LUCEventStartID = 13;
  private const int LUCEventTotalCount = 25; // LUC needs 25 notifications. 

  // Id for SC LN event
  private const int SCEventStartID = 63;
  private const int SCEventTotalCount = 25; // SC needs 25 notifications. 

  private const int KOTHEventStartID = 200;
  private const int KOTHEventTotalCount = 4; // KOTH needs 4 notifications (Cloudy Climb)

  private const int CBEventStartID = 250;
  private const int CBEventTotalCount = 4; // CB needs 4 notifications (Charm Bracelet)
  
  //Id for Treasure Hunt Local Notification
  private const int TreasureHuntEventStartID = 300; 
  private const int TreasureHuntEventTotalCount = 4; 
  
  // Id for Royal Tournament Local Notification
  private const int RoyalTournamentEventStartID = 350;
  private const int RoyalTournamentEventTotalCount = 4;
  
  // Id for Star Tournament Local Notification
  private const int StarTournamentEventStartID = 400;
  private const int StarTournamentEventTotalCount = 4;

  private const int UnlimitedLivesRefillStartId = 450;
  private const int UnlimitedLivesRefillCount = 5;

  // Sunshine Streak event local notification
  private const int StreakEventStartID = 500;
  private const int StreakEventTotalCount = 4;
  
  // MagicMatch event local notification
  private const int MagicMatchEventStartID = 550;
  private const int MagicMatchEventTotalCount = 4;
  
  // BadgeCollection event local notification
  private const int BadgeCollectionEventStartID = 600;
  private const int BadgeCollectionEventTotalCount = 4;
  
  // TravelingTrader event local notification
  private const int TravelingTraderEventStartID = 650;
  private const int TravelingTraderEventTotalCount = 4;

  // Id for QA test notifications
  private const int TestNotificationId = 10000;

  private static Dictionary<LimitedTimeEventAssistant.EventType, NotificationCollection> notificationCollectionData = new Dictionary<LimitedTimeEventAssistant.EventType, NotificationCollection>();
  private static Dictionary<int, NotificationCollection> _notificationCollectionByGroupData = new Dictionary<int, NotificationCollection>();

  
  /// <summary>
  /// Call this ONLY when we want to refresh our scheduled local notifications. Meant to be called after
  /// app focus change or config updates.
  /// This will re-schedule reactivation notifications if config is enabled.
  /// </summary>
  public static void Refresh()
  {
    // Both the remote config and the device setting must allow notifications. Otherwise nothing is
    // rescheduled, and already scheduled notifications are left as they are.
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }

    if (!DeviceUtility.IsLocalNotificationsEnabled()) {
      return;
    }

    // This follows the same order as startup. ScheduleIncentiveOfferNotifications cancels
    // reactivation id 3, so it has to run after ScheduleReactivationNotifications.
    ScheduleReactivationNotifications();
    ScheduleClaimCherryNotifications();
    ScheduleIncentiveOfferNotifications();
    ScheduleLifeRefillNotifications();
    ScheduleUnlimitedLifeRefillNotifications();
  }

  /// <summary>
  /// This function needs to be called once to initialize and schedule default local notifications.
  /// </summary>
  public static void Init ()
  {
    // Do enabling before initialize
    UTNotifications.Manager.Instance.SetNotificationsEnabled(DeviceUtility.IsLocalNotificationsEnabled());
      
      // Each call to Init adds another handler here, so repeated calls reschedule lives once per
      // handler on every update.
      ApiManager.OnLivesUpdated += () => {
       // Life refill runs first because the unlimited-lives step clears the life refill id while
       // unlimited lives are active. The reverse order would leave both scheduled.
       ScheduleLifeRefillNotifications();
       ScheduleUnlimitedLifeRefillNotifications();
      };

    UTNotifications.Manager.Instance.Initialize(false);
    SharedCore.Messenger.AddListener("ApiManager.OnConfigUpdated", SetBadgesEnabled );
    SharedCore.Messenger.AddListener("ApiManager.OnConfigMutationsUpdated",  CheckAndSetBadgesEnabledFromMutation);
    
    // On app startup logic
    AppStartupAndOnFocusLogic();
  }

  public static void AppStartupAndOnFocusLogic()
  {
    ScheduleReactivationNotifications();
    // Reactivation must be scheduled before incentive offers. The incentive step cancels the last
    // reactivation id (1 + 3 - 1 = 3, the 7-day reminder); running reactivation afterwards would
    // schedule it again beside the 7-day offer.
    ScheduleIncentiveOfferNotifications();
    SetBadgesEnabled();
  }

  private static void CheckAndSetBadgesEnabledFromMutation()
  {
    bool configMutationEnabled = false;
    
    // This writes only when the key is present and differs from the cached value. A missing key
    // keeps the previous setting, which starts false.
    if(SyleRex.TG.TGConfig.TryGetBool("features.notifications.badge_number_enabled", out configMutationEnabled) && badgeNumberEnabled != configMutationEnabled) {
      
      // Since we verified we got the var from config, we need to update the cached value too if it mismatches
      badgeNumberEnabled = configMutationEnabled;
      SyleRex.TG.TGTraits.PlayerProfile.BadgesEnabled = badgeNumberEnabled;
    }
  }

  private static void SetBadgesEnabled()
  {

    bool configMutationEnabled = false;
    // On a full config update the value is taken whenever the key exists, even if unchanged.
    if(SyleRex.TG.TGConfig.TryGetBool("features.notifications.badge_number_enabled", out configMutationEnabled)) {
      
      // Since we verified we got the var from config, we need to update the cached value too if it mismatches
      badgeNumberEnabled = configMutationEnabled;
      SyleRex.TG.TGTraits.PlayerProfile.BadgesEnabled = badgeNumberEnabled;
    }

  }
  
  /// <summary>
  /// Clear all notifications with the specified group id.
  /// </summary>
  public static void ClearNotificationGroup(int startID, int count)
  {
    // This clears the range from startID to startID + count - 1. A count of 0 or less cancels
    // nothing. Example: 63 and 25 cancel ids 63 to 87.
    for (int i = startID; i < startID + count; i++)
    {
      Cancel(i);
    }
  }

  /// <summary>
  /// Clear all notifications from notifications manager which should
  /// remove all the notifications from OS notifications for the app.
  /// </summary>
  public static void ClearAllNotifications()
  {
    UTNotifications.Manager.Instance.CancelAllNotifications();
  }
  
  public static void DisableNotifications()
  {
    // Pending notifications are cancelled before notifications are switched off.
    UTNotifications.Manager.Instance.CancelAllNotifications();
    UTNotifications.Manager.Instance.SetNotificationsEnabled(false);
  }

  /// <summary>
  /// Clears the badge number.
  /// </summary>
  public static void ClearBadgeNumber()
  {
    UTNotifications.Manager.Instance.SetBadge(0);
  }
  
  #region Cherry Tree

  /// <summary>
  /// Schedules a notification for cherry tree harvesting. This will reschedule a new notification for 
  /// when our next cherry tree will be ready for harvesting.
  /// </summary>
  public static void ScheduleClaimCherryNotifications()
  {
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }

    if (!DeviceUtility.IsLocalNotificationsEnabled()) {
      return;
    }

    // Cancelling first removes a stale harvest reminder even when no harvest is pending.
    Cancel(CherryTreeNotificationId);

    int nextHarvestTime = MonoSingleton<CherryTree>.Instance.GetNextHarvestTime();

    // The harvest time is used directly as the delay in seconds. Zero or less means there is
    // nothing to schedule.
    if (nextHarvestTime > 0)
    {
      // The group is the id 1200 itself. Badge 1 is sent only when badges are enabled.
      Schedule(CherryTreeNotificationId, nextHarvestTime, CkLocalizationManager.GetLNClaimCherryMessage(UnityEngine.Random.Range(1, 5)), CherryTreeNotificationId, 1);
    }
  }
  
  #endregion
  
  #region Life refill orbs
  
  /// <summary>
  /// Schedules notification for next life refill.
  /// </summary>
  private static void ScheduleLifeRefillNotifications()
  {
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }

    if (!DeviceUtility.IsLocalNotificationsEnabled()) {
      return;
    }


    // Make sure to clear before rescheduling so our current life refill notificaiton is removed.
    ClearNotificationGroup(LifeRefillStartId, LifeRefillTotalCount);

    // Only reschedule life refill when player is not full on lives
    int nextLifeRefillTime = MonoSingleton<ApiManager>.Instance.NextLifeInCalculated();
    // Zero or less means no refill is pending, so the id stays cleared.
    if (nextLifeRefillTime > 0)
    {
      // If we dont have the full lives then add the duration of the refill for each life left to be refilled.
      if (MonoSingleton<ApiManager>.Instance.Lives < 4)
      {
        // Refill takes 1800 seconds per life with 5 as the full count. NextLifeInCalculated covers
        // only the next life, so each further missing life adds 1800. Example: 2 lives with the
        // next in 600 s gives 600 + 1800 * (5 - 2 - 1) = 4200 s. With 4 lives the next refill
        // already fills the set, so nothing is added.
        nextLifeRefillTime += (ApiManager.NextLifeInSeconds * (ApiManager.MaxLives - MonoSingleton<ApiManager>.Instance.Lives - 1));
      }
      
      // Get our scheduled time by adding the refill time to the current time.
      Schedule(LifeRefillStartId, nextLifeRefillTime, CkLocalizationManager.GetLNLifeRefilledMessage(), LNGroupLifeRefill);
    }
  }
  
  #endregion

  #region Unlimited Life Refill

  /// <summary>
  /// Schedule local notifications for unlimited lives ending if we are an unlimited lives player
  /// </summary>
  private static void ScheduleUnlimitedLifeRefillNotifications()
  {
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }


    if (!DeviceUtility.IsLocalNotificationsEnabled()) {
      return;
    }


    // Make sure to clear before rescheduling so our current unlimited life refill notification is removed.
    ClearNotificationGroup(UnlimitedLivesRefillStartId, UnlimitedLivesRefillCount);
    
    // Check if we are unlimited lives
    if (!MonoSingleton<ApiManager>.Instance.UnlimitedLivesActive())
    {
      // Without unlimited lives the group stays cleared, and the regular life refill notification
      // is left alone.
      return;
    }   
    
    // To prevent duplicate life refill notifications, clear just in case it was enabled in the past.
    ClearNotificationGroup(LifeRefillStartId, LifeRefillTotalCount);

    // Ids are 450 + index. Index advances for every threshold passed, even when
    // SceduleUnlimitedLiveNotification skips it, so at most the 5 ids of UnlimitedLivesRefillCount
    // are used and some may stay empty.
    int index = 0;

    // Example: secondsLeft = 36000 (10 h) passes every threshold. The 12 h one gives 36000 - 43200
    // < 0 and is skipped on id 450. The 8 h one fires in 7200 s on id 451, and the 4 h one in
    // 21600 s on id 452.
    int secondsLeft = MonoSingleton<ApiManager>.Instance.GetSecondsForTimer(); 

    // Schedule 12 hours left
    if (secondsLeft >= 760)
    {
      int hoursLeft = 12;
      SceduleUnlimitedLiveNotification(index, LNGroupUnlimitedLives, hoursLeft, secondsLeft);
      ++index;
    }
    
    // Schedule 8 hours left
    if (secondsLeft >= 520)
    {
      int hoursLeft = 8;
      SceduleUnlimitedLiveNotification(index, LNGroupUnlimitedLives, hoursLeft, secondsLeft);
      ++index;
    }

    // Schedule 4 hours left
    if (secondsLeft >= 280)
    {
      int hoursLeft = 4;
      SceduleUnlimitedLiveNotification(index, LNGroupUnlimitedLives, hoursLeft, secondsLeft);
      ++index;
    }

    // Schedule 2 hours left
    if (secondsLeft >= 160)
    {
      int hoursLeft = 2;
      SceduleUnlimitedLiveNotification(index, LNGroupUnlimitedLives, hoursLeft, secondsLeft);
      ++index;
    }


    // Schedule 1 hour left
    if (secondsLeft >= 100)
    {
      int hoursLeft = 1;
      SceduleUnlimitedLiveNotification(index, LNGroupUnlimitedLives, hoursLeft, secondsLeft);
      ++index;
    }
  }
  
  /// <summary>
  /// Actual notification schedule
  /// </summary>
  /// <param name="id"></param>
  /// <param name="notificationGroup"></param>
  /// <param name="aproximatelyHoursLeft"></param>
  /// <param name="secondsLeft"></param>
  private static void SceduleUnlimitedLiveNotification(int id, int notificationGroup, int aproximatelyHoursLeft, int secondsLeft)
  {
    string text = CkLocalizationManager.GetUnlimitedLivesRefilMessage(aproximatelyHoursLeft);
    // This is the delay until the moment aproximatelyHoursLeft hours remain. Zero or negative
    // means that moment has passed, and nothing is scheduled.
    int timeLeft = secondsLeft - (aproximatelyHoursLeft * OneHourInSecs);
    if (timeLeft > 0)
    {
      // Get our scheduled time by adding the refill time to the current time.
      Schedule(UnlimitedLivesRefillStartId + id, timeLeft, text, notificationGroup);
    }
  }

  #endregion
  
  #region Reactivation
  
  /// <summary>
  /// This function schedules 3 reactivation notifications, each with text for a different day.
  /// Note that if an event is within these upcoming days, different text is used.
  /// </summary>
  private static void ScheduleReactivationNotifications()
  {
    
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }
    
    if (!DeviceUtility.IsLocalNotificationsEnabled()) {
      return;
    }

    int currentTime = Utility.TimeUnixCurrent();
    // These day offsets map to ids 1, 2 and 3 in order. The list must not grow past
    // ReactivationTotalCount, since id 4 is the life refill. The last entry is the one the
    // incentive offer cancels.
    int[] reactivationDays = { 1, 2, 7 };
    string text;

    for (int i = 0; i < reactivationDays.Length; i++)
    {
      int dayOffset = reactivationDays[i];
      // Random.Range with int bounds excludes the upper bound, so the message variant is 1 to 4.
      int rand = UnityEngine.Random.Range(1, 5);

      // The check uses the time the reminder fires, not now, so only reminders landing inside an
      // event period get the event text.
      if (MonoSingleton<SEM>.Instance.IsDateInEventPeriod(currentTime + dayOffset * OneDayInSecs))
      {
        // We assume that if there is an event within the reactivation notification period,
        // we don't have a different reactivation notification period.
        text = CkLocalizationManager.GetLNReactivationMessageForSeasonalEvent(rand, MonoSingleton<SEM>.Instance.GetCurrentEventLNCode());
      }
      else
      {
        text = CkLocalizationManager.GetLNReactivationMessage(rand);
      }

      Schedule(ReactivationStartId + i, dayOffset * OneDayInSecs, text, LNGroupReactivation);
    }
  }
  
  #endregion

  #region Incentive Offers

  /// <summary>
  /// Schedule and cancel incentive local notifications based on conditions.
  /// Called during on focus change.
  ///  1. Only for paying players
  ///  2. Cleared if the offer time has passed or an incentive was already claimed
  /// </summary>
  private static void ScheduleIncentiveOfferNotifications()
  {
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }
    
    if (!DeviceUtility.IsLocalNotificationsEnabled()) {
      return;
    }

    // 1.
    if (!MonoSingleton<AdService>.Instance.IsPayingPlayer())
    {
      return;
    }
    
    // Check other conditions not met, just return.
    int currentTime = Utility.TimeUnixCurrent();
    int firstGrandSaleOfferTime = MonoSingleton<SessionsDaysPlanningTracking>.Instance.GetIncentiveOfferTime();
    int incentiveTimerValue = MonoSingleton<SessionsDaysPlanningTracking>.Instance.GetIncentiveClaimTime();

    // 2.
    if ((firstGrandSaleOfferTime != 0 && currentTime > firstGrandSaleOfferTime) ||
      incentiveTimerValue != 0)
    {
      // Once the offer time has passed or an incentive was claimed, ids 6 to 8 are removed and
      // nothing is rescheduled. A stored value of 0 means unset.
      ClearNotificationGroup(IncentiveOfferStartId, IncentiveOfferTotalCount);
      return;
    }
    
    // Conditions met, set the config for First Grand Sale notification.
    int firstGrandSaleOfferDayInSeconds = OneDayInSecs * 7;
    // Each call that reaches this point stores now plus 7 days as the offer time and reschedules
    // ids 6 to 8 from now. The first offer lands on the same day as the 7-day reactivation
    // reminder, which is cancelled next.
    MonoSingleton<SessionsDaysPlanningTracking>.Instance.SetIncentiveOfferTime(currentTime + firstGrandSaleOfferDayInSeconds, true);
    
    // Schedule first incentive offer local notification.
    Schedule(IncentiveOfferStartId, firstGrandSaleOfferDayInSeconds,
      CkLocalizationManager.GetLNIncentiveOfferText(1), LNGroupincentiveOffer);
    
    // Cancel the last reactivation notification.
    Cancel(ReactivationStartId + ReactivationTotalCount - 1);
    
    // Then schedule the second and third First Grand Sale, which will occur 24 hours after the first.
    DateTime date = Utility.TimeUnixToDateTime(currentTime + firstGrandSaleOfferDayInSeconds);
    date = date.AddHours(24);
    // The second and third offers fire at 18:00 on the first and second day after the first offer.
    // Example: called on day 0 at 10:00, they fire on day 7 at 10:00, day 8 at 18:00 and day 9 at
    // 18:00. Delays are measured from currentTime.
    int offerStartTime2 = Utility.TimeUnix(new DateTime(date.Year, date.Month, date.Day, 18, 0, 0));
    
    // Schedule second incentive notification.
    Schedule(IncentiveOfferStartId + 1, offerStartTime2 - currentTime, 
      CkLocalizationManager.GetLNIncentiveOfferText(2), LNGroupincentiveOffer);

    // Schedule third incentive notification.
    date = date.AddHours(24);
    int offerStartTime3 = Utility.TimeUnix(new DateTime(date.Year, date.Month, date.Day, 18, 0, 0));
    Schedule(IncentiveOfferStartId + 2, offerStartTime3 - currentTime, 
      CkLocalizationManager.GetLNIncentiveOfferText(3), LNGroupincentiveOffer);
  }
  
  #endregion
  
  #region LTE Event Notifications

  public static void ScheduleEventNotifications(LimitedTimeEventAssistant.EventBase evt)
  {
    ScheduleEventNotifications(evt.GetEventType(), evt.EndDate, evt.Notifications);
  }

  /// <summary>
  /// Schedule and cancel LTLE event local notifications based on existing notification.
  /// </summary>
  public static void ScheduleEventNotifications(LimitedTimeEventAssistant.EventType type, DateTime endDate, NotificationCollection notificationCollection = null)
  {
  UnityEngine.Debug.Log ("Trying to create Local Notification for " + type + ".");
  if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled()) {
    UnityEngine.Debug.Log ("Notifications Disabled. InConfig=" + MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled () + "  OnDevice=" + DeviceUtility.IsLocalNotificationsEnabled());
      return;
    }
    
    if (!DeviceUtility.IsLocalNotificationsEnabled()) {
      UnityEngine.Debug.Log ("Notifications Disabled. InConfig=" + MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled () + "  OnDevice=" + DeviceUtility.IsLocalNotificationsEnabled());
      return;
    }

    int endTime = Utility.TimeUnix(endDate);

    // Lookup order is the collection passed in, then one registered for the type, then the
    // built-in schedule below. A collection found earlier replaces the built-in schedule entirely.
    var data = notificationCollection;
    if (data == null)
    {
      data = notificationCollectionData.ContainsKey(type) ? notificationCollectionData[type] : null;
    }

    if (data != null)
    {
      ScheduleEventNotificationCollection(data, endTime);
      return;
    }

    // Types not listed here schedule nothing.
    switch (type)
    {
      case LimitedTimeEventAssistant.EventType.StarChallenge:
        ScheduleLTENotifications(endTime, SCEventStartID, LNGroupSCEvent,
          CkLocalizationManager.GetLNSCEventMessage,
          CkLocalizationManager.GetLNSCEvent48HourOrMoreMessage);
        break;
      
      // LUC event Notification
      case LimitedTimeEventAssistant.EventType.LevelUpChallenge: 
        ScheduleLTENotifications(endTime, LUCEventStartID, LNGroupLUCEvent, 
          CkLocalizationManager.GetLNLUCEventMessage, 
          CkLocalizationManager.GetLNLUCEvent48HourOrMoreMessage);
        break; 

      // CharmBracelet event Notification
      case LimitedTimeEventAssistant.EventType.CharmBracelet:
        ScheduleLTENotifications(endTime, CBEventStartID, LNGroupCBEvent, 
          CkLocalizationManager.GetLNCBEventMessage,
          CkLocalizationManager.GetLNCBEvent48HourOrMoreMessage);
        break;
      
      // CloudyClimb event Notification
      case LimitedTimeEventAssistant.EventType.CloudyClimb:
        // With no multi-day text this event gets the single 2-day reminder, so its ids stay within
        // its 4.
        ScheduleLTENotifications(endTime, KOTHEventStartID, LNGroupKOTHEvent,
          CkLocalizationManager.GetLNKOTHEventMessage);
        break;

      // KingsChallenge event Notification
      case LimitedTimeEventAssistant.EventType.KingsChallenge: 
        ScheduleLTENotifications(endTime, LTLEEventStartID, LNGroupLTLEEvent, 
          CkLocalizationManager.GetLNLTLEEventMessage);  
        break;

      // TreasureHunt event Notification
      case LimitedTimeEventAssistant.EventType.TreasureHunt: 
        ScheduleLTENotifications(endTime, TreasureHuntEventStartID, LNGroupTreasureHuntEvent, 
          CkLocalizationManager.GetTreasureHuntEventMessage, 
          CkLocalizationManager.GetTreasureHuntEvent48HourOrMoreMessage);  
        break;  

      // RoyalTournament event Notification
        case LimitedTimeEventAssistant.EventType.RoyalTournamentEvent: 
          ScheduleLTENotifications(endTime, RoyalTournamentEventStartID, LNGroupTournamentEvent, 
            CkLocalizationManager.GetRoyalTournamentEventMessage, 
            CkLocalizationManager.GetRoyalTournamentEvent48HourOrMoreMessage);  
          break;  
      
      // StarTournament event Notification
      case LimitedTimeEventAssistant.EventType.StarTournamentEvent: 
        // This shares group 12 with the royal tournament but uses its own id range, so clearing
        // one does not cancel the other.
        ScheduleLTENotifications(endTime, StarTournamentEventStartID, LNGroupTournamentEvent, 
          CkLocalizationManager.GetStarTorunamentEventMessage, 
          CkLocalizationManager.GetStarTournamentEvent48HourOrMoreMessage);  
        break;

      // Sunshine Streak remote event local notification
      case LimitedTimeEventAssistant.EventType.SunshineStreak: 
        ScheduleLTENotifications(endTime, StreakEventStartID, LNGroupStreakEvent, 
          CkLocalizationManager.GetStreakEventMessage, 
          CkLocalizationManager.GetStreakEvent48HourOrMoreMessage);  
        break; 
      
      // MagicMatch remote event local notification
      case LimitedTimeEventAssistant.EventType.MagicMatchTournamentEvent: 
        ScheduleLTENotifications(endTime, MagicMatchEventStartID, LNGroupMagicMatchEvent, 
          CkLocalizationManager.GetMagicMatchEventMessage, 
          CkLocalizationManager.GetMagicMatchEvent48HourOrMoreMessage);  
        break; 

      // BadgeCollection remote event local notification
      case LimitedTimeEventAssistant.EventType.BadgeCollectionTournament:
        ScheduleLTENotifications(endTime, BadgeCollectionEventStartID, LNGroupBadgeCollectionEvent, 
          CkLocalizationManager.GetBadgeCollectionEventMessage, 
          CkLocalizationManager.GetBadgeCollectionEvent48HourOrMoreMessage);  
        break; 

      // TravelingTrader remote event local notification
      case LimitedTimeEventAssistant.EventType.TravelingTrader:
        ScheduleLTENotifications(endTime, TravelingTraderEventStartID, LNGroupTravelingTraderEvent, 
          CkLocalizationManager.GetTravelingTraderEventMessage, 
          CkLocalizationManager.GetTravelingTraderEvent48HourOrMoreMessage);  
        break; 
    }
  }

  public static void ScheduleEventNotificationCollection(NotificationCollection notifData, int endTime)
  {
    int currentTime = Utility.TimeUnixCurrent();
    if (notifData.Collection == null || notifData.Collection.Count < 1)
    {
      Log.Error($"NotificationCollection for event type {notifData.EventType} is null or empty");
      return;
    }

    foreach (var data in notifData.Collection)
    {
      if (data == null)
      {
        Log.Error($"NotificationCollection for event type {notifData.EventType} has a null NotificationData entry");
        continue;
      }

      // Each id is cancelled before rescheduling, so calling again replaces the earlier set.
      // Entries whose time has passed or whose text is empty stay cancelled.
      Cancel(data.Id);
      
      // Minutes is the lead time before the end. Example: an end in 3 hours with Minutes = 60
      // gives 10800 - 3600 = 7200 s.
      int timeBefore = data.Minutes * 60;

      int scheduledTime = endTime - timeBefore - currentTime;
        
      // Make sure time is not negative
      if (scheduledTime > 0)
      {
        var text = data.GetMessage();
        if (!string.IsNullOrEmpty(text))
        {
          Schedule(data.Id, scheduledTime, text, data.Group);
          Log.Message($"LocalNotification collection for {notifData.EventType} scheduled, id: {data.Id}");
        }
        else
        {
          Log.Error($"LocalNotification collection for {notifData.EventType} could not be scheduled, id{data.Id}");
        }
      }
    }
  }

  public static void ClearEventNotifications(LimitedTimeEventAssistant.EventType type)
  {
    switch (type)
    {
      case LimitedTimeEventAssistant.EventType.StarChallenge:
        ClearNotificationGroup(SCEventStartID, SCEventTotalCount);
        break;
      
      case LimitedTimeEventAssistant.EventType.LevelUpChallenge:
        ClearNotificationGroup(LUCEventStartID, LUCEventTotalCount);
        break;

      case LimitedTimeEventAssistant.EventType.CharmBracelet:
        ClearNotificationGroup(CBEventStartID, TreasureHuntEventStartID - CBEventStartID);
        break;
      
      case LimitedTimeEventAssistant.EventType.CloudyClimb:
        ClearNotificationGroup(KOTHEventStartID, KOTHEventTotalCount);
        break;
     
      case LimitedTimeEventAssistant.EventType.KingsChallenge:
        ClearNotificationGroup(LTLEEventStartID, LTLEEventTotalCount);
        break;
      
      case LimitedTimeEventAssistant.EventType.TreasureHunt:
        // Multi-day reminders can use ids past the first four, so the whole reserved range is cleared.
        ClearNotificationGroup(TreasureHuntEventStartID, RoyalTournamentEventStartID - TreasureHuntEventStartID);
        break;
      
      case LimitedTimeEventAssistant.EventType.RoyalTournamentEvent:
        ClearNotificationGroup(RoyalTournamentEventStartID, StarTournamentEventStartID - RoyalTournamentEventStartID);
        break;
      
      case LimitedTimeEventAssistant.EventType.StarTournamentEvent:
        ClearNotificationGroup(StarTournamentEventStartID, UnlimitedLivesRefillStartId - StarTournamentEventStartID);
        break;
      
      case LimitedTimeEventAssistant.EventType.SunshineStreak:
        ClearNotificationGroup(StreakEventStartID, MagicMatchEventStartID - StreakEventStartID);
        break;
      
      case LimitedTimeEventAssistant.EventType.MagicMatchTournamentEvent:
        ClearNotificationGroup(MagicMatchEventStartID, BadgeCollectionEventStartID - MagicMatchEventStartID);
        break;
      
      // BadgeCollection Cancel Event
      case LimitedTimeEventAssistant.EventType.BadgeCollectionTournament:
        ClearNotificationGroup(BadgeCollectionEventStartID, TravelingTraderEventStartID - BadgeCollectionEventStartID);
        break;
      
      // TravelingTrader Cancel Event
      case LimitedTimeEventAssistant.EventType.TravelingTrader:
        ClearNotificationGroup(TravelingTraderEventStartID, TravelingTraderEventStartID - BadgeCollectionEventStartID);
        break;
    }
  }

  /// <summary>
  /// Schedule for event end notifications 
  ///  - 2 hours before event end
  ///  - 8 hours before event end
  ///  - a day before event end
  ///  - 2 days before event end, OR
  ///  - one per day from the second day before event end on, when a multi day text is given
  /// </summary>
  /// <param name="eventEndTime">Event end as unix time</param>
  /// <param name="startIdx">First notification id</param>
  /// <param name="groupId">Notification group</param>
  /// <param name="textFunc">Text for the notifications up to 2 days</param>
  /// <param name="multiDayTextFunc">Text per day left, from 2 days on</param>
  private static void ScheduleLTENotifications(int eventEndTime, int startIdx, int groupId, Func<int, string> textFunc, Func<int, string> multiDayTextFunc = null)
  {
    // Each reminder fires a fixed time before eventEndTime and is skipped once that moment has
    // passed. Ids startIdx to startIdx + 2 hold the 2-hour, 8-hour and 1-day reminders.
    int currentTime = Utility.TimeUnixCurrent();
    int startTime = 0;

    // 2 hours - text 1
    startTime = eventEndTime - (OneHourInSecs * 2) - currentTime;
    if (startTime > 0)
    {
      Schedule(startIdx, startTime, textFunc(1), groupId);
    }
    
    // 8 hours - text 2
    startTime = eventEndTime - (OneHourInSecs * 8) - currentTime;
    if (startTime > 0)
    {
      Schedule(startIdx + 1, startTime, textFunc(2), groupId);
    }

    // 1 day - text 3
    startTime = eventEndTime - OneDayInSecs - currentTime;
    if (startTime > 0)
    {
      Schedule(startIdx + 2, startTime, textFunc(3), groupId);
    }

    // 2 days or more - text 4 and so on
    if (multiDayTextFunc == null)
    {
      // Simple single notification
      startTime = eventEndTime - (OneDayInSecs * 2) - currentTime;
      if (startTime > 0)
      {
        Schedule(startIdx + 3, startTime, textFunc(4), groupId);
      }
    }
    else
    {
      // Multi-day reminders take consecutive ids from startIdx + 3, one per whole day left, so the
      // number of ids used grows with the event length.
      int id = startIdx + 3;
      // This is whole days left, floored and capped at 47. Example: an end in 5.5 days gives
      // maxDay 5 and reminders for days 2 to 5 on ids startIdx + 3 to startIdx + 6. With exactly 5
      // days left, the day-5 delay is 0, so it is skipped without using an id.
      int maxDay = Math.Min(47, (eventEndTime - currentTime) / OneDayInSecs);
      for (int day = 2; day <= maxDay; ++day)
      {
        startTime = eventEndTime - (day * 24 * OneHourInSecs) - currentTime;
        if (startTime > 0)
        {
          Schedule(id++, startTime, multiDayTextFunc(day), groupId);
        }        
      }
    }
  }
  
  #endregion

  #region Remote Notifications
  
  public static void ClearNotificationCollection(NotificationCollection notifData)
  {
    // A null collection, null list or null entry is skipped.
    if (notifData != null && notifData.Collection != null)
    {
      for (int i = 0; i < notifData.Collection.Count; i++)
      {
        if (notifData.Collection[i] != null)
        {
          Cancel(notifData.Collection[i].Id);
        }
      }
    }
  }

  public static void ScheduleNotificationCollection(NotificationCollection notifData, DateTime endTime)
  {
    ScheduleNotificationCollection(notifData, Utility.TimeUnix(endTime));
  }

  public static void ScheduleNotificationCollection(NotificationCollection notifData, int endTime)
  {
    int currentTime = Utility.TimeUnixCurrent();
    if (notifData.Collection == null || notifData.Collection.Count < 1)
    {
      Log.Error($"NotificationCollection for group id {notifData.GroupId} is null or empty");
      return;
    }

    foreach (var data in notifData.Collection)
    {
      if (data == null)
      {
        Log.Error($"NotificationCollection for group id {notifData.GroupId} has a null NotificationData entry");
        continue;
      }

      // The same cancel-then-reschedule rule applies here, keyed by group id instead of event
      // type.
      Cancel(data.Id);
      
      int timeBefore = data.Minutes * 60;

      int scheduledTime = endTime - timeBefore - currentTime;
        
      // Make sure time is not negative
      if (scheduledTime > 0)
      {

        string text = data.GetMessage();
        if (!string.IsNullOrEmpty(text))
        {
          Schedule(data.Id, scheduledTime, text, data.Group);
          Log.Message($"LocalNotification collection for group id{notifData.GroupId} scheduled, id: {data.Id}");
        } else {
          Log.Error($"LocalNotification collection for group id{notifData.GroupId} could not be scheduled, id{data.Id}");
        }
      }
    }
  }

  public static void RegisterNotificationCollection(NotificationCollection data)
  {
    if (data == null || data.Collection == null)
    {
      Log.Error("[LocalNotificationManager] Could not RegisterNotificationCollection, data is null");
      return;
    }
    
    // An empty collection is rejected here, so lookups never return one with no entries.
    if (data.Collection.Count == 0)
    {
      Log.Warning("Attempted to register notification collection with no notifications defined.");
      return;
    }
    
    // The first collection registered per event type wins, and later ones for that type are
    // ignored. Collections without EventNotification are never stored.
    if (data.EventNotification && !notificationCollectionData.ContainsKey(data.EventType))
    {
      notificationCollectionData[data.EventType] = data;
    }
  }

  #endregion

  #region QA

  public static void ScheduleTestNotification(int delayInSeconds)
  {
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }

    if (!DeviceUtility.IsLocalNotificationsEnabled()) { 
       return;
    }

    Schedule(TestNotificationId, delayInSeconds, $"Local Notification Test, seconds from now: {delayInSeconds}", 99);
  }

  public static void ClearTestNotification()
  {
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }

    if (!DeviceUtility.IsLocalNotificationsEnabled()) { 
      return;
    }

    Cancel(TestNotificationId);
  }

  public static void ScheduleEventTestNotification()
  {
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }

    if (!DeviceUtility.IsLocalNotificationsEnabled()) { 
      return;
    }

    ScheduleEventNotifications(LimitedTimeEventAssistant.EventType.StarChallenge, DateTime.Now.AddDays(4));
  }

  public static void ClearEventTestNotifications()
  {
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }

    if (!DeviceUtility.IsLocalNotificationsEnabled()) { 
      return;
    }

    ClearNotificationGroup(SCEventStartID, SCEventTotalCount);
  }

  /// <summary>
  /// Schedules a notification with specified badge number
  /// </summary>
  /// <param name="delayInSeconds">Seconds to trigger it</param>
  /// <param name="badgeNumber">Expected badge number for notification</param>
  public static void ScheduleTestNotificationWithBadgeNumber(int delayInSeconds, int badgeNumber)
  {
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }

    if (!DeviceUtility.IsLocalNotificationsEnabled()) { 
      return;
    }

    Schedule(TestNotificationId, delayInSeconds, $"Local Notification Test, including badge number, seconds ago: {delayInSeconds}", 99, badgeNumber);
  }

  public static void TestSetBadgeNumber(int badgeNumber)
  {
    SetBadgeNumber(badgeNumber);
  }
  
  public static void TestClearBadgeNumber()
  {
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }

    if (!DeviceUtility.IsLocalNotificationsEnabled()) { 
      return;
    }

    ClearBadgeNumber();
  }

  #endregion

  /// <summary>
  /// Schedules a notification at the given UTC time if notifications are enabled.
  /// </summary>
  public static void TryScheduleNotification(int id, DateTime time, string text, int group = -1)
  {
    DateTime now = DateTime.UtcNow;
    // The difference is taken against UtcNow, so time must be UTC. Fractions are truncated, so
    // 90.7 s ahead gives 90.
    int timeInSeconds = (int)(time - now).TotalSeconds;
    TryScheduleNotification(id, timeInSeconds, text, group);
  }

  /// <summary>
  /// Schedules a notification in the given seconds if notifications are enabled.
  /// </summary>
  public static void TryScheduleNotification(int id, int timeInSeconds, string text, int group = -1)
  {
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }

    if (!DeviceUtility.IsLocalNotificationsEnabled()) {
      return;
    }

    Schedule(id, timeInSeconds, text, group);
  }

  /// <summary>
  /// Schedules a notification.
  /// </summary>
  /// <param name="id">Notification Id</param>
  /// <param name="timeInSeconds">Time to trigger</param>
  /// <param name="text">Notification text</param>
  /// <param name="group">Notification group</param>
  /// <param name="badgeNumber">Badge number, used only when badges are enabled</param>
  private static void Schedule(int id, int timeInSeconds, string text, int group, int badgeNumber = 0)
  {
    // Badges stay off until a config read sets badgeNumberEnabled, so notifications scheduled
    // before that carry badge 0.
    int finalBadgeNumber = badgeNumberEnabled ? badgeNumber : 0;
    // On Android the app name is used as the title
    string newTitle = Application.isMobilePlatform && Application.platform == RuntimePlatform.Android ? Application.productName : string.Empty;
    
    Debug.Log($"Schedule local notification. Id = {id}, time in seconds: {timeInSeconds}, text:{text}, group: {group} , badge number: {finalBadgeNumber}");
    // No enabled check happens here; TryScheduleNotification is the checked entry point. The group
    // travels in the user data under the notification_group key.
    UTNotifications.Manager.Instance.ScheduleNotification(
      timeInSeconds,
      newTitle,
      text,
      id,
      new Dictionary<string, string>
      {
        { "notification_group", group.ToString() }
      }, null, finalBadgeNumber);
  }

  /// <summary>
  /// This will override the scheduled floating badge number
  /// </summary>
  /// <param name="badgeNumber">Expected badge number</param>
  public static void SetBadgeNumber(int badgeNumber)
  {
    if (!MonoSingleton<Config>.Instance.IsLocalNotificationsEnabled())
    {
      return;
    }
    
    if (!DeviceUtility.IsLocalNotificationsEnabled()) {
      return;
    }

    // With badges disabled the call is dropped rather than setting 0.
    if (!badgeNumberEnabled)
    {
      return;
    }
    
    UTNotifications.Manager.Instance.SetBadge(badgeNumber);
  }
  
  /// <summary>
  ///  Cancel local notification with specified id
  /// </summary>
  /// <param name="id">Id of local notification</param>
  public static void Cancel(int id)
  {
    UTNotifications.Manager.Instance.CancelNotification(id);
  }
}
