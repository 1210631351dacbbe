/*
 * Shows a reward on a button through a child GenericRewardItem, toggling IconRoot; a null reward
 * hides it.
 */
using UnityEngine;

public class ButtonWithRewardIcon : MonoBehaviour {
	//ITEM 
	public GenericRewardItem RewardIcon;
	public GameObject IconRoot;
	
	protected void Awake()
	{
		if (RewardIcon == null)
		{
			// Falls back to a GenericRewardItem on this object or its children.
			RewardIcon = GetComponentInChildren<GenericRewardItem>();
		}
	}

	public void SetIcon(RewardData reward)
	{
		if(RewardIcon == null)
		{
			Debug.LogError("RewardIcon == null, please assing in editor");
			return;
		}
		
		if (reward == null)
		{
			HideIcon();
			return;
		}
		
		RewardIcon.SetItem(reward);
		if (IconRoot)
		{
			IconRoot.gameObject.SetActive(true);
		}
	}

	public void HideIcon()
	{
		if (RewardIcon == null)
		{
			Debug.LogError("RewardIcon == null, please assing in editor");
			return;
		}
		
		// Hiding only deactivates IconRoot; the item keeps its last reward.
		if (IconRoot)
		{
			IconRoot.gameObject.SetActive(false);
		}
	}
}	
