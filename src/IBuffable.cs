/*
 * Exposes a buff handler and per-RewardType lookups for values before and after buffing, whether a
 * buff can be shown, and its icon name or prefab, using try-style out parameters.
 */
using UnityEngine;

public interface IBuffable
{
    BuffHandlerBase InstantBuffHandler { get; }
    bool TryGetOriginalBuffableValue(RewardType buff, out float value, float defaultValue = 0f);
    bool TryGetFinalBuffableValue(RewardType buff, out float value, float defaultValue = 0f);
    bool CanDisplayBuff(RewardType buff);
    bool TryGetBuffIconName(RewardType buff, out string name);
    bool TryGetBuffIconPrefab(RewardType buff, out GameObject prefab);
    bool IsEligibleForBuff();
}
