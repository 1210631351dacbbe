/*
 * Holds the broadcast message names for challenge-event target changes, granted rewards and meter
 * animation, so senders and listeners can use one shared string.
 */
using UnityEngine;

public static class ChallengeEventEvents {
	public static readonly string OnTargetValueChanged = "ChallengeEventEvents.OnTargetValueChanged";
	public static readonly string OnRewardGranted = "ChallengeEventEvents.OnRewardGranted";
	public static readonly string OnMeterAnimatingStart = "ChallengeEventEvents.OnMeterAnimatingStart";
	public static readonly string OnMeterAnimatingFinished = "ChallengeEventEvents.OnMeterAnimatingFinished";
	public static readonly string OnMeterShowCloseButtons = "ChallengeEventEvents.OnMeterShowCloseButtons";
}
