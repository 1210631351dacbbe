/*
 * Hooks a button to buy the IAP product with this sku through BerryStoreAssistant, and refreshes
 * the price label each time the object is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BerryStorePurchaserIAP : MonoBehaviour
{
	/// <summary>
	/// IAP only
	/// </summary>
	public Text price;

	/// <summary>
	/// IAP
	/// </summary>
	public Button purchaseButton;

	public Guid sku = Guid.Empty;

	void Start()
	{
		purchaseButton.onClick.AddListener( Purchase );
	}

	void OnEnable()
	{
		Refresh();
	}

	void Purchase()
	{
		BerryStoreAssistant.main.PurchaseIAP( sku, null );
	}

	public void Refresh()
	{
		// label

		string priceText = BerryStoreAssistant.main.GetPriceText( sku );
		// A null or empty price from the store is shown as N/A.
		price.text = ( !string.IsNullOrEmpty( priceText ) ? priceText : "N/A" );
	}
}
