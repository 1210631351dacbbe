/*
 * Shows a popup that lays out a list of rewards as icons in rows and grants them through
 * RewardAssistant, either when the popup appears or when its confirm button is pressed. Show sets
 * a static flag and asks UIAssistant to open the popup with the rewards, the moment and a close
 * callback. ShowScreen then parses those three inputs, spawns the icons and may grant. The rewards
 * last displayed are kept in a static list so GetRewardAnimClip can find an emote among them. The
 * close callback runs at most once, whether the button or disabling the panel comes first, and
 * disabling destroys the spawned icons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GenericRewardDialog : DialogPanel {
	[Space(10)]
	[Header("Generic Reward Data")]
	[Space(10)]
	public GenericRewardItem IconPrefab;
	/// <summary>
	/// Decides whether ShowScreen or OnLetsGoButtonClick grants the rewards; read from the second
	/// popup input.
	/// </summary>
	private RewardAssistant.RewardMoment _rewardMoment;
	/// <summary>
	/// Caller's close callback; cleared after its first call so it never fires twice.
	/// </summary>
	private System.Action _onClose;
	/// <summary>
	/// Prefab references for each golden charm reward type, matched one to one in
	/// GetGoldenCharmPrefab.
	/// </summary>
	public AssetByGuidBundleReference golden_charm_0;
	public AssetByGuidBundleReference golden_charm_1;
	public AssetByGuidBundleReference golden_charm_2;
	public AssetByGuidBundleReference golden_charm_3;
	public AssetByGuidBundleReference golden_charm_4;
	public AssetByGuidBundleReference golden_charm_5;
	public AssetByGuidBundleReference golden_charm_6;
	public int IconsPerRow = 3;
	/// <summary>
	/// Row containers filled in order; SetIcons hides them all and reactivates only those that
	/// receive an icon.
	/// </summary>
	public GameObject[] Rows = new GameObject[3];
	/// <summary>
	/// Static because Show sets it before the popup instance is shown.
	/// </summary>
	private static bool _isIgnoreForPrevious = false;
	/// <summary>
	/// Shared across instances and null until a dialog has shown once; holds the reward list most
	/// recently displayed.
	/// </summary>
	private static List<RewardData> _shownRewards;

	/// <summary>
	/// Icons spawned for the current showing; destroyed and cleared in OnDisable.
	/// </summary>
	private List<GenericRewardItem> _currentIcons = new List<GenericRewardItem>();
	private List<RewardData> _currentRewards = new List<RewardData>();
	
	
	
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Runs the close callback before the icons are torn down; if the button already ran it,
		// the field is null and nothing happens.
		this.InvokeOnClose();
		for (int i = 0; i < this._currentIcons.Count; i++)
		{
			// Unity's null check skips icons already destroyed elsewhere.
			if (this._currentIcons[i] != null)
				global::UnityEngine.Object.Destroy(this._currentIcons[i].gameObject);
		}
		this._currentIcons.Clear();
	}

	private void InvokeOnClose()
	{
		if (this._onClose != null)
		{
			this._onClose();
			this._onClose = null;
		}
	}

	public static void Show(List<RewardData> rewards, RewardAssistant.RewardMoment rewardMoment, bool isIgnoreForPrevious = false, Action onClosed = null)
	{
		_isIgnoreForPrevious = isIgnoreForPrevious;
		// The input order here (rewards, moment, callback) must match what TryParseScreenInput
		// reads by index.
		UIAssistant.main.ShowPopup("GenericRewardDialog", rewards, rewardMoment, onClosed);
	}

	public override void ShowScreen(params object[] input)
	{
		// Nothing is shown or granted when the input is malformed.
		if (this.TryParseScreenInput(input))
		{
			this.SetIcons(this._currentRewards);
			// Recorded for GetRewardAnimClip after the icons are set.
			_shownRewards = this._currentRewards;
			if (this._rewardMoment == RewardAssistant.RewardMoment.RewardOnScreenShow)
			{
				// Granted as soon as the popup shows; OnLetsGoButtonClick does not grant again for
				// this moment.
				MonoService<RewardAssistant>.Instance.GrantReward(this._currentRewards, true);
			}
		}
	}

	/// <summary>
	/// The animation of the emote among the rewards shown last, or null.
	/// </summary>
	public static AnimationClip GetRewardAnimClip()
	{
		// Only the first emote in the list counts; if no list has been shown yet, the
		// null-conditional yields null.
		RewardData emote = _shownRewards?.Find(r => r.Type == RewardType.claude_emote);
		// Also null when no EmoteAssistant instance exists.
		return emote != null && EmoteAssistant.HasInstance() ? EmoteAssistant.Instance.GetEmoteAnimation(emote.Id) : null;
	}

	private bool TryParseScreenInput(params object[] input)
	{
		try
		{
			if (input == null)
			{
				Debug.LogError("GenericRewardDialog input is null");
				return false;
			}
			if (input.Length < 3)
			{
				Debug.LogError("input params length less that required, current length is: " + input.Length);
				return false;
			}
			// The as casts give null on a wrong type, which the check below catches; the enum cast
			// on input[1] throws instead, and the catch turns that into false.
			this._currentRewards = (input[0] as List<RewardData>);
			this._rewardMoment = (RewardAssistant.RewardMoment)input[1];
			// A missing or mistyped callback is allowed and simply leaves no close action.
			this._onClose = (input[2] as Action);
			// The fields above are already overwritten even when this check fails.
			if (this._currentRewards == null)
			{
				Debug.LogError("Can't parse List of Rewards");
				return false;
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
			return false;
		}
		return true;
	}

	private void SetIcons(List<RewardData> reward)
	{
		// Without the prefab no icons are built, and the rows keep their previous state.
		if (this.IconPrefab == null)
		{
			Debug.LogError("PrefabReference is null, please assign in editor");
			return;
		}
		for (int i = 0; i < this.Rows.Length; i++)
		{
			this.Rows[i].SetActive(false);
		}
		for (int j = 0; j < reward.Count; j++)
		{
			// Fixed division by three: reward indexes 0–2 go to row 0, 3–5 to row 1 and 6–8 to row
			// 2.
			int row = j / 3;
			this.Rows[row].SetActive(true);
			this.SpawnCorrectRewardIcon(this.Rows[row], reward[j]);
		}
	}

	/// <summary>
	/// Instantiates the prefab for a golden charm type through ContentAssistant; any other type
	/// returns null, which SpawnCorrectRewardIcon logs before skipping.
	/// </summary>
	private GameObject GetGoldenCharmPrefab(RewardType rewardType)
	{
		AssetByGuidBundleReference as_prefab = null;
		switch (rewardType)
		{
		case RewardType.golden_charm_0:
			as_prefab = this.golden_charm_0;
			return ContentAssistant.main.LoadAndInstantiateResource(as_prefab, null, null);
		case RewardType.golden_charm_1:
			as_prefab = this.golden_charm_1;
			return ContentAssistant.main.LoadAndInstantiateResource(as_prefab, null, null);
		case RewardType.golden_charm_2:
			as_prefab = this.golden_charm_2;
			return ContentAssistant.main.LoadAndInstantiateResource(as_prefab, null, null);
		case RewardType.golden_charm_3:
			as_prefab = this.golden_charm_3;
			return ContentAssistant.main.LoadAndInstantiateResource(as_prefab, null, null);
		case RewardType.golden_charm_4:
			as_prefab = this.golden_charm_4;
			return ContentAssistant.main.LoadAndInstantiateResource(as_prefab, null, null);
		case RewardType.golden_charm_5:
			as_prefab = this.golden_charm_5;
			return ContentAssistant.main.LoadAndInstantiateResource(as_prefab, null, null);
		case RewardType.golden_charm_6:
			as_prefab = this.golden_charm_6;
			return ContentAssistant.main.LoadAndInstantiateResource(as_prefab, null, null);
		default:
			return null;
		}
	}

	/// <summary>
	/// Builds one icon under the given row. Golden charms use their own prefabs, and every other
	/// type clones IconPrefab.
	/// </summary>
	private void SpawnCorrectRewardIcon(GameObject root, RewardData reward)
	{
		if (reward == null)
		{
			Debug.LogError("Reward == null.");
			return;
		}
		GameObject icon = null;
		GameObject prefab = null;
		if (RewardData.IsGoldenCharm(reward.Type))
		{
			icon = this.GetGoldenCharmPrefab(reward.Type);
			if (icon != null)
			{
				// Passing false means the instance fits into the row's layout instead of keeping
				// its world position.
				icon.transform.SetParent(root.transform, false);
			}
			else
			{
				Debug.LogError("item == null. Can't load golden charm prefab of type: " + reward.Type);
				return;
			}
		}
		else
		{
			prefab = this.IconPrefab.gameObject;
			icon = UnityExtension.LoadFromPrefab(root, prefab, string.Empty);
			if (prefab == null)
			{
				Debug.LogError("Prefab == null. Can't load reward icon of type: " + reward.Type);
				return;
			}
			if (icon == null)
			{
				Debug.LogError("item == null. Can't load prefab for icon of type: " + reward.Type);
				return;
			}
		}
		// Both paths expect the spawned object to carry a GenericRewardItem; it receives type and
		// amount and is tracked for cleanup.
		GenericRewardItem component = icon.GetComponent<GenericRewardItem>();
		component.SetItem(reward.Type, reward.Amount);
		this._currentIcons.Add(component);
	}

	/// <summary>
	/// Only RewardOnButtonClick grants here. RewardOnScreenShow was already granted in ShowScreen, so
	/// the set is never granted twice by this dialog.
	/// </summary>
	public void OnLetsGoButtonClick()
	{
		if (this._rewardMoment == RewardAssistant.RewardMoment.RewardOnButtonClick)
		{
			MonoService<RewardAssistant>.Instance.GrantReward(this._currentRewards, true);
		}
		// The popup is hidden before the close callback is invoked.
		UIAssistant.main.HidePopup("GenericRewardDialog");
		// If hiding disabled the panel, OnDisable has already used up the callback and this call
		// does nothing.
		this.InvokeOnClose();
	}
}
