/*
 * Inspector comparer whose integer comparison value is a first-try multiplier from
 * FirstTryMultiplierAssistant, either the cached one or the current one. With
 * IsListenForMultiplierChanges set, it re-runs its comparisons and callbacks whenever either
 * multiplier-changed message arrives while enabled.
 */
using Sirenix.OdinInspector;
using SharedCore.InspectorComparors;
using UnityEngine;

public class LevelRewardMultiplierConditionComparer : IntInspectorComparor
{
	/// <summary>
	/// WARNING - make sure this matches FirstTryMultiplierControlPanel's enum
	/// Cached is the multiplier for the current player progress (cashed at completion of the current level)
	/// Current is the multiplier for the next level
	/// </summary>
	public enum MultiplierValueType
	{
		Cached,
		Current
	}

	[Tooltip("Use the value cached from the previous level or the value for the current/next level")]
	[PropertyOrder(-100)]
	public MultiplierValueType MultiplierValue;

	/// <summary>
	/// Read in both OnEnable and OnDisable, so it must keep the same value between them for the
	/// removed listeners to match the added ones.
	/// </summary>
	public bool IsListenForMultiplierChanges;

	protected override void OnEnable()
	{
		base.OnEnable();
		if (IsListenForMultiplierChanges)
		{
			// Either message triggers re-evaluation, whichever value MultiplierValue selects.
			SharedCore.Messenger.AddListener("MessengerEvents.FirstTryMultiplierOnCachedMultiplierValueChanged", ExecuteComparisonsAndCallbacks);
			SharedCore.Messenger.AddListener("MessengerEvents.FirstTryMultiplierOnMultiplierValueChanged", ExecuteComparisonsAndCallbacks);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (IsListenForMultiplierChanges)
		{
			SharedCore.Messenger.RemoveListener("MessengerEvents.FirstTryMultiplierOnCachedMultiplierValueChanged", ExecuteComparisonsAndCallbacks);
			SharedCore.Messenger.RemoveListener("MessengerEvents.FirstTryMultiplierOnMultiplierValueChanged", ExecuteComparisonsAndCallbacks);
		}
	}

	public override int GetComparisonValue()
	{
		// Returns 1 when no assistant instance exists, and for any unlisted enum value.
		if (!MonoSingleton<FirstTryMultiplierAssistant>.HasInstance())
		{
			return 1;
		}

		switch (MultiplierValue)
		{
			case MultiplierValueType.Cached:
				return MonoSingleton<FirstTryMultiplierAssistant>.Instance.CachedMultiplier;
			case MultiplierValueType.Current:
				return MonoSingleton<FirstTryMultiplierAssistant>.Instance.CurrentMultiplier;
			default:
				return 1;
		}
	}
}
