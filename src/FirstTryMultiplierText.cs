/*
 * Writes a multiplier into a TextMeshPro label each time the object is enabled. The value is the
 * reward type's original or buffed value, floored at 1 and truncated to an integer, times the
 * first-try assistant's cached multiplier. Awake runs first and keeps the first "x" or "X" of the
 * authored text, in its own case, as a prefix, or none if there is no such character.
 */
using System;
using TMPro;
using UnityEngine;

public class FirstTryMultiplierText : MonoBehaviour
{
	[SerializeField] private RewardType _rewardType = RewardType.undefined;
	[SerializeField] private EValueType _valueType = EValueType.BUFFED;
	public TextMeshProUGUI Text;
	private string _prependMultiplyCharacter;

	private void Reset()
	{
		Text = GetComponent<TextMeshProUGUI>();
	}

	private void Awake()
	{
		var multiplyCharIndex = Text.text.ToLowerInvariant().IndexOf("x");
		if (multiplyCharIndex > -1)
		{
			_prependMultiplyCharacter = Text.text[multiplyCharIndex].ToString();
		}
	}

	private void OnEnable()
	{
		var cachedMultiplier = MonoSingleton<FirstTryMultiplierAssistant>.Instance.CachedMultiplier;
		var multiplier = 1f;
		if (_rewardType != RewardType.undefined)
		{
			if (_valueType == EValueType.BUFFED)
			{
				MonoService<BuffAssistant>.Instance.TryGetFinalBuffableValue(_rewardType, out multiplier);
			}
			else
			{
				MonoService<BuffAssistant>.Instance.TryGetOriginalBuffableValue(_rewardType, out multiplier);
			}
		}

		multiplier = Mathf.Max(multiplier, 1);
		// The cast applies to multiplier alone, so a buff of 2.7 and a cached multiplier of 3 show
		// "x6" when an "x" prefix was found.
		Text.text = $"{_prependMultiplyCharacter}{(int) multiplier * cachedMultiplier}";
	}
	
	[Serializable]
	private enum EValueType
	{
		ORIGINAL,
		BUFFED
	}
}
