/*
 * Drives the traveling trader button on the main map. The button is created from the active
 * event's skin data, and it plays a "points earned" callout and shows a collected/cost progress
 * label. Message listeners are added in OnEnable and removed in OnDisable. DoSetup runs on enable
 * and again whenever the main map is shown, so a button missing at startup can still be created
 * later. ShowCalloutFX starts the PlayCallout coroutine, and that coroutine steps the progress
 * label through each repeat. The shop also broadcasts UpdateButtonProgress to refresh the label
 * directly.
 */
using UnityEngine;
using System.Collections;
using SharedCore;
using TMPro;
using System.Collections.Generic;

public class TTMapButton : MonoBehaviour {

	public float CalloutLoopTimeTweak;
	public float CalloutTimeWait = 2f;
	/// <summary>
	/// Asset name used only as a fallback when the skin data's bundled button prefab fails to load
	/// and the event has its own bundle.
	/// </summary>
	string MapButtonAssetBundlePath = "TTEMermaidMapButton";
	/// <summary>
	/// Kept between setups, so an event without skin data reuses the last skin data that was found.
	/// </summary>
	TTdata SkinnedEventData;
	GameObject CalloutFX;
	Animation anim;
	/// <summary>
	/// Highest level whose callout has already played; -1 lets the first level with points show
	/// one.
	/// </summary>
	public int ShownCalloutLevel = -1;

	public const string OnFXRequested = "TTMapButton.OnFXRequested";
	public TextMeshProUGUI ProgressLabel;
	public EventTimer Timer;
	public const string UpdateButtonProgress = "TTMapButton.UpdateButtonProgress";

	GameObject mapButton;
	GameObject mapButtonPrefab;

	TravelingTraderEvent TTevent;

	public void OnEnable(){
		Messenger.AddListener("TTMapButtonPressed", OnTTMapButtonPressed);
		Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, DoSetup);
		Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, OnMaxLevelStarted);
		Messenger.AddListener<int,int>(OnFXRequested, ShowCalloutFX);
		Messenger.AddListener(UpdateButtonProgress, OnUpdateProgressLabel);
		DoSetup();
		// The Animation is only fetched here, so it is set only if DoSetup has already created the
		// button by the time this object is enabled.
		if (mapButton != null) {
			anim = mapButton.GetComponent<Animation>();
		}
	}
	public void OnDisable(){
		Messenger.RemoveListener("TTMapButtonPressed", OnTTMapButtonPressed);
		Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, DoSetup);
		Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, OnMaxLevelStarted);
		Messenger.RemoveListener<int,int>(OnFXRequested, ShowCalloutFX);
		Messenger.RemoveListener(UpdateButtonProgress, OnUpdateProgressLabel);
	}

	/// <summary>
	/// Looks up the active traveling trader event again on every call; with no event, TTevent
	/// becomes null and the other handlers return early or are never reached.
	/// </summary>
	public void DoSetup(){
		TTevent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.TravelingTrader) as TravelingTraderEvent;
		if (TTevent == null) {
			Log.Message ("TTMapButton checking for TTevent, none available.");
			return;
		}

		SetupTTE ();
	}

	public void ShowCalloutFX(int pointsEarned, int repeats){
		if(this.TTevent == null){
			return;
		}
		var level = MonoSingleton<ApiManager>.Instance.CurrentLevel;
		// Limits callouts to one per level, for example with ShownCalloutLevel 12 a request on
		// level 12 is ignored, while level 13 plays and records 13.
		if (level <= ShownCalloutLevel) {
			return;
		}
		// A request with zero points doesn't record the level, so a later request on the same
		// level can still show the callout.
		if(pointsEarned > 0){
			ShownCalloutLevel = level;

			// Cached after the first lookup; inactive children are searched too, because the
			// callout may be hidden until it plays.
			if (mapCalloutText == null) {
				mapCalloutText = mapButton.GetComponentInChildren<BadgeCollectionMapCallout> (true);
			}
			mapCalloutText.SetCallout(pointsEarned);
			StartCoroutine (PlayCallout (repeats));
		}
	}

	BadgeCollectionMapCallout mapCalloutText;
	void OnMaxLevelStarted(){
	}

	IEnumerator PlayCallout(int repeats){
		// One loop lasts the clip length plus the tweak, but never less than 0.5 seconds; for
		// example a 2 s clip with a -0.3 tweak gives 1.7 s.
		var duration = this.anim.clip.length + this.CalloutLoopTimeTweak;
		duration = Mathf.Max (duration, 0.5f);
		if (repeats < 1) {
			repeats = 1;
		}
		// The first wait happens once, before any loop, so the callout starts CalloutTimeWait
		// seconds after the request.
		yield return new WaitForSeconds (CalloutTimeWait);
		var totalRepeats = repeats;
		while(repeats > 0){
			anim.Rewind();
			anim.Play();
			AudioAssistant.Shot ("tte_sfx_map_callout_start");
			var impactWait = 1.5f;
			yield return new WaitForSeconds (impactWait);
			AudioAssistant.Shot ("tte_sfx_map_callout_end");

			// Updated at the impact moment so the label jumps in step with the end sound; the
			// second argument counts up from 1 to totalRepeats.
			UpdateProgressLabel(totalRepeats, totalRepeats - repeats + 1);
			// Waits out the rest of the loop, for example 1.7 - 1.5 = 0.2 s, before the next
			// rewind.
			yield return new WaitForSeconds (duration-impactWait);
			repeats--;
		}
	}

	public void SetupTTE(){
		
		// Adopts new skin data only when the event has some; otherwise the value from a previous
		// setup stays.
		if( TTevent.SkinnedEventData != null){
			SkinnedEventData = TTevent.SkinnedEventData;
		}

		if (SkinnedEventData == null) {
			Log.Message ("TTMapButton missing TTevent.SkinnedEventData, quitting Setup");
			return;
		} else {
			Log.Warning ("TTMapButton missing TTevent.SkinnedEventData, using default :" + SkinnedEventData.name);
		}

		if (SkinnedEventData == null ) {
			Log.Message ("TTMapButton missing SkinnedEventData, quitting Setup");
			return;
		}

		// Loaded once and cached; the event bundle lookup below is tried only when the skin's
		// prefab reference gives nothing.
		if (mapButtonPrefab == null) {
			AssetByGuidBundleReference resource = SkinnedEventData.MyBundledButtonPrefab;
			mapButtonPrefab = (GameObject)ContentAssistant.main.LoadResource( resource );
		}

		if( mapButtonPrefab == null && TTevent.eventBundle != null ){
			mapButtonPrefab = ContentAssistant.main.LoadResource<GameObject> (TTevent.eventBundle.name, MapButtonAssetBundlePath);
		}

		// The button is instantiated only once, at this object's position, then parented here with
		// its scale reset so the parent's scale applies.
		if (mapButton == null) {
			if (mapButtonPrefab == null) {
				Log.Message ("TTMapButton missing buttonPrefab, quitting Setup");
				return;
			}
			var mypos = this.gameObject.transform.position;
			mapButton = Instantiate (mapButtonPrefab, mypos, Quaternion.identity) as GameObject;
			if (mapButton != null) {
				mapButton.transform.parent = this.transform;				
				mapButton.transform.localScale = Vector3.one;
			}
		}

		// Runs the first label update only while no label has been found yet; after that, updates
		// come from callouts and the UpdateButtonProgress message.
		if(ProgressLabel == null) {
			UpdateProgressLabel();
		}
	}

	void OnUpdateProgressLabel() {
		UpdateProgressLabel();
	}

	bool timerChecked;
	/// <summary>
	/// With the default arguments the label shows the real collected count; a callout sequence
	/// passes totalCallouts and the current step to show partial progress.
	/// </summary>
	void UpdateProgressLabel(int totalCallouts = 0, int currentCallout = 0) {

		// The child EventTimer is searched for only once; if one is found it is disabled, so the
		// label is what shows on the button.
		if(!timerChecked && Timer == null) {
			Timer = GetComponentInChildren<EventTimer>();
			if(Timer != null) {
				Timer.DisableTimer = true;
			}
			timerChecked = true;
		}

		// Falls back to the first TextMeshProUGUI under this object and sets a placeholder until
		// the real values are written below.
		if(ProgressLabel == null) {
			ProgressLabel = GetComponentInChildren<TextMeshProUGUI>();
			ProgressLabel.text = "0/0";
		}

		var total = TTevent.GetCurrentChestData().Cost;
		var current = TTevent.CurrentProgressData.CollectedBadges;
		// Splits the badges gained since the level started evenly over the callouts; for example
		// start 4, now 10, 3 callouts gives 2 per step, so the label shows 6, 8, 10. Integer
		// division drops remainders, so with 7 gained the last step shows 10 rather than 11 until
		// the next plain update.
		if(totalCallouts > 1) {
			var diff = TTevent.CurrentProgressData.CollectedBadges - TTevent.LevelStartCachedCollectedBadges;
			var diffPerCallout = diff / totalCallouts;
			current = TTevent.LevelStartCachedCollectedBadges + (diffPerCallout * currentCallout);
		}
		// The collected count is capped at the cost, so the label never shows more than, for
		// example, 10/10.
		ProgressLabel.text = Mathf.Min( current, total) + "/" + total ;
	}

	public void OnTTMapButtonPressed(){

	}

}
