/*
 * Runs a tale cutscene on top of CutsceneController. Each frame, AllowTap checks whether the
 * animator's layer-0 state has finished and is not the state of the last accepted tap. If so, a
 * touch or click that TalesManager.RequestTap approves advances the sequence. Font associations
 * are loaded once by Initialize and again on each later enable, and unloaded on every disable.
 * When doExitGlitchFix is on and the tale is exiting, the story camera is blanked as the animator
 * enters the SequenceController state. The remaining public methods pass text, animation and sound
 * requests on as Messenger broadcasts or AudioAssistant calls.
 */
using UnityEngine;

public class TalesCutsceneController : CutsceneController
{
	public const string AllowTapSetToTrue = "TalesCutsceneController.AllowTapSetToTrue";

	public const string TalesCutsceneControllerCreated = "TalesCutsceneController.TalesCutsceneControllerCreated";

	protected const string CurrentBeat = "Current";

	public CkFontLoader.LanguageFontAssociation[] LanguageFontAssociations;

	private bool foundLastHash;

	private float _lastTapTimestamp;

	/// <summary>
	/// Updated only while doExitGlitchFix is on, so the first check after turning it on compares
	/// against the last stored hash, which is -1 until then.
	/// </summary>
	private int _prevStateHash = -1;

	/// <summary>
	/// Layer-0 state hash at the last accepted tap. AllowTap stays false while the animator remains
	/// in that state, so each state can be advanced at most once.
	/// </summary>
	private int _lastStateHash;

	/// <summary>
	/// Latch that stays true while the input persists after a press has been processed, so a held
	/// touch is acted on only once.
	/// </summary>
	private bool _tapHandled;

	/// <summary>
	/// AllowTap from the previous frame, used to broadcast only when it changes from false to true.
	/// </summary>
	private bool _allowTapCached;

	private bool _initialized;

	public Camera StoryCamera;

	private int _SequenceControllerHash = Animator.StringToHash("SequenceController");

	private int _ExitHash = Animator.StringToHash("ExitState");

	public bool doExitGlitchFix
	{
		get;
		set;
	}

	/// <summary>
	/// Start calls this, but it is public. The guard makes the broadcast and the font load happen
	/// only once per instance; a later re-enable loads the fonts again in OnEnable.
	/// </summary>
	public void Initialize()
	{
		if (!this._initialized)
		{
			this._initialized = true;
			SharedCore.Messenger.Broadcast<TalesCutsceneController>("TalesCutsceneController.TalesCutsceneControllerCreated", this);
			if (this.LanguageFontAssociations != null && this.LanguageFontAssociations.Length > 0 && MonoService<CkFontLoader>.HasInstance())
			{
				MonoService<CkFontLoader>.Instance.LoadAuxiliaryLanguageFontAssociations(this.LanguageFontAssociations, true);
			}
			Transform playRoot = base.transform.FindDeep("play");
			if (playRoot != null)
			{
				ReApplyShaders reApplyShaders = playRoot.gameObject.GetComponent<ReApplyShaders>();
				if (reApplyShaders == null)
				{
					playRoot.gameObject.AddComponent<ReApplyShaders>();
					Log.Warning("TalesCutsceneController Initialize() adding TMP font hack ReApplyShaders");
					TMPro.TextMeshProUGUI component = playRoot.gameObject.GetComponent<TMPro.TextMeshProUGUI>();
					if (component)
					{
						component.FixBundleShader();
						component.UpdateMaterialBundle();
					}
				}
			}
		}
	}

	private void OnEnable()
	{
		// Requires _initialized because Unity calls OnEnable before Start on the first enable, and
		// Initialize performs that first load itself.
		if (this._initialized && this.LanguageFontAssociations != null && this.LanguageFontAssociations.Length > 0 && MonoService<CkFontLoader>.HasInstance())
		{
			MonoService<CkFontLoader>.Instance.LoadAuxiliaryLanguageFontAssociations(this.LanguageFontAssociations, true);
		}
	}

	private void OnDisable()
	{
		// Unlike OnEnable, this does not check _initialized, so it unloads on every disable.
		if (this.LanguageFontAssociations != null && this.LanguageFontAssociations.Length > 0 && MonoService<CkFontLoader>.HasInstance())
		{
			MonoService<CkFontLoader>.Instance.UnloadLanguageFontAssociations(this.LanguageFontAssociations, false);
		}
	}

	protected override void StartOverride()
	{
		this.Initialize();
	}

	protected override void AwakeOverride()
	{
		base.AwakeOverride();
		if (this.StoryCamera == null)
		{
			// The true argument includes inactive children, so a disabled camera can still be
			// found.
			this.StoryCamera = base.GetComponentInChildren<Camera>(true);
		}
	}

	private void CheckExitTaleGlitchFix()
	{
		if (this.doExitGlitchFix)
		{
			AnimatorStateInfo currentAnimatorStateInfo = this._animator.GetCurrentAnimatorStateInfo(0);
			int shortNameHash = currentAnimatorStateInfo.shortNameHash;
			// Acts only on the frame the state changes to SequenceController, not on the frames
			// that follow.
			if (this._prevStateHash != this._SequenceControllerHash && shortNameHash == this._SequenceControllerHash)
			{
				Debug.LogFormat("<color=red> Exit last tale state, entering 'SequenceController' State <color>", new object[0]);
				if (this._taleExiting)
				{
					Debug.LogFormat("<color=red> Exiting tale detected.... <color>", new object[0]);
					if (this.StoryCamera != null)
					{
						Debug.LogFormat("<color=red> setting StoryCamera to clear screen black, (no layers rendered) <color>", new object[0]);
						// A solid black clear with a culling mask of 0 renders no layers, so the
						// screen shows only black.
						this.StoryCamera.clearFlags = CameraClearFlags.SolidColor;
						this.StoryCamera.backgroundColor = Color.black;
						this.StoryCamera.cullingMask = 0;
					}
					else
					{
						Debug.LogFormat("<color=red> StoryCamera is Null <color>", new object[0]);
					}
				}
			}
			this._prevStateHash = shortNameHash;
		}
	}

	private void Update()
	{
		this.CheckExitTaleGlitchFix();
		// Read once per frame so the edge broadcast and the tap test use the same value.
		bool allowTap = this.AllowTap;
		if (allowTap && !this._allowTapCached)
		{
			SharedCore.Messenger.Broadcast("TalesCutsceneController.AllowTapSetToTrue");
		}
		this._allowTapCached = allowTap;
		// touchCount stays above zero on every frame a finger is down, while GetMouseButtonDown is
		// true only on the frame of the press.
		if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
		{
			// Thanks to short-circuiting, RequestTap is called only for an allowed, unhandled
			// press. It receives the time of the previous accepted tap.
			if (allowTap && !this._tapHandled && MonoService<TalesManager>.Instance.RequestTap(this._lastTapTimestamp))
			{
				this._lastTapTimestamp = Time.realtimeSinceStartup;
				this._lastStateHash = this._animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
				SharedCore.Messenger.Broadcast(TalesManager.Events.OnHideTasksUI);
				AudioAssistant.Shot("UIButton", 1f, 0, -1);
				this.OnTriggerAdvanceSequence();
			}
			// Set even when the tap is refused, so a touch that began too early cannot trigger
			// later while it is still held.
			this._tapHandled = true;
		}
		else
		{
			this._tapHandled = false;
		}
	}

	public void OnTriggerAdvanceSequence()
	{
		SharedCore.Messenger.Broadcast(TalesManager.Events.OnHideTasksUI);
		base.TriggerAdvanceSequence();
	}

	public void ForceSequenceToExit()
	{
		this._animator.SetTrigger(CutsceneController.ForceSequenceExit);
	}

	private bool AllowTap
	{
		get
		{
			AnimatorStateInfo currentAnimatorStateInfo = this._animator.GetCurrentAnimatorStateInfo(0);
			// normalizedTime counts completed loops in its integer part, so a value above 0.99
			// means at least 99% of one pass has played. Example: the tap on state A stores A's
			// hash, and AllowTap then stays false until state B reaches 0.995.
			return currentAnimatorStateInfo.normalizedTime > 0.99f && currentAnimatorStateInfo.shortNameHash != this._lastStateHash;
		}
	}

	public void SetDialogText(string text)
	{
		// Dialog and narration text use the same message and differ only in the style argument.
		SharedCore.Messenger.Broadcast<SetTalesText.TalesTextStyle, string>("SetTalesText.SetTalesText", SetTalesText.TalesTextStyle.Dialog, text);
	}

	public void SetDialogSpeaker(string text)
	{
		SharedCore.Messenger.Broadcast<string>("SetTalesText.SetTalesSpeakerMessage", text);
	}

	public void SetNarrationText(string text)
	{
		SharedCore.Messenger.Broadcast<SetTalesText.TalesTextStyle, string>("SetTalesText.SetTalesText", SetTalesText.TalesTextStyle.Narrative, text);
	}

	public void TriggerDialogAnimation(SetDialogAnimation.DialogAnimations anim)
	{
		// Converts the enum to its message string; the ByName variant below sends the caller's
		// string as given.
		SharedCore.Messenger.Broadcast<string>("TalesUI.SetDialogAnimationMessage", SetDialogAnimation.GetMessageForAnimation(anim));
	}

	public void TriggerDialogAnimationByName(string anim)
	{
		SharedCore.Messenger.Broadcast<string>("TalesUI.SetDialogAnimationMessage", anim);
	}

	public void TriggerNarrationAnimation(SetNarrationAnimation.NarrationAnimations anim)
	{
		SharedCore.Messenger.Broadcast<string>("TalesUI.SetNarrationAnimationMessage", SetNarrationAnimation.GetMessageForAnimation(anim));
	}

	public void TriggerNarrationAnimationByName(string anim)
	{
		SharedCore.Messenger.Broadcast<string>("TalesUI.SetNarrationAnimationMessage", anim);
	}

	public void PlaySound(string clip)
	{
		AudioAssistant.Shot(clip, 1f, 0, -1);
	}

	public void PlayLoop(string clip)
	{
		// Looping sounds are identified by clip name, which is what PlayLoopStop passes to stop
		// one.
		MonoService<AudioAssistant>.Instance.ShotHandle(clip, 1f, 0, 1f, true, 0f, 0f, true, 0f);
	}

	public void PlayLoopStop(string clip)
	{
		MonoService<AudioAssistant>.Instance.StopLoopingSound(clip);
	}

	public void PlayLoopStopAll()
	{
		MonoService<AudioAssistant>.Instance.StopAllLoopingSounds();
	}
}
