/*
 * Holds a good id and count that GetReward grants through BerryStoreAssistant; the button, if
 * assigned, is hooked to OnClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class BerryStorePurchaserRewardedVideo : MonoBehaviour
{
	public Button purchaseButton;

	public string goodId;
	public int goodCount;

	void Start()
	{
		if( purchaseButton )
		{
			purchaseButton.onClick.AddListener( OnClick );
		}
	}

	public void OnClick()
	{
	}

	public void GetReward()
	{
		BerryStoreAssistant.main.GrantReward( 0, goodId, goodCount );
	}
}
