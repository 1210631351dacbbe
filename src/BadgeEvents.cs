/// <summary>
/// Senders and listeners match on these string values, not on the constant names. Renaming a
/// constant is harmless, but changing a value breaks every sender or listener that still uses the
/// old text.
/// </summary>
public static class BadgeEvents
{
	/// <summary>
	/// An event that is broadcasted to ask active badgers to respond with an object they hold.
	/// </summary>
	public const string AskActiveBadgersToResponceWithObject = "BadgeEvents.OnRequestActiveBadgers";

	/// <summary>
	/// An event that is broadcasted to register a new badge after its been spawned.
	/// </summary>
	public const string RegisterBadger = "BadgeEvents.OnActiveBadgerRequestWithObject";

	/// <summary>
	/// An event that is broadcasted to unregister a badge after it has been destroyed.
	/// </summary>
	public const string UnregisterBadger = "BadgerEvents.OnBadgerDestroyed";

	/// <summary>
	/// An event that is broadcasted to reset the spawn count of a badge.
	/// </summary>
	public const string ResetBadgeSpawnCount = "BadgeEvents.ResetBadgeSpawnCount";

	/// <summary>
	/// An event that is broadcasted when a badge has been collected.
	/// </summary>
	public const string OnBadgeCollected = "BadgeEvents.OnBadgeCollected";

	/// <summary>
	/// An event that is broadcasted when a badge has been spawned.
	/// </summary>
	public const string OnBadgeSpawned = "BadgeEvents.OnBadgeSpawned";
}
