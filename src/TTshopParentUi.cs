/*
 * Connects the trade dialog to its loaded shop content. When a shop instance is handed over, it
 * finds the TTshop inside it. It also listens for the trade button message while enabled, and that
 * handler only logs.
 */
using UnityEngine;
using SharedCore;

public class TTshopParentUi : MonoBehaviour {

	GameObject myLoadedChildUi;
	public TTshop myShop;

	public void OnEnable () {
		Messenger.AddListener(TravelingTraderEvent.message_TTE_tradeButtonPressed, OnTradeButtonPressed);
		DoSetup ();
	}

	public void OnDisable () {
		Messenger.RemoveListener(TravelingTraderEvent.message_TTE_tradeButtonPressed, OnTradeButtonPressed);
	}


	public void SetMyLoadedChildUi(GameObject shop) {
		myLoadedChildUi = shop;
		DoSetup ();
	}

	/// <summary>
	/// Runs on enable and on each handover; with no child loaded yet, any previously found shop
	/// stays.
	/// </summary>
	void DoSetup() {
		Log.Message ("shop DoSetup()");
		if (myLoadedChildUi) {
			myShop = myLoadedChildUi.GetComponentInChildren<TTshop>();
		}
	}

	public void OnTradeButtonPressed(){
		Log.Message ("shop detected trade button pressed");

	}

}
