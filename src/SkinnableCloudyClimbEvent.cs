/*
 * Cloudy-climb event that adds three things to the limited-time level event: its own are-you-sure
 * popup, an announcement popup and a star reset. When ChallengeEventAssistant exists at
 * construction, the event listens for the are-you-sure request. On that request it loads its popup
 * prefab once and registers it, but only while it is active and the climb level is above 1 in
 * cloudy-climb progression.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using UnityEngine;

public class SkinnableCloudyClimbEvent : SkinnableLimitedTimeLevelEvent
{
   protected GameObject eventAreYouSurePrefab;
   public SkinnableCloudyClimbEvent(SyleRex.TG.TGBaseGameEvent gameEvent) : base(gameEvent)
   {
      if (MonoService<ChallengeEventAssistant>.HasInstance())
      {
         // Subscribed only if the assistant instance already exists when the event is constructed.
         Messenger.AddListener("ChallengeAreYouSureDialog.RequestAreYouSureBroadcastEvent", ReactToAreYouSureBroadcast);
      }
   }

   public SCCeventData SkinnedSccData
   {
      get { return SkinnedData as SCCeventData; }
   }
   public static string CloudyClimbDialogName = "SCCareYouSurePopup";
   #region Private Methods

   private void ReactToAreYouSureBroadcast()
   {
      if (IsActive && ShouldShowAreYouSure)
      {
         if (eventAreYouSurePrefab == null)
         {
            eventAreYouSurePrefab =
               ContentAssistant.main.LoadResource(SkinnedSccData.MyBundledEventAreYouSurePopup)
                  as GameObject;
         }

         // After the error is logged, registration still goes ahead with whatever the load
         // returned.
         if (eventAreYouSurePrefab == null)
         {
            SLTLELogError("Missing MyBundledEventAreYouSurePopup");
         }

         ChallengeAreYouSureDialog.RegisterCustomAreYouSureDialog(CloudyClimbDialogName, eventAreYouSurePrefab);
      }
   }

   protected override bool LevelIsPartOfEvent(LevelProfile level)
   {
      return level.LevelEventType == LimitedTimeEventAssistant.EventType.SkinnableCloudyClimb;
   }

   private bool ShouldShowAreYouSure
   {
      get
      {
         // Uses the same level-above-1 threshold as the map's reset-progress flow.
         return IsActive && SessionAssistant.CurrentCloudyClimbLevel > 1 &&
                Level.CurrentProgressionType == ProgressionType.SkinnableCloudyClimb;
      }
   }
   #endregion

   #region ' Announcement '
   public static void ShowEventAnnouncement(Action onComplete)
   {
      SkinnableCloudyClimbEvent scc =
         MonoService<LimitedTimeEventAssistant>.Instance
            .GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SkinnableCloudyClimb) as
            SkinnableCloudyClimbEvent;
      if (scc != null)
      {
         scc.ShowPopup(onComplete);
      }
      else
      {
         Debug.LogError("scc == null");
         // With no active event, onComplete still runs so the caller's sequence can continue.
         if (onComplete != null)
            onComplete();
      }
   }

   public void ShowPopup(Action onComplete = null)
   {
      if (eventAnnouncePrefab == null)
      {
         Log.Error("Can't show popup, prefab ref is null!");
         // A missing prefab also calls onComplete before returning, so a waiting sequence is not
         // left stuck.
         if (onComplete != null)
            onComplete();
         return;
      }

      UIAssistant.Instance.ShowDialog("SCCannounceDialog", eventAnnouncePrefab, this, onComplete);
   }

   public override IEnumerator ShowEventDialogWhileActive(LimitedTimeEventAssistant.EventBase currentEvent)
   {
      yield return EventAnnouncementsManager.ShowEventAnnouncementWhileActive(currentEvent);
      // After the announcement, waits until no tweens or animations are running.
      yield return UIAssistant.WaitWhileAnyTweenOrAnimations(false);
   }
   #endregion




   protected override string mapDialogName
   {
      get { return "SCCcanvasMap"; }
   }

   /// <summary>
   /// Removes only this event's entry from the user's event stars; a null map or a missing key does
   /// nothing.
   /// </summary>
   public void ResetEventLevelStars()
   {
      var eventLevelStars = ApiManager.Instance.UserData.eventStars;
      if (eventLevelStars != null && eventLevelStars.ContainsKey(Id))
      {
         eventLevelStars.Remove(Id);
      }
   }

   /// <summary>
   /// The map progression announcement is always off for this event.
   /// </summary>
   protected  override bool ShowMapProgressionAnnouncement { get { return false;} }


   protected override IEnumerator ShowAnnouncement()
   {
      // Runs on the CharmKing singleton's coroutine runner, so the dialog sequence follows that
      // object's lifetime.
      yield return
         MonoSingleton<CharmKing>.Instance.StartCoroutine(ShowEventDialogWhileActive(this));
   }


}
