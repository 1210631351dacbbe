/// <summary>
/// Messenger event names of the map's NPCs (Claude).
/// </summary>
public static class NPCState
{
    /// <summary>
    /// Claude was tapped during the challenge tutorial; ChallengeAssistant listens to it.
    /// </summary>
    public const string OnChallengeTutorialClickButton = "OnChallengeTutorialClickButton";
}
