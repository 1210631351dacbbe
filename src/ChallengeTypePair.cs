using System;

/// <summary>
/// Inspector pair of ChallengeEventProgressMeter: the localization key of the targets title for an
/// event type.
/// </summary>
[Serializable]
public class ChallengeTypePair
{
    public LimitedTimeEventAssistant.EventType ChallengeType;
    public string value;
}
