/*
 * Drives one book on the tales hub: it turns the tale's progress in TalesManager into a BookState
 * and writes that to the Animator's "BookState" integer. InitBook must be called with a tale id
 * first; until then the id stays -1 and the book is a placeholder, with its animator off and no
 * listeners. While enabled, each "TalesManager.OnTaleBookStateUpdated" message re-runs
 * OnUpdateTale, which recomputes the state and pushes it to the animator. The unlock and
 * completion sequences block UI input, wait on configured delays, then broadcast
 * OnTalesHubBookUnlockAnimationFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using UnityEngine;

public class TalesHubBook : MonoBehaviour
{
	/// <summary>
	/// Messenger message name broadcast when a book's unlock or completion sequence ends.
	/// </summary>
	public static string OnTalesHubBookUnlockAnimationFinished = "OnTalesHubBookUnlockAnimationFinished";

	public static string OnStayTunedDialogClosed = "OnStayTunedDialogClosed";

	[SerializeField]
	private UnityEngine.UI.Image _bookImage;

	[SerializeField]
	private UnityEngine.UI.Image _bookGoldImage;

	[SerializeField]
	private scrollMaterialSheen _bookGoldScroll;

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private UnityEngine.UI.Image _downloadMeter;

	/// <summary>
	/// Index of this book on the hub; integer division by 2 turns it into the shelf to scroll to.
	/// </summary>
	private int _myHubPosition;

	/// <summary>
	/// Replaced only when InitBook receives a non-null hub, so a later call without one keeps the
	/// earlier screen.
	/// </summary>
	private TalesHubScreen TaleHubScreen;

	/// <summary>
	/// The numeric values, Locked 0 through Completed 5, are what gets written to the animator's
	/// "BookState" integer, so reordering the members changes what the animator receives.
	/// </summary>
	public enum BookState
	{
		Locked,
		Downloading,
		Unlocking,
		Unlocked,
		Active,
		Completed
	}

	private static bool _playingScrollAnimation;

	/// <summary>
	/// -1 marks a placeholder book; see IsPlaceholder.
	/// </summary>
	protected int _taleId = -1;

	private TalesHubBook.BookState _state;

	/// <summary>
	/// Hooks an optional Button to OnClick and falls back to an Animator on the same object when
	/// none was assigned; this runs before OnEnable, which uses the animator.
	/// </summary>
	protected void Awake()
	{
		UnityEngine.UI.Button component = base.GetComponent<UnityEngine.UI.Button>();
		if (component != null)
		{
			component.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClick));
		}
		if (_animator == null)
		{
			_animator = base.GetComponent<Animator>();
		}
	}

	/// <summary>
	/// Placeholders get their animator switched off and never subscribe; real books refresh at once
	/// and then on every state-update message.
	/// </summary>
	public void OnEnable()
	{
		if (!this.IsPlaceholder())
		{
			_animator.enabled = true;
			this.OnUpdateTale();
			Messenger.AddListener("TalesManager.OnTaleBookStateUpdated", new System.Action(this.OnUpdateTale));
		}
		else
		{
			_animator.enabled = false;
		}
	}

	public void OnDisable()
	{
		if (!this.IsPlaceholder())
		{
			// A new delegate to the same instance method compares equal to the one added in
			// OnEnable, so this removes that listener.
			Messenger.RemoveListener("TalesManager.OnTaleBookStateUpdated", new System.Action(this.OnUpdateTale));
		}
	}

	/// <summary>
	/// Both images get the same sprite; a gold material, when given, goes into the gold image's
	/// first material slot (only if the renderer already has one) and onto the sheen scroller.
	/// </summary>
	public void InitBook(int taleId, UnityEngine.Sprite bookSprite, Material goldbookMaterial, int hubPosition, TalesHubScreen hub = null)
	{
		if (hub != null)
		{
			TaleHubScreen = hub;
		}
		_myHubPosition = hubPosition;
		this._taleId = taleId;
		this._bookImage.overrideSprite = bookSprite;
		this._bookGoldImage.overrideSprite = bookSprite;
		if (goldbookMaterial != null)
		{
			CanvasRenderer component = this._bookGoldImage.GetComponent<CanvasRenderer>();
			if (component.materialCount > 0)
			{
				component.SetMaterial(goldbookMaterial, 0);
			}
			_bookGoldScroll.mat = goldbookMaterial;
		}
	}

	/// <summary>
	/// Plays the completion clip directly, bypassing the state logic, and queues a reward sound
	/// after 0.1 seconds.
	/// </summary>
	public void JustCompleted()
	{
		if (_animator == null)
		{
			_animator = base.GetComponent<Animator>();
		}
		if (_animator)
		{
			_animator.Play("TalesBookCompleteShow");
			AudioAssistant.main.ShotDelay("RewardCollected", 0.1f, 1f, 1);
		}
	}

	public bool IsPlaceholder()
	{
		return this._taleId == -1;
	}

	private bool IsHaveUncompletedSeenTale()
	{
		return MonoService<TalesManager>.Instance.IsAllTalesSeen() && !MonoService<TalesManager>.Instance.IsAllTalesCompleted();
	}

	/// <summary>
	/// States are checked in a fixed priority: completed, downloading, partial or forced, locked,
	/// else unlocked. Example: a tale that is none of the first four, not yet seen, has its unlock
	/// prerequisites met and has no tutorial running is set Locked, starts the unlock sequence and
	/// is marked seen, so the next update lands on Unlocked.
	/// </summary>
	private void UpdateStateValue()
	{
		if (!MonoService<TalesManager>.Instance)
		{
			return;
		}
		bool forceActive = false;
		// Tale id 5 becomes Active whenever it is neither completed nor downloading.
		if (_taleId == 5)
		{
			forceActive = true;
		}
		if (MonoService<TalesManager>.Instance.IsTaleCompleted(_taleId))
		{
			// The completion flow starts only on the change into Completed, so repeated updates of
			// a completed book do not re-run it.
			if (_state != BookState.Completed)
			{
				bool hasUncompletedSeenTale = IsHaveUncompletedSeenTale();
				if (hasUncompletedSeenTale)
				{
					// Coroutines are started on TalesManager, so they keep running even if this
					// book is disabled.
					MonoService<TalesManager>.Instance.StartCoroutine(DoMultipleActiveTalesCompletionFlow());
				}
			}
			_state = BookState.Completed;
		}
		else if (MonoService<TalesManager>.Instance.IsTaleDownloading(_taleId))
		{
			_state = BookState.Downloading;
			// A new meter coroutine starts on every update that finds the tale downloading.
			StartCoroutine(ShowBookLoadingAnimation());
		}
		else if (MonoService<TalesManager>.Instance.IsTalePartial(_taleId) || forceActive)
		{
			_state = TalesHubBook.BookState.Active;
		}
		else if (MonoService<TalesManager>.Instance.IsTaleLocked(_taleId))
		{
			_state = TalesHubBook.BookState.Locked;
		}
		else
		{
			bool showUnlockAnimation = false;
			if (!MonoService<TalesManager>.Instance.IsMapTutorialActive() && !MonoSingleton<TalesTutorials>.Instance.IsActive && !MonoService<TalesManager>.Instance.IsTaleSeen(_taleId) && MonoService<TalesManager>.Instance.IsTaleUnlockPreqsMet(_taleId))
			{
				showUnlockAnimation = true;
			}
			if (showUnlockAnimation)
			{
				_state = TalesHubBook.BookState.Locked;
				MonoService<TalesManager>.Instance.StartCoroutine(ShowUnlockAnimation());
				MonoService<TalesManager>.Instance.SetTaleSeen(_taleId, true);
			}
			else
			{
				_state = TalesHubBook.BookState.Unlocked;
			}
		}
	}

	/// <summary>
	/// Focuses this book's shelf, e.g. positions 4 and 5 both map to shelf 2, then waits one
	/// second; without a hub screen it ends immediately.
	/// </summary>
	private IEnumerator ScrollViewToMyBook()
	{
		if (TaleHubScreen != null)
		{
			int i = _myHubPosition;
			int val = i / 2;
			this.TaleHubScreen.ScrollFocusToShelf(val, null);
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Waits for the bottom bar to settle, blocks input for the configured delay plus 0.05 seconds,
	/// broadcasts the finished message and restores input one frame later.
	/// </summary>
	private IEnumerator DoMultipleActiveTalesCompletionFlow()
	{
		while (MainMenuBottomBarController.BottomBarAnimating)
		{
			yield return null;
		}
		ControlAssistant.main.DisableUIInput();
		yield return new WaitForSeconds(MonoService<TalesManager>.Instance.DelayBeforeUnlockBookCompleteFlow);
		yield return new WaitForSeconds(0.05f);
		Messenger.Broadcast(OnTalesHubBookUnlockAnimationFinished);
		yield return null;
		ControlAssistant.main.EnableUIInput();
		yield break;
	}

	/// <summary>
	/// The book stays Locked until the bottom bar settles and the delay passes, then switches to
	/// Unlocking and asks the animator to transition; input stays blocked until one frame after the
	/// broadcast.
	/// </summary>
	private IEnumerator ShowUnlockAnimation()
	{
		this._state = BookState.Locked;
		while (MainMenuBottomBarController.BottomBarAnimating)
		{
			yield return null;
		}
		ControlAssistant.main.DisableUIInput();
		yield return new WaitForSeconds(MonoService<TalesManager>.Instance.DelayBeforeUnlockBookCompleteFlow);
		_state = BookState.Unlocking;
		_animator.SetBool("PlayTransition", true);
		_animator.SetInteger("BookState", (int)_state);
		yield return new WaitForSeconds(MonoService<TalesManager>.Instance.DelayAfterUnlockBookCompleteFlow);
		Messenger.Broadcast(OnTalesHubBookUnlockAnimationFinished);
		yield return null;
		ControlAssistant.main.EnableUIInput();
		yield break;
	}

	/// <summary>
	/// Copies the shared download progress into the meter each frame and stops once that progress
	/// equals exactly 1.
	/// </summary>
	private IEnumerator ShowBookLoadingAnimation()
	{
		while (TalePreviewPopup.DownloadProgress != 1f)
		{
			_downloadMeter.fillAmount = TalePreviewPopup.DownloadProgress;
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Completed goes through PlayCompletedAnimation; the other listed states are written straight
	/// to the animator, and Unlocking is left to ShowUnlockAnimation.
	/// </summary>
	public void OnUpdateTale()
	{
		if (this.IsPlaceholder())
		{
			return;
		}
		if (_animator == null)
		{
			_animator = base.GetComponent<Animator>();
		}
		if (_animator == null)
		{
			Debug.LogError("Missing Animator on book " + base.name);
			return;
		}
		this.UpdateStateValue();
		BookState state = this._state;
		switch (state)
		{
		case BookState.Locked:
		case BookState.Downloading:
		case BookState.Unlocked:
		case BookState.Active:
			_animator.SetInteger("BookState", (int)_state);
			break;
		case BookState.Completed:
			PlayCompletedAnimation();
			break;
		}
	}

	/// <summary>
	/// Only the book matching MainMenuTaleButton.CompletedTaleId while a tale-complete animation is
	/// pending scrolls into view, plays the transition and reward sound and starts the stay-tuned
	/// flow; every completed book then gets BookState 5, which is Completed.
	/// </summary>
	private void PlayCompletedAnimation()
	{
		if (MainMenuTaleButton.IsTaleCompleteAnimation && _taleId == MainMenuTaleButton.CompletedTaleId)
		{
			int i = _myHubPosition;
			int val = i / 2;
			this.TaleHubScreen.ScrollTo(val);
			_animator.SetBool("PlayTransition", MainMenuTaleButton.IsTaleCompleteAnimation);
			if (MainMenuTaleButton.IsTaleCompleteAnimation)
			{
				AudioAssistant.main.ShotDelay("RewardCollected", 1f, 1f, 1);
			}
			if (MainMenuTaleButton.IsTaleCompleteAnimation)
			{
				MonoService<TalesManager>.Instance.StartCoroutine(LaunchStayTuned());
			}
			else
			{
				MainMenuTaleButton.IsTaleCompleteAnimation = false;
				Messenger.Broadcast(OnTalesHubBookUnlockAnimationFinished);
			}
		}
		this._animator.SetInteger("BookState", 5);
	}

	/// <summary>
	/// Blocks input for the configured delay, shows the stay-tuned dialog if TalesManager asks for
	/// it, then clears the pending flag so other completed books do not replay the sequence.
	/// </summary>
	private IEnumerator LaunchStayTuned()
	{
		ControlAssistant.main.DisableUIInput();
		yield return new WaitForSeconds(MonoService<TalesManager>.Instance.ShowStayTunedAfterCompleteFlow);
		if (MonoService<TalesManager>.Instance.IsShowTalesStayTunedDialog(_taleId))
		{
			Action action = delegate()
			{
				Messenger.Broadcast(OnStayTunedDialogClosed);
			};
			UIAssistant.Instance.ShowDialog("StayTunedDialog", new object[]
			{
				action
			});
		}
		MainMenuTaleButton.IsTaleCompleteAnimation = false;
		ControlAssistant.main.EnableUIInput();
		yield break;
	}

	/// <summary>
	/// Locked and Completed books click silently; every click, placeholders included, broadcasts
	/// this book's tale id.
	/// </summary>
	public void OnClick()
	{
		if (this._state != BookState.Completed && this._state != BookState.Locked)
		{
			AudioAssistant.Shot("UIButton", 1f, 10, -1);
		}
		Messenger.Broadcast<int>("TalesManager.OnTalesHubBookClicked", this._taleId);
	}
}
