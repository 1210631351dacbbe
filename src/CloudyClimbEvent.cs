/*
 * Obsolete level event that treats every level as part of the event while the current progression
 * type is CloudyClimb, and registers its own are-you-sure dialog on request.
 */
using ApiCommunication;
using SharedCore;
using UnityEngine;

/// <summary>
/// This event is being depricated in favor of the dynamic SLTLEvent
/// </summary>
[System.Obsolete("Obsolete event")]
public class CloudyClimbEvent : LimitedTimeLevelEvent
{
    public static string CloudyClimbDialogName = "CloudyClimbAreYouSure";
    /// <summary>
    /// The listener is added only if ChallengeEventAssistant already exists when this event is
    /// constructed.
    /// </summary>
    public CloudyClimbEvent(SyleRex.TG.TGBaseGameEvent gameEvent) : base(gameEvent)
    {
        if (MonoService<ChallengeEventAssistant>.HasInstance())
        {
            Messenger.AddListener("ChallengeAreYouSureDialog.RequestAreYouSureBroadcastEvent", ReactToAreYouSureBroadcast);
        }
    }

    void ReactToAreYouSureBroadcast()
    {
        if (IsActive && ShouldShowAreYouSure)
        {
            ChallengeAreYouSureDialog.RegisterCustomAreYouSureDialog(CloudyClimbDialogName, null);
        }
    }

    /// <summary>
    /// The level argument is ignored; only the global progression type decides.
    /// </summary>
    protected override bool LevelIsPartOfEvent(LevelProfile level)
    {
        return Level.CurrentProgressionType == ProgressionType.CloudyClimb;
    }

    /// <summary>
    /// The prompt applies only after the first level of the climb.
    /// </summary>
    bool ShouldShowAreYouSure => IsActive && SessionAssistant.CurrentCloudyClimbLevel > 1;
}
