/*
 * Dialog that hosts the traveling trader shop. On ShowScreen it instantiates the shop prefab under
 * itself once, hands the instance to TTshopParentUi and records a view event for analytics. An
 * optional completion callback is run once when the dialog is disabled.
 */
using UnityEngine;
using SharedCore;
using System.Linq;

public class TravelingTraderContainerDialog : DialogPanel {

	TTshopParentUi parentUI;

	GameObject uiPrefab;
	GameObject shopPopup;

	public const string UI_SHOW = "TTEshopDialog";

	//for annoucement manager
	private System.Action announcementCompleted;

	public override void ShowScreen (params object[] input)
	{
		if (parentUI == null) {
			parentUI = GetComponent<TTshopParentUi> ();
		}
		
		// The input must hold the prefab at index 0 and the event id as an int at index 1; an
		// optional Action at index 2 is stored for announcements.
		if (input != null && input.Length > 0) {

			uiPrefab = input[0] as GameObject;
			SetupUI(uiPrefab);

			var eventId = (int)input[1];
			MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<LimitedTimeShopActionEventMonitor>(LimitedTimeShopActionEventMonitor.LimitedTimeShopActionEventArgs.Create(eventId, CharmKingEventMonitor.EventActionType.View));

			if(input.Length > 2 && input[2] != null) {
				announcementCompleted = (System.Action) input[2];
			}

		}
	}

	void SetupUI(GameObject uiPrefab) {


		if (parentUI == null) {
			Debug.LogError ("TravelingTraderContainerDialog is missing a TTshopParentUi");
			return;
		}
		// Only one shop instance is created per dialog; later calls keep the existing one.
		if (shopPopup != null) {
			return;
		}

		// The prefab is turned off before copying so the copy starts inactive; its scripts'
		// OnEnable then runs only after it is parented and handed to the parent UI. The prefab is
		// turned back on afterwards.
		uiPrefab.SetActive(false);
		shopPopup = Object.Instantiate (uiPrefab) as GameObject;

		shopPopup.transform. SetParent ( this.gameObject.transform);
		shopPopup.transform.localPosition = Vector3.zero;
		shopPopup.transform.localScale = Vector3.one;
		//giving the shop this gameobject will activate shop workflow for scripts
		// chest gets events from shop scripts
		parentUI.SetMyLoadedChildUi(shopPopup);

		shopPopup.SetActive(true);
		uiPrefab.SetActive(true);

	}

	private void OnDisable() {
		// The callback is cleared after it runs, so it fires only once even if the dialog is
		// disabled again.
		if(announcementCompleted != null) {
			announcementCompleted();
			announcementCompleted = null;
		}
	}
}
