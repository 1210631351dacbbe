/*
 * One chest slot in the trader shop. It holds the chest data and the player's current funds. From
 * these it picks an Animator state (Idle, Disabled, Purchase, Purchased or Respawn), and it swaps
 * in a visual prefab chosen by the chest's visual key through the parent TTshop. The shop drives
 * it by calling UpdateChestDataState, and ShowRewardPreview opens a popup listing the chest's
 * rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class TTchest : MonoBehaviour {

	public TextMeshProUGUI title;
	public int MyChestId;
	public Animator MyAnimator;
	public TTshop MyParentShop;

	TravelingTraderEvent.ChestData chestData;
	int cashFunds;
	[HideInInspector]
	public TTchestChild chest;
	public string TitleLocKeyOverride;

	GameObject spawnedVisual;
	string currentVisualKey;

	/// <summary>
	/// Last state played; it is replayed in Start and checked by UpdateChestDataState to tell a
	/// first purchase from an already purchased chest.
	/// </summary>
	public string currentState = "Disabled";

	void Start () {
		if(MyAnimator == null) {
			MyAnimator = GetComponent<Animator> ();
		}
		if(MyParentShop == null) {
			MyParentShop = GetComponentInParent<TTshop> ();
		}

		SetChestAnimState (currentState);
	}

	public void ShowRewardPreview(){
		string chestTitle = null;
		// A translation of the override key is preferred; if the key is empty or has no
		// translation, the title's current text is used.
		if(!string.IsNullOrEmpty(TitleLocKeyOverride)) {
			I2.Loc.LocalizationManager.TryGetTermTranslation(TitleLocKeyOverride,out chestTitle);
		}
		if(string.IsNullOrEmpty(chestTitle)) {
			chestTitle = title.text;
		}

		var evt = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent (LimitedTimeEventAssistant.EventType.TravelingTrader);
		UIAssistant.Instance.ShowDialog ("GenericRewardPreviewPopup", new RewardData.RewardSet{ LocalizedName = chestTitle, Rewards = chestData.Rewards });
		// The event id is sent only when a traveling trader event is found, otherwise null.
		MonoService<AnalyticsAssistant> .Instance.RegisterEventMonitor<RewardPreviewEventMonitor> (RewardPreviewEventMonitor.RewardPreviewEventMonitorEventArgs.Create (evt != null ? (int?)evt.Id : null, RewardPreviewEventMonitor.RewardSource.TravelingTrader));

    }

	/// <summary>
	/// A negative fund count or a null chest keeps the stored values, so callers can refresh with
	/// only one of them.
	/// </summary>
	public void UpdateChestDataState(TravelingTraderEvent.ChestData cd, int currentFunds = -1, bool resetTier = false) {
		if (currentFunds >= 0) {
			cashFunds = currentFunds;
		}
		if (cd != null) {
			chestData = cd;
		}

		// The visual is refreshed first, so the states below play on the prefab chosen for the
		// current chest.
		UpdateChestVisual();

		if(resetTier) {
			StartCoroutine(RespawnChestDelay());
		} else if (chestData.IsPurchased) {
			// "Purchase" plays only the first time; once the state already contains "Purch", the
			// chest stays in "Purchased" and the purchase animation isn't replayed.
			if(currentState.Contains("Purch")){
				SetChestAnimState ("Purchased");
			}else{
				SetChestAnimState ("Purchase");
			}
		} else if (cashFunds >= chestData.Cost) {
			SetChestAnimState ("Idle");
		} else {
			SetChestAnimState ("Disabled");
		}
	}

	void UpdateChestVisual() {

		// Rebuilt only when the key changes; if no prefab matches, the old visual and key stay, so
		// the swap is tried again on the next update.
		if(currentVisualKey != chestData.Visual) {
			var visualPrefab = MyParentShop.GetChestVisual(chestData.Visual);
			if(visualPrefab != null) {
				if(spawnedVisual != null) {
					Destroy(spawnedVisual);
					spawnedVisual = null;
				}
				currentVisualKey = chestData.Visual;
				spawnedVisual = UnityExtension.InstantiateChild(this.gameObject, visualPrefab);
				var p = this.gameObject.GetComponent<RectTransform>();
				var c = spawnedVisual.GetComponent<RectTransform>();
				// The spawned visual gets this slot's rect size, so prefabs of any size fill the
				// slot.
				c.sizeDelta = p.sizeDelta;

				chest = spawnedVisual.GetComponentInChildren<TTchestChild>();

				var myButton = this.gameObject.GetComponent<Button>();
				// Points the slot's Button at the new visual's Image, or at the first Image found
				// below it, so press tinting affects what is visible.
				myButton.targetGraphic = spawnedVisual.GetComponent<Image>();
				if(myButton.targetGraphic == null) {
					myButton.targetGraphic = spawnedVisual.GetComponentInChildren<Image>();
				}
			}

		}

	}

	IEnumerator RespawnChestDelay() {
		// Staggers the respawn by slot, for example chest id 0 waits 1 s and id 2 waits 2 s.
		var wait = 1f + ( MyChestId * 0.5f );
		yield return new WaitForSeconds(wait);
		SetChestAnimState("Respawn");
		yield return new WaitForSeconds(1.15f);
		//then reset to show custom just created chest data
		UpdateChestDataState(chestData);

	}

	public void SetChestAnimState(string animStateName){
		currentState = animStateName;
		if (MyAnimator != null) {
			MyAnimator.Play (animStateName, 0);
		}
	}
}
