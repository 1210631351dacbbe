/*
 * Shows one reward entry and plays animation clips only when its multiplier and buffable state
 * allow it. If a clip is already running, the request is retried after that clip ends.
 * UpdateMultiplierAnim is called repeatedly to count the amount label up one multiple per call.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelRewardsBoxItem : MonoBehaviour
{
	public Image Icon;
	public TextMeshProUGUI Amount;
	public GameObject MultiplierIconsRoot;
	public LevelRewardMultiplierConditionComparer Comparer;
	public Animation Anims;

	[HideInInspector] public int OriginalAmount = 0;
	[HideInInspector] public int Multiplier = 0;
	[HideInInspector] public bool IsBuffable = false;
	private int _animMultiplier = 1;

	public void PlayAnim(string clip, int minMultiplierToPlay)
	{
		// && binds tighter than ||, so a minimum below 1 plays regardless of Multiplier and
		// IsBuffable.
		var multiplierMatch = minMultiplierToPlay < 1 || Multiplier >= minMultiplierToPlay && IsBuffable;
		if (Anims && multiplierMatch)
		{
			if (!Anims.isPlaying)
			{
				Anims.Play(clip);
			}
			else if (gameObject.activeInHierarchy)
			{
				StartCoroutine(WaitPlayAnim(clip, minMultiplierToPlay));
			}
		}
	}

	/// <summary>
	/// Waits for the current clip to stop, then re-runs the whole check. An inactive object drops
	/// the request instead.
	/// </summary>
	private IEnumerator WaitPlayAnim(string clip, int minMultiplierToPlay)
	{
		yield return new WaitWhile(() =>
		{
			return Anims.isPlaying;
		});
		PlayAnim(clip, minMultiplierToPlay);
	}

	public void UpdateMultiplierAnim()
	{
		Amount.text = $"x{OriginalAmount * _animMultiplier}";
		// With OriginalAmount 5 and Multiplier 3, successive calls show x5, x10, x15, x15, because
		// the step is capped at Multiplier.
		_animMultiplier = Mathf.Min(_animMultiplier += 1, Multiplier);
	}
}
