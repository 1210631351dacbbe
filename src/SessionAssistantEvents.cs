/// <summary>
/// Messenger event names of a play session. A _Type suffix names the payload type.
/// </summary>
public static class SessionAssistantEvents
{
    /// <summary>
    /// Each value is "SessionAssistantEvents." followed by the constant's own name, so no two
    /// events share a Messenger key.
    /// </summary>
    public const string OnGoToMainMap = "SessionAssistantEvents.OnGoToMainMap";
    public const string OnGoToLTLEMap = "SessionAssistantEvents.OnGoToLTLEMap";
    public const string OnGoToCloudyClimbMap = "SessionAssistantEvents.OnGoToCloudyClimbMap";
    public const string OnGoToTales = "SessionAssistantEvents.OnGoToTales";
    public const string OnLevelStartedEarlyEvent = "SessionAssistantEvents.OnLevelStartedEarlyEvent";
    public const string OnLevelStarted = "SessionAssistantEvents.OnLevelStarted";
    public const string OnMaxCompletedLevelStarted = "SessionAssistantEvents.OnMaxCompletedLevelStarted";
    /// <summary>
    /// Messenger allows one delegate type per name. Every listener and every broadcast of this
    /// event must therefore use the same one-argument form with the same payload type, or Messenger
    /// throws.
    /// </summary>
    public const string OnEventLevelStarted_ProgressionType = "SessionAssistantEvents.OnEventLevelStarted_ProgressionType";
    public const string OnReturnToMapFromLevel = "SessionAssistantEvents.OnReturnToMapFromLevel";
    public const string OnReturnToMapFromSuccessfulLevel = "SessionAssistantEvents.OnReturnToMapFromSuccessfulLevel";
    public const string OnShuffleStart = "SessionAssistantEvents.OnShuffleStart";
    public const string OnShuffleStop = "SessionAssistantEvents.OnShuffleStop";
    public const string OnHintStart = "SessionAssistantEvents.OnHintStart";
    public const string OnHintStop = "SessionAssistantEvents.OnHintStop";
    public const string OnEnchantementPotionApplied = "SessionAssistantEvents.OnEnchantementPotionApplied";
    public const string OnMatch3 = "SessionAssistantEvents.OnMatch3";
    public const string OnMatch4 = "SessionAssistantEvents.OnMatch4";
    public const string OnMatch5 = "SessionAssistantEvents.OnMatch5";
    public const string OnMatchTL = "SessionAssistantEvents.OnMatchTL";
}
