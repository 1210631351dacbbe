/*
 * Controls the collections screen. On enable it starts the first-time tutorial coroutine on the
 * CharmKing singleton, registers analytics, installs a nav-bar click interceptor and listens for
 * "UnlockNewStyleInCollections"; OnDisable undoes these and clears the new-style ids. The
 * interceptor asks for confirmation before leaving while a level-up upgrade is claimable. Each
 * unlock message runs a sequence that blocks UI input, jumps the wardrobe to the top, shows the
 * slot locked with a new tag, scrolls to it, plays its unlock animation, marks it unlocked and
 * restores input.
 */
using System;
using System.Collections;
using SharedCore.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller of CollectionsScreen, invokes styles ftue
/// </summary>
[RequireComponent(typeof(RectTransformFlyInComponent))]
public class CollectionsScreen : DialogPanelTweenAnimation
{
	const string _featureAnalyticsName = "Styles UI";

	[Header("Screen components")]
	public CollectionClaudeStylesWardrobe StylesWardrobe;
	public ScrollRect _scrollRect;

	/// <summary>
	/// Kept so OnDisable can stop it and drop the reference.
	/// </summary>
	System.Collections.IEnumerator _ftueRoutine;

	/// <summary>
	/// Close callback handed to the confirm dialog; its target does nothing.
	/// </summary>
	System.Action onAreYouSureDialogClosed = OnAreYouSureDialogClosed;

	[Tooltip("speed to scroll the shelves in style unlock sequence")]
	public float _scrollSpeed = 0.6f;
	[Tooltip("wait time after collections screen enabled, before scroll starts")]
	public float waitBeforeUnlockScrolling = 0.6f;
	[Tooltip("wait time after unlock scrolling, befre unlock animation")]
	public float waitAfterUnlockStyle = 0.5f;

	#region Unity methods
	protected override void OnEnable()
	{
		base.OnEnable();

		_ftueRoutine = TryShowFTUE();
		// Started on the CharmKing singleton rather than on this screen.
		MonoSingleton<CharmKing>.Instance.StartCoroutine(_ftueRoutine);

		MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FeatureEngageEventMonitor>(FeatureEngageEventMonitor.FeatureEngageEventArgs.Create(_featureAnalyticsName));

		InAppPurchaseEventMonitor.CurrentSurfacePoint = InAppPurchaseEventMonitor.SurfacePoint.Styles;


		OverrideNavBarOnClick();

		if (!_scrollRect)
		{
			_scrollRect = GetComponentInChildren<ScrollRect>();
		}

		SharedCore.Messenger.AddListener<Style>("UnlockNewStyleInCollections", StartShowUnlockStyle);

		// telling everyone we're done, only if tutorial isn't playing
		if (IsNeedToShowCollectionScreenTutorial() == false)
		{
			SharedCore.Messenger.Broadcast("EnteredCollectionsScreen");
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Dropping the newly unlocked ids on leaving means they are not treated as new on the next
		// visit.
		MonoService<StylesAssistant>.Instance.ClearNewStylesUnlockedIds();
		if (_ftueRoutine != null)
		{
			StopCoroutine(_ftueRoutine);
			_ftueRoutine = null;
		}

		SharedCore.Messenger.RemoveListener<Style>("UnlockNewStyleInCollections", StartShowUnlockStyle);

		ClearNabBarOnClick();
	}
	#endregion

	#region Are you sure nab bar click
	bool IsLevelUpState()
	{
		// HasInstance is checked first, so the result is false rather than an error when no
		// LevelUpManager exists.
		return MonoService<LevelUpManager>.HasInstance() && MonoService<LevelUpManager>.Instance.IsUpgradeClaimable();
	}

	/// <summary>
	/// Registers OnNavBarClickAction with the nav bar by message; ClearNabBarOnClick must pass the
	/// same method to remove it.
	/// </summary>
	void OverrideNavBarOnClick()
	{
		// register on nav bar click override
		SharedCore.Messenger.Broadcast<System.Action<System.Action>>(MessengerEvents.ButtonToogleMapBase.RegisterButtonClickPredicate_FuncBool, OnNavBarClickAction);
	}

	void ClearNabBarOnClick()
	{
		SharedCore.Messenger.Broadcast<System.Action<System.Action>>(MessengerEvents.ButtonToogleMapBase.RemoveButtonClickPredicate, OnNavBarClickAction);
	}

	/// <summary>
	/// Gets the nav bar's own click action; during level-up it is passed to the confirm dialog
	/// instead of running, otherwise it runs at once, and a null action does nothing.
	/// </summary>
	void OnNavBarClickAction(Action onClickAction)
	{
		if (IsLevelUpState())
		{
			UIAssistant.main.ShowDialog("CollectionsAreYouSure", onAreYouSureDialogClosed, onClickAction);
		}
		else if (onClickAction != null)
		{
			onClickAction.Invoke();
		}
	}
	#endregion

	#region ftue
	public bool IsNeedToShowCollectionScreenTutorial()
	{
		// False when ApiManager is absent, so no tutorial runs and OnEnable still broadcasts
		// EnteredCollectionsScreen.
		return ApiManager.main && !(ApiManager.main.IsCollectionScreenTutorialDisplayed);
	}

	GameObject GetStyleRectForFTUE()
	{
		if (!(StylesWardrobe))
		{
			Debug.LogError("Please assign StylesWardrobe in inspector");
			return null;
		}

		// The tutorial points at the wardrobe spot holding StylesAssistant's alternative style.
		return StylesWardrobe.GetSpotWithStyle(MonoService<StylesAssistant>.Instance.AlternativeStyleId);
	}

	static void OnAreYouSureDialogClosed()
	{
	}

	/// <summary>
	/// Waits a frame, then if the tutorial is pending runs CollectionsScreenTutorial.Run with the
	/// spot's RectTransform, or with null when the spot was not found.
	/// </summary>
	public System.Collections.IEnumerator TryShowFTUE()
	{
		// wait for screen anim
		yield return null;

		if (IsNeedToShowCollectionScreenTutorial())
		{
			GameObject styleForFtue = GetStyleRectForFTUE();

			RectTransform styleRectForFTUE = null;
			if (styleForFtue)
			{
				styleRectForFTUE = styleForFtue.GetComponent<RectTransform>();
			}
			else
			{
				Debug.LogError("GetStyleRectForFTUE returned null");
			}


			// Yielding the started Coroutine waits for the tutorial to finish before the end event
			// is logged with the previous level number.
			yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(CollectionsScreenTutorial.Run(styleRectForFTUE));

			MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FtueEventMonitor>(FtueEventMonitor.FtueEventArgs.Create(
				"Collectibles",
				CharmKingEventMonitor.EventActionType.End,
				null,
				1,
				MonoSingleton<ApiManager>.Instance.CurrentLevel - 1));
		}
	}
	#endregion

	#region unlock new style animation flow

	public void StartShowUnlockStyle(Style st)
	{
		Debug.LogFormat("<color=green>CollectionScreen StartShowUnlockStyle()</color> " + st.Id);
		StartCoroutine(StartUnlockStyleSequence(st));
	}

	/// <summary>
	/// Flash (appear) the slot with new style, with fancy animations
	/// </summary>
	public IEnumerator StartUnlockStyleSequence(Style st)
	{
		yield return null;

		// While the tutorial is pending the sequence ends here, before input is disabled, so no
		// unlock animation plays.
		while (IsNeedToShowCollectionScreenTutorial())
		{
			yield break;
		}
		
		// Input is re-enabled only at the end of this coroutine.
		ControlAssistant.main.DisableUIInput();

		yield return null;
		// go to the top
		StylesWardrobe.ScrollToDesiredStyle(true, "style_levels_default");

		// Returns the slot GameObject for the new style, or null; the first call's result is not
		// used.
		var slot = StylesWardrobe.ScrollToDesiredStyle(false, st.Id);
		CollectionsClaudeStyleShelfItem item = slot != null ? slot.GetComponentInChildren<CollectionsClaudeStyleShelfItem>() : null;
		if (item)
		{
			// The slot is shown locked with a new tag before scrolling so the unlock animation
			// reveals it.
			item.SetState(st, CollectionsClaudeStyleShelfItem.ShelfItemState.Locked, CollectionsClaudeStyleShelfItem.ShelfItemStateTags.NewTag, true);
		}

		yield return new WaitForSeconds(waitBeforeUnlockScrolling);

		if (slot)
		{
			yield return DoAnimatedScrollToStyle(slot);
		}

		yield return new WaitForSeconds(waitAfterUnlockStyle);

		if (slot != null)
		{
			// Falls back to 1.5 s when the slot has no Animation or no clip named
			// Unlock_region_style; otherwise waits the clip's length.
			float aniWait = 1.5f;
			Animation ani = slot.GetComponentInChildren<Animation>();
			if (ani != null)
			{
				string aniName = "Unlock_region_style";
				ani.Play(aniName);
				AnimationClip clip = ani.GetClip(aniName);
				if (clip)
				{
					aniWait = clip.length;
				}
			}

			yield return new WaitForSeconds(aniWait);
		}

		if (item)
		{
			item.SetState(st, CollectionsClaudeStyleShelfItem.ShelfItemState.Unlocked, CollectionsClaudeStyleShelfItem.ShelfItemStateTags.NoTag, false);
		}

		ControlAssistant.main.EnableUIInput();

		Debug.LogFormat("<color=green>CollectionScreen Finished ShowUnlockStyle()</color>" + st.Id);
	}

	/// <summary>
	/// Without a target the end position is 1, the top of a vertical ScrollRect.
	/// </summary>
	public IEnumerator DoAnimatedScrollToStyle(GameObject slot)
	{
		RectTransform target = slot != null ? slot.transform as RectTransform : null;
		ClampScrollPosition();

		float endPos = 1.0f;
		if (target)
		{
			endPos = _scrollRect.GetScrollPosForTargetCenter(target);
		}

		float startPos = _scrollRect.verticalNormalizedPosition;
		float progress = 0.0f;
		float timeout = 6.0f;
		float curTime = 0.0f;
		// Stops within 0.005 of the target or after 6 s. At speed 0.6 and 60 fps each frame adds
		// 0.01 to progress, so the lerp reaches the end in about 100 frames; Lerp clamps progress
		// above 1.
		while (Mathf.Abs((endPos) - _scrollRect.verticalNormalizedPosition) > 0.005f && curTime <= timeout)
		{
			progress += _scrollSpeed * Time.deltaTime;
			curTime += Time.deltaTime;
			_scrollRect.verticalNormalizedPosition = Mathf.Lerp(startPos, endPos, progress);
			ClampScrollPosition();
			yield return null;
		}

		// Snaps exactly to the target, which also covers the timeout case.
		_scrollRect.verticalNormalizedPosition = endPos;
		ClampScrollPosition();

		yield return null;
	}

	void ClampScrollPosition()
	{
		_scrollRect.verticalNormalizedPosition = Mathf.Clamp(_scrollRect.verticalNormalizedPosition, 0.0f, 1.0f);
	}
	#endregion
}
