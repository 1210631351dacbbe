/*
 * Runs the traveling trader shop dialog. In normal mode the shop shows the current and next chests
 * plus a progress bar; in free mode, used when the current chest costs nothing, it shows a single
 * free chest. UpdateShop refreshes the chests and labels, then starts DoRewardFlow. That flow
 * fills the progress bar and tries to buy the current chest; after a purchase it waits for the
 * reward screen to close, flies the next chest into the current slot and calls UpdateShop again.
 * The loop continues while the player can afford chests. The waitForRewardClosed flag links the
 * coroutine to the reward screen's close callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using System;
using SharedCore;

public class TTshop : SkinnableDialogParams {

	public TextMeshProUGUI currency;

	public const string MessageOnChestTapped = "MessageOnChestTapped";

	public GameObject ModeNormal;
	public GameObject ModeFree;
	//Mode normal ui
	public Scrollbar ProgressBar;
	public float flyTime = 1f;
	public float flyYoffsetPercent = 20f;
	public float ProgressBarFillDuration = 1f;
	public AnimationCurve CurveChestMoveSpeed;
	public AnimationCurve CurveChestYoffset;

	[SerializeField]
	private TTchest currentChest;
	[SerializeField]
	private TTchest nextChest;
	[SerializeField]
	private TTchest freeChest;
	private TTchest flyingChest;
	private GameObject flyingChestCopy;
	public FrameGatedButton myXbutton;

	public List<ChestVisualData> ChestVisualPrefabs;

	[Serializable]
	public class ChestVisualData {
		public string Key;
		public GameObject Prefab;
	}

	TravelingTraderEvent.ChestData currentChestData {
		get {
			return TTevent.GetCurrentChestData();
		}
	}

	TravelingTraderEvent.ChestData nextChestData {
		get {
			return TTevent.GetNextChestData();
		}
	}

	/// <summary>
	/// Fetched again on every access, so the chest data properties always follow the first active
	/// event and return nothing useful when the event has ended.
	/// </summary>
	TravelingTraderEvent TTevent {
		get {
			return MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent (LimitedTimeEventAssistant.EventType.TravelingTrader) as TravelingTraderEvent;
		}
	}

	void Start () {
		InitShop();
	}

	bool setupDone = false;
	void InitShop() {
		if(setupDone) {
			return;
		}
		if(myXbutton == null) 
		{
			var myXbuttonTransform = this.transform.FindDeep("Btn_X");
			if (myXbuttonTransform){
				myXbutton = myXbuttonTransform.GetComponent<FrameGatedButton>();
			}
		}
	}

	/// <summary>
	/// In Unity, OnEnable runs before Start, so the first refresh happens before InitShop has
	/// looked up the close button.
	/// </summary>
	public void OnEnable () {
		UpdateShop ();//partial overhead as most times we can update since changes came from shop, wont see these but simplifies flow
		if (myXbutton) {
			myXbutton.interactable = true;
		}
	}

	public void OnDisable () {
		if (myXbutton) {
			myXbutton.interactable = true;
		}
		// Stopping coroutines can leave a flying copy mid-air and the real next chest hidden, so
		// both are put back here.
		StopAllCoroutines();
		if (flyingChestCopy != null) {
			Destroy(flyingChestCopy);
			flyingChestCopy = null;
			nextChest.chest.gameObject.SetActive(true);
		}

	}
		
	void UpdateShopMap () {
		UpdateShop ();
	}


	float blockShopTimer = 0f;

	void Update () {
		if(blockShopTimer > 0.0f) {
			blockShopTimer -= Time.deltaTime;
			if (myXbutton != null ) {
				if(blockShopTimer <= 0.0f) {
					myXbutton.interactable = true;
				} else {
					myXbutton.interactable = false;
				}
			}

		}
	}

	int lastAnimatedFunds = 0;
	/// <summary>
	/// The mode is chosen by cost, so AnimateProgressBar, which only runs in normal mode, always
	/// divides by a cost above zero.
	/// </summary>
	void UpdateShop () {
		
		if (TTevent == null ) {
			return;
		}
			
		if (currentChestData == null) {
			Log.Error ("TTE shop CurrentChestData is null");
			return;
		}

		ModeNormal.SetActive (currentChestData.Cost > 0);
		ModeFree.SetActive (currentChestData.Cost <= 0);

		var cashFunds = TTevent.CurrentProgressData.CollectedBadges;

		//update shop

		if (ModeNormal.activeSelf )
		{
			currentChest.UpdateChestDataState (currentChestData, cashFunds);
			//only show this if in normal mode
			nextChest.UpdateChestDataState (nextChestData, cashFunds);
		} else {
			//free mode
			freeChest.UpdateChestDataState (currentChestData, cashFunds);
		}

		if (currency != null) {
			// The funds shown are capped at the cost, for example 12 badges against a cost of 10
			// shows 10/10.
			currency.text = Mathf.Min (cashFunds, currentChestData.Cost) +"/"+ currentChestData.Cost;
			currency.SetAllDirty ();
		}

		ProgressBar.size = 0;
		if (ModeNormal.activeSelf )
		{
			StartCoroutine(DoRewardFlow());
		}

		// Same message name as TTMapButton.UpdateButtonProgress, so the map button's label follows
		// shop changes.
		Messenger.Broadcast("TTMapButton.UpdateButtonProgress");
	}

	IEnumerator DoRewardFlow() {
		// Waits until other UI animations finish before filling the bar and buying.
		while (UIAssistant.animationCount > 0) {
			yield return null;
		}
		yield return AnimateProgressBar();
		yield return WaitTryBuyChest();
	}

	IEnumerator DoChestFly() {
		if (ModeNormal.activeSelf == false) {
			yield break;
		}

		int cashFunds = TTevent.CurrentProgressData.CollectedBadges;
		//back chest
		GameObject fromChest = this.nextChest.chest.gameObject;
		GameObject toChest = this.currentChest.chest.gameObject;
		// A copy flies while the real next chest is hidden; the copy is tracked so OnDisable can
		// remove it if the dialog closes mid-flight.
		GameObject flyChest = Instantiate(fromChest, fromChest.transform.position, fromChest.transform.rotation) as GameObject;
		flyChest.transform.SetParent(nextChest.transform, false);
		flyingChestCopy = flyChest;

		currentChest.chest.SetState(currentChest.chest.animHide);

		fromChest.SetActive(false);

		var startPos = fromChest.transform.position;
		var endPos = toChest.transform.position;
		var startScale = fromChest.transform.localScale;
		// The end scale makes up for both the world scale and the rect width of the target slot;
		// for example a 2x lossy ratio and a 1.5x width ratio give three times the start scale.
		float realScaleDiff = toChest.transform.lossyScale.x / fromChest.transform.lossyScale.x;
		float rectScaleDiff = toChest.GetComponent<RectTransform>().rect.width / fromChest.GetComponent<RectTransform>().rect.width;
		var endScale = startScale * realScaleDiff * rectScaleDiff;

		var distance = Vector3.Distance(startPos, endPos);
		// Height of the arc's peak, for example a distance of 300 at 20 percent gives 60 units,
		// shaped over time by CurveChestYoffset.
		var yOffset = distance * flyYoffsetPercent * 0.01f ;

		AudioAssistant.Shot ("tte_sfx_chest_swap");

		float timer = 0f;
		while (timer < flyTime) {
			float lerp = timer / flyTime;//linear
			lerp = CurveChestMoveSpeed.Evaluate(lerp);
			var lerpPos = startPos;
			lerpPos = lerpPos + ((endPos - startPos) * lerp);
			flyChest.transform.localScale = Vector3.Lerp(startScale, endScale, lerp);
			lerpPos = lerpPos + (Vector3.up * yOffset * CurveChestYoffset.Evaluate(lerp));// top
			flyChest.transform.position =lerpPos;
			
			timer += Time.deltaTime;
			yield return null;
		}

		flyChest.transform.position = endPos;
		flyChest.transform.localScale = endScale;
		Destroy(flyChest);
		flyingChestCopy = null;

		// By now the purchase has advanced the event, so the current slot takes the data that was
		// next and the next slot gets new data.
		this.currentChest.UpdateChestDataState(currentChestData, cashFunds); 
		//reset current chest
		this.currentChest.chest.SetState(currentChest.chest.animIdle);
		//show next chest

		nextChest.UpdateChestDataState(nextChestData, cashFunds);

		fromChest.SetActive(true);
		nextChest.chest.SetState(this.nextChest.chest.animShow);
	}

	IEnumerator WaitTryBuyChest() {
		// Plays only when the purchase succeeds; the reward screen callback must clear
		// waitForRewardClosed before the chest flies.
		if (TryBuyChest(currentChestData)) {
			AudioAssistant.Shot ("tte_sfx_chest_claim");
			//set chest checked state
			if (currentChest.chest != null) {
				currentChest.chest.SetState (currentChest.chest.animChecked);
			}
			while(waitForRewardClosed) {
				yield return null;
			} 

			//fly next chest to current
			yield return DoChestFly();
			//show state

			lastAnimatedFunds = 0;
			UpdateShop();
		}
	}

	IEnumerator AnimateProgressBar() {
		ProgressBar.size = 0;
		int funds = TTevent.CurrentProgressData.CollectedBadges;
		int cost = currentChestData.Cost;

		float time = 0.0f;
		float progress = 0;

		while(time < ProgressBarFillDuration) {
			yield return null;
			time += Time.smoothDeltaTime;
			if(time > ProgressBarFillDuration) {
				time = ProgressBarFillDuration;
			}

			float ratio = time / ProgressBarFillDuration;
			// Blends from the last shown funds to the current funds, for example 0 to 6 with cost
			// 10 at half time gives 0.3.
			progress = SharedCore.MathExtensions.Mix(lastAnimatedFunds, funds, ratio);

			ProgressBar.size = progress / cost;
		}

		// Sets the exact final ratio, since frame steps may not land on it, and stores the funds
		// so the next fill starts from here.
		ProgressBar.size = funds / (float)cost;
		lastAnimatedFunds = funds;

	}

	public bool TryBuyChest(TravelingTraderEvent.ChestData cd){

		Log.Message ("TTE shop Chest tapped, id=" + cd.ChestId);

		var buyResult = TTevent.TryBuyChest (cd);
		if (buyResult.Success) {
			AudioAssistant.Shot ("tte_sfx_chest_purchase");
			currentChest.SetChestAnimState("Purchase");

			int cashFunds = TTevent.CurrentProgressData.CollectedBadges;
			Log.Message ("TTE shop Chest purchase OK, funds remaining =" + cashFunds);

				RewardAssistant.RewardMoment rewardShowAt = RewardAssistant.RewardMoment.RewardOnScreenShow;

				DarkenerUI.Show ();

				// Set before the reward screen opens; OnChestYouGotClosed clears it, and
				// WaitTryBuyChest waits on it.
				waitForRewardClosed = true;
				MonoService<RewardAssistant>.Instance.ShowRewardScreen (cd.Rewards, rewardShowAt, OnChestYouGotClosed, false);
			return true;
		} else {
			Log.Message ("TTE shop Chest purchase Failed, funds remaining =" + TTevent.CurrentProgressData.CollectedBadges);
			return false;
		}

	}

	bool waitForRewardClosed = false;

	public void OnClaimFreeChest() {
		StartCoroutine(WaitTryBuyChest());
	}

	public void OnShopClosed(){

	}

	public void OnChestYouGotClosed() {
		Log.Message ("TTE OnChestYouGotClosed");
		Messenger.Broadcast(TalesManager.Events.OnScrollsAmountChanged);
		DarkenerUI.Hide ();
		waitForRewardClosed = false;
	}
		

	public GameObject GetChestVisual(string key) {
		
		// Returns the prefab of the first entry with a matching key, skipping null entries; null
		// if no entry matches.
		var visualData = ChestVisualPrefabs.Find(c => c != null && c.Key == key);
		return (visualData == null) ? null : visualData.Prefab;

	}

	public override void ShowScreen(params object[] input) {
		if (input != null && input.Length > 0) {
			if (input[0] != null) {

				// Only a System.Action is kept; any other first argument stores null.
				ScreenOnClosed = input[0] as System.Action;
			}
		}
	}

}
