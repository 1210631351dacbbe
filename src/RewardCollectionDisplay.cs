/*
 * Instantiates one display per reward under a parent chosen by whether the reward is gold, and
 * destroys them all when disabled. Gold and non-gold rewards use their dedicated prefab and parent
 * when those are assigned, otherwise the generic ones. Each instance must carry a
 * GenericRewardItem, which receives the reward data.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardCollectionDisplay : MonoBehaviour
{
	public GameObject GenericRewardDisplayPrefab;

	public GameObject GoldRewardDisplayPrefab;

	public GameObject NonGoldRewardDisplayPrefab;

	public GameObject GenericRewardDisplayParent;

	public GameObject GoldOnlyRewardDisplayParent;

	public GameObject NonGoldOnlyRewardDisplayParent;

	private List<GenericRewardItem> _currentRewardItems = new List<GenericRewardItem>();

	/// <summary>
	/// Adds to any items already shown; items are cleared only in OnDisable.
	/// </summary>
	public void SetRewards(IEnumerable<RewardData> rewards)
	{
		foreach (RewardData data in rewards)
		{
			this.CreateRewardItem(data);
		}
	}

	private void CreateRewardItem(RewardData reward)
	{
		bool isGold = reward.Type == RewardType.gold;
		GameObject original;
		if (isGold && this.GoldRewardDisplayPrefab)
		{
			original = this.GoldRewardDisplayPrefab;
		}
		else if (!isGold && this.NonGoldRewardDisplayPrefab)
		{
			original = this.NonGoldRewardDisplayPrefab;
		}
		else
		{
			original = this.GenericRewardDisplayPrefab;
		}
		// Same rule as for the prefab: a gold reward goes under GoldOnlyRewardDisplayParent if
		// set, a non-gold one under NonGoldOnlyRewardDisplayParent if set, and otherwise either
		// falls back to GenericRewardDisplayParent.
		Transform parent = ((!this.GoldOnlyRewardDisplayParent || !isGold) ? ((!this.NonGoldOnlyRewardDisplayParent || isGold) ? this.GenericRewardDisplayParent : this.NonGoldOnlyRewardDisplayParent) : this.GoldOnlyRewardDisplayParent).transform;
		GameObject itemObject = UnityEngine.Object.Instantiate<GameObject>(original, parent);
		GenericRewardItem rewardItem = itemObject.GetComponent<GenericRewardItem>();
		this._currentRewardItems.Add(rewardItem);
		rewardItem.SetItem(reward);
		// Activated after SetItem, so the prefabs can be stored inactive.
		itemObject.SetActive(true);
	}

	private void OnDisable()
	{
		for (int i = 0; i < this._currentRewardItems.Count; i++)
		{
			UnityEngine.Object.Destroy(this._currentRewardItems[i].gameObject);
		}
		this._currentRewardItems.Clear();
	}
}
