/*
 * Shows tale dialog and narration text and drives their animators in response to Messenger
 * messages. Listeners are added on enable and removed on disable behind a flag, so repeated calls
 * never register or remove twice. Text can arrive directly or be cached first by the "in waiting"
 * messages; a later direct message with empty text then shows the cached text, and for dialog the
 * cached speaker. Each shown string goes through I2 localization, falling back to the raw string
 * when no translation exists. Other messages toggle the back button and the carat objects.
 */
using System;
using I2.Loc;
using SharedCore;
using UnityEngine;

public class TalesUI : MonoBehaviour
{
	/// <summary>
	/// Trigger names in string form; any string sent with a set-animation message is passed to
	/// SetTrigger unchanged.
	/// </summary>
	public const string Trigger_Dialog_Offscreen = "TalesUI.Trigger_Dialog_Offscreen";

	public const string Trigger_Dialog_EntranceLeft = "TalesUI.Trigger_Dialog_EntranceLeft";

	public const string Trigger_Dialog_Idle = "TalesUI.Trigger_Dialog_Idle";

	public const string Trigger_Dialog_ExitLeft = "TalesUI.Trigger_Dialog_ExitLeft";

	public const string Trigger_Dialog_EntranceRight = "TalesUI.Trigger_Dialog_EntranceRight";

	public const string Trigger_Dialog_ExitRight = "TalesUI.Trigger_Dialog_ExitRight";

	public const string Trigger_Dialog_TextChange = "TalesUI.Trigger_Dialog_TextChange";

	public const string Trigger_Dialog_TextChange_Rant = "TalesUI.Trigger_Dialog_TextChange_Rant";

	public const string Trigger_Dialog_FadeOutForTasks = "TalesUI.Trigger_Dialog_FadeOutForTasks";

	public const string Trigger_Narration_Offscreen = "TalesUI.Trigger_Narration_Offscreen";

	public const string Trigger_Narration_Entrance = "TalesUI.Trigger_Narration_Entrance";

	public const string Trigger_Narration_Idle = "TalesUI.Trigger_Narration_Idle";

	public const string Trigger_Narration_Exit = "TalesUI.Trigger_Narration_Exit";

	public const string Trigger_Narration_TextChange = "TalesUI.Trigger_Narration_TextChange";

	public const string Trigger_Dialog_Rant_ExitLeft = "TalesUI.Trigger_Dialog_Rant_ExitLeft";

	public const string Trigger_Dialog_TextChange_RantOver = "TalesUI.Trigger_Dialog_TextChange_RantOver";

	public const string Trigger_Dialog_Rant_Idle = "TalesUI.Trigger_Dialog_Rant_Idle";

	public const string Trigger_Dialog_EntranceLeft_Rant = "TalesUI.Trigger_Dialog_EntranceLeft_Rant";

	public const string Trigger_Dialog_TextChange_RantToRant = "TalesUI.Trigger_Dialog_TextChange_RantToRant";

	public const string Trigger_Dialog_Rant_FadeOutForTasks = "TalesUI.Trigger_Dialog_Rant_FadeOutForTasks";

	public const string Trigger_Dialog_Rant_FadeOutForTasks_Longer = "TalesUI.Trigger_Dialog_Rant_FadeOutForTasks_Longer";

	/// <summary>
	/// These four values are message names subscribed to in SubscribeListeners.
	/// </summary>
	public const string SetDialogAnimationMessage = "TalesUI.SetDialogAnimationMessage";

	public const string SetNarrationAnimationMessage = "TalesUI.SetNarrationAnimationMessage";

	public const string EarnMoreScrollsEnabled = "TalesUI.EarnMoreScrollsEnabled";

	public const string EarnMoreScrollsDisabled = "TalesUI.EarnMoreScrollsDisabled";

	public GameObject TaskUI;

	public Animation TaskUiAnimation;

	public Animator DialogAnimator;

	public Animator NarrationAnimator;

	public TMPro.TextMeshProUGUI CharacterName;

	public TMPro.TextMeshProUGUI DialogText;

	public TMPro.TextMeshProUGUI NarrationText;

	public DialogButton BackButton;

	/// <summary>
	/// Shown when TalesCutsceneController.AllowTapSetToTrue arrives and hidden on either hide-UI
	/// message from TalesManager.
	/// </summary>
	public GameObject[] CaratGameObjects;

	/// <summary>
	/// True while the listeners are registered; makes subscribe and unsubscribe idempotent.
	/// </summary>
	private bool _listenersSubsribed;

	private Canvas _canvas;

	/// <summary>
	/// Filled by the "in waiting" messages and used only when a direct set message carries empty
	/// text.
	/// </summary>
	private string _cachedDialogText = string.Empty;

	private string _cachedNarrationText = string.Empty;

	/// <summary>
	/// Stored already localized.
	/// </summary>
	private string _cachedSpeaker = string.Empty;

	protected void Awake()
	{
		this._canvas = base.GetComponent<Canvas>();
	}

	/// <summary>
	/// The camera is taken in Start, and only if TalesManager has a story camera; otherwise the
	/// canvas keeps its current one.
	/// </summary>
	protected void Start()
	{
		this.AssignTaleUICamera();
	}

	/// <summary>
	/// Re-enables the back button each time, since an earn-more-scrolls message may have disabled
	/// it before the last disable.
	/// </summary>
	protected void OnEnable()
	{
		if (this.BackButton)
		{
			this.BackButton.enabled = true;
		}
		this.SubscribeListeners();
	}

	public void SubscribeListeners()
	{
		if (this._listenersSubsribed)
		{
			return;
		}
		this._listenersSubsribed = true;
		// Each removal in UnsubscribeListeners builds a new delegate to the same method, which
		// compares equal to the one added here.
		Messenger.AddListener<SetTalesText.TalesTextStyle, string>("SetTalesText.SetTalesText", new System.Action<SetTalesText.TalesTextStyle, string>(this.ReactToSetTextMessage));
		Messenger.AddListener<SetTalesText.TalesTextStyle, string>("SetTalesText.SetTalesTextInWaitingMessage", new System.Action<SetTalesText.TalesTextStyle, string>(this.ReactToSetTextDelayedMessage));
		Messenger.AddListener<string>("SetTalesText.SetTalesSpeakerMessage", new System.Action<string>(this.ReactToSetSpeakerMessage));
		Messenger.AddListener<string>("SetTalesText.SetTalesSpeakerInWaitingMessage", new System.Action<string>(this.ReactToSetSpeakerInWaitingMessage));
		Messenger.AddListener<string>("TalesUI.SetDialogAnimationMessage", new System.Action<string>(this.ReactToSetDialogAnimationMessage));
		Messenger.AddListener<string>("TalesUI.SetNarrationAnimationMessage", new System.Action<string>(this.ReactToSetNarrationAnimationMessage));
		Messenger.AddListener("TalesUI.EarnMoreScrollsEnabled", new System.Action(this.ReactToEarnMoreScrollsEnabledMessage));
		Messenger.AddListener("TalesUI.EarnMoreScrollsDisabled", new System.Action(this.ReactToEarnMoreScrollsDisabledMessage));
		Messenger.AddListener("TalesCutsceneController.AllowTapSetToTrue", new System.Action(this.EnableCarats));
		Messenger.AddListener(TalesManager.Events.OnHideTasksUI, new System.Action(this.DisableCarats));
		Messenger.AddListener(TalesManager.Events.OnHideTalessUI, new System.Action(this.DisableCarats));
	}

	private void OnDisable()
	{
		this.UnsubscribeListeners();
	}

	public void UnsubscribeListeners()
	{
		if (!this._listenersSubsribed)
		{
			return;
		}
		this._listenersSubsribed = false;
		Messenger.RemoveListener<SetTalesText.TalesTextStyle, string>("SetTalesText.SetTalesText", new System.Action<SetTalesText.TalesTextStyle, string>(this.ReactToSetTextMessage));
		Messenger.RemoveListener<SetTalesText.TalesTextStyle, string>("SetTalesText.SetTalesTextInWaitingMessage", new System.Action<SetTalesText.TalesTextStyle, string>(this.ReactToSetTextDelayedMessage));
		Messenger.RemoveListener<string>("SetTalesText.SetTalesSpeakerMessage", new System.Action<string>(this.ReactToSetSpeakerMessage));
		Messenger.RemoveListener<string>("SetTalesText.SetTalesSpeakerInWaitingMessage", new System.Action<string>(this.ReactToSetSpeakerInWaitingMessage));
		Messenger.RemoveListener<string>("TalesUI.SetDialogAnimationMessage", new System.Action<string>(this.ReactToSetDialogAnimationMessage));
		Messenger.RemoveListener<string>("TalesUI.SetNarrationAnimationMessage", new System.Action<string>(this.ReactToSetNarrationAnimationMessage));
		Messenger.RemoveListener("TalesUI.EarnMoreScrollsEnabled", new System.Action(this.ReactToEarnMoreScrollsEnabledMessage));
		Messenger.RemoveListener("TalesUI.EarnMoreScrollsDisabled", new System.Action(this.ReactToEarnMoreScrollsDisabledMessage));
		Messenger.RemoveListener("TalesCutsceneController.AllowTapSetToTrue", new System.Action(this.EnableCarats));
		Messenger.RemoveListener(TalesManager.Events.OnHideTasksUI, new System.Action(this.DisableCarats));
		Messenger.RemoveListener(TalesManager.Events.OnHideTalessUI, new System.Action(this.DisableCarats));
	}

	public void AssignTaleUICamera()
	{
		if (MonoService<TalesManager>.Instance.StoryCamera)
		{
			this._canvas.worldCamera = MonoService<TalesManager>.Instance.StoryCamera;
		}
	}

	/// <summary>
	/// Deactivating this object also runs OnDisable, which unsubscribes every listener until it is
	/// enabled again.
	/// </summary>
	public void SetTaskUiActive(bool active)
	{
		base.gameObject.SetActive(active);
		TaskUI.SetActive(active);
	}

	public void PlayTaskUiAnimation(string anim)
	{
		this.TaskUiAnimation.Play(anim);
	}

	/// <summary>
	/// The animator is switched on first if it is off, so the trigger takes effect.
	/// </summary>
	private void SetDialogTrigger(string trigger)
	{
		if (!DialogAnimator.enabled)
		{
			DialogAnimator.enabled = true;
		}
		DialogAnimator.SetTrigger(trigger);
	}

	private void SetNarrationTrigger(string trigger)
	{
		if (!this.NarrationAnimator.enabled)
		{
			this.NarrationAnimator.enabled = true;
		}
		this.NarrationAnimator.SetTrigger(trigger);
	}

	private void ReactToSetDialogAnimationMessage(string message)
	{
		this.SetDialogTrigger(message);
	}

	private void ReactToSetNarrationAnimationMessage(string message)
	{
		this.SetNarrationTrigger(message);
	}

	/// <summary>
	/// Only caches; nothing on screen changes until a set-text message arrives, and other styles
	/// are ignored.
	/// </summary>
	private void ReactToSetTextDelayedMessage(SetTalesText.TalesTextStyle style, string text)
	{
		switch (style)
		{
		case SetTalesText.TalesTextStyle.Dialog:
			this._cachedDialogText = text;
			break;
		case SetTalesText.TalesTextStyle.Narrative:
			this._cachedNarrationText = text;
			break;
		}
	}

	/// <summary>
	/// Translates at caching time, so the cached speaker is already the display string.
	/// </summary>
	private void ReactToSetSpeakerInWaitingMessage(string speaker)
	{
		string termTranslation = LocalizationManager.GetTermTranslation(speaker);
		this._cachedSpeaker = (string.IsNullOrEmpty(termTranslation) ? speaker : termTranslation);
	}

	/// <summary>
	/// Example for dialog: empty text with a cached speaker and cached dialog term sets the name to
	/// the cached speaker, then shows the translation of the cached term, or the term itself if
	/// none exists. The two-character sequence backslash-n becomes a real line break. Narration
	/// follows the same path without touching the name.
	/// </summary>
	private void ReactToSetTextMessage(SetTalesText.TalesTextStyle style, string text)
	{
		switch (style)
		{
		case SetTalesText.TalesTextStyle.Dialog:
		{
			if (string.IsNullOrEmpty(text))
			{
				this.CharacterName.text = this._cachedSpeaker;
			}
			text = (string.IsNullOrEmpty(text) ? this._cachedDialogText : text);
			string termTranslation = LocalizationManager.GetTermTranslation(text);
			text = (string.IsNullOrEmpty(termTranslation) ? text : termTranslation);
			text = text.Replace("\\n", "\n");
			this.DialogText.text = text;
			break;
		}
		case SetTalesText.TalesTextStyle.Narrative:
		{
			text = (string.IsNullOrEmpty(text) ? this._cachedNarrationText : text);
			string termTranslation = LocalizationManager.GetTermTranslation(text);
			text = (string.IsNullOrEmpty(termTranslation) ? text : termTranslation);
			text = text.Replace("\\n", "\n");
			this.NarrationText.text = text.Replace("\\n", "\n");
			break;
		}
		}
	}

	/// <summary>
	/// Sets the name at once, translated when possible; the waiting cache is left unchanged.
	/// </summary>
	private void ReactToSetSpeakerMessage(string speaker)
	{
		string termTranslation = LocalizationManager.GetTermTranslation(speaker);
		this.CharacterName.text = (string.IsNullOrEmpty(termTranslation) ? speaker : termTranslation);
	}

	/// <summary>
	/// While earning more scrolls is enabled the back button is disabled; the matching disabled
	/// message turns it back on.
	/// </summary>
	private void ReactToEarnMoreScrollsEnabledMessage()
	{
		if (this.BackButton)
		{
			this.BackButton.enabled = false;
		}
	}

	private void ReactToEarnMoreScrollsDisabledMessage()
	{
		if (this.BackButton)
		{
			this.BackButton.enabled = true;
		}
	}

	private void DisableCarats()
	{
		foreach (GameObject gameObject in this.CaratGameObjects)
		{
			gameObject.SetActive(false);
		}
	}

	private void EnableCarats()
	{
		foreach (GameObject gameObject in this.CaratGameObjects)
		{
			gameObject.SetActive(true);
		}
	}
}
