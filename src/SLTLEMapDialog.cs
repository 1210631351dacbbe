/*
 * Dialog panel hosting the event map. It turns two chest idle particle renderers on when the
 * "LTLEMap" dialog is shown and off when any other dialog or popup is shown. ShowScreen places a
 * UI prefab, passed as the third argument, under the panel once. Show broadcasts OnGoToLTLEMap
 * before asking UIAssistant to show the dialog.
 */
using UnityEngine;
using SharedCore;
using static LTLE;

using Messenger = SharedCore.Messenger;
public class SLTLEMapDialog : DialogPanel
{
	public static int PreviousLevel;
	public ParticleSystem ChestRegularFXIdle;
	public ParticleSystem Chest3StarFXIdle;

	Renderer _chestRegularFXIdleRenderer;
	Renderer _chest3StarFXIdleRenderer;


	/// <summary>
	/// Renderers are cached once. A particle system left unassigned keeps its renderer null, and
	/// both toggle methods skip null renderers.
	/// </summary>
	protected override void Awake()
	{
		if (ChestRegularFXIdle) 
		{
			_chestRegularFXIdleRenderer = ChestRegularFXIdle.GetComponent<Renderer>();
		}

		if (Chest3StarFXIdle) 
		{
			_chest3StarFXIdleRenderer = Chest3StarFXIdle.GetComponent<Renderer>();
		}
	}

	protected override void OnEnable(){
		base.OnEnable();

		// Popups go to the same handler, so any popup name other than "LTLEMap" hides the chest
		// particles.
		UIAssistant.onShowDialog += OnShowDialog;
		UIAssistant.onShowPopup += OnShowDialog;

		Messenger.AddListener ("ExitLTLEevent", GoToMap);
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		UIAssistant.onShowDialog -= OnShowDialog;
		UIAssistant.onShowPopup -= OnShowDialog;

		Messenger.RemoveListener ("ExitLTLEevent", GoToMap);
	}

	void GoToMap(){

		Log.Message ("LTLEMapDialog Exit CanvasMap, go back to map!!");
	}



	/// <summary>
	/// Example: showing "LTLEMap" enables both renderers, and showing any other dialog or popup
	/// disables them.
	/// </summary>
	void OnShowDialog(string dialogName)
	{
		if(dialogName == "LTLEMap")
		{
			EnableChestIdleParticles();
		}
		else
		{
			HideChestIdleParticles();
		}
	}

	public void EnableChestIdleParticles()
	{
		if (_chestRegularFXIdleRenderer) {
			_chestRegularFXIdleRenderer.enabled = true;
		}

		if (_chest3StarFXIdleRenderer) {
			_chest3StarFXIdleRenderer.enabled = true;
		}
	}

	public void HideChestIdleParticles()
	{
		if (_chestRegularFXIdleRenderer) {
			_chestRegularFXIdleRenderer.enabled = false;
		}

		if (_chest3StarFXIdleRenderer) {
			_chest3StarFXIdleRenderer.enabled = false;
		}

	}
	public static void Show(string dialogName, SkinnableLimitedTimeLevelEvent ltle)
	{
		Messenger.Broadcast(SessionAssistantEvents.OnGoToLTLEMap);
		UIAssistant.Instance.ShowDialog(dialogName, ltle);

	}


	GameObject injected;

	public override void ShowScreen(params object[] input)
	{
		// The whole condition reduces to needing at least three elements, because input[2] must be
		// the prefab.
		if (input == null || input.Length <= 0 || input.Length <= 2)
		{
			return;
		}

		var uiPrefab = input[2] as GameObject;
		if (uiPrefab != null && injected == null)
		{
			InjectUI(uiPrefab);
		}
	}


	/// <summary>
	/// Runs only once per panel, because a second call returns while injected is set. The copy is
	/// parented and then moved to local zero with unit scale.
	/// </summary>
	public void InjectUI(GameObject uiPrefab)
	{
		if (injected != null)
		{
			return;
		}
		injected = Instantiate(uiPrefab);

		injected.transform.SetParent(gameObject.transform);
		injected.transform.localPosition = Vector3.zero;
		injected.transform.localScale = Vector3.one;
		injected.SetActive(true);
	}
}
