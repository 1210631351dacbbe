/*
 * Shows the currently equipped style as a title, an unlock-method text and a rendered model. On
 * enable it fills the labels, asks the render requester to set up a large render of the style's
 * complete prefab, and turns the render camera on. While enabled it listens for "NewStyleEquipped"
 * and redraws with the equip animation. On disable it stops listening, asks for the rendered
 * prefab to be deleted and turns the camera off. The current style is read from StylesAssistant at
 * redraw time, not stored here.
 */
using I2.Loc;
using UnityEngine;

/// <summary>
/// Сlaude view component, can handle style change with animation and text label update
/// </summary>
public class CollectionsClaudeModule : MonoBehaviour
{
	const string _logPrefix = "[CollectionsClaudeModule]";

	public TMPro.TMP_Text StyleTitleLabel;
	const string StyleTitleFallback = "## CLAUDE STYLE TITLE ##";

	public TMPro.TMP_Text StyleDescriptionLabel;
	const string StyleDescriptionFallback = "## CLAUDE STYLE DESCRIPTION ##";

	[Header("Visual")]
	[SerializeField] ClaudeRenderRequester _claudeRender;
	/// <summary>
	/// Prefab resolved by the last UpdateClaude call; OnDisable hands this same reference to
	/// RequestClaudeDelete, so it must match the model being rendered.
	/// </summary>
	GameObject _claudePrefab;

	[Header("Labels")]
	public bool IsUpdateLabels = true;

	/// <summary>
	/// Not cached: every access asks StylesAssistant again, so a redraw uses whichever style is
	/// current at that moment.
	/// </summary>
	Style _currentClaudeStyle { get { return MonoService<StylesAssistant>.Instance.GetCurrentStyle(); } }

	#region Unity methods
	/// <summary>
	/// Requests the render texture once up front and flags the requester to request it again each
	/// time it is enabled.
	/// </summary>
	void Awake()
	{
		if (_claudeRender == null)
		{
			Log.Error(_logPrefix, "Please assign ClaudeRender in inspector");
			return;
		}
		
		_claudeRender.requestCurrentRenderTextureOnEnable = true;
		_claudeRender.GetRenderTextureRef();
	}
	
	void OnEnable()
	{
		// Redraws before subscribing and without the equip animation, so opening the view shows
		// the current style at rest.
		Redraw(false);
		_claudeRender.EnableRenderCam(true);

		SharedCore.Messenger.AddListener("NewStyleEquipped", OnNewStyleEquip);
	}

	void OnDisable()
	{
		// Unsubscribes first so an equip message arriving during teardown cannot start a redraw.
		SharedCore.Messenger.RemoveListener("NewStyleEquipped", OnNewStyleEquip);
		if (_claudeRender)
		{
			// Deletes the prefab recorded by the last UpdateClaude; if no prefab was resolved this
			// passes null.
			ClaudeRenderRequester.RequestClaudeDelete(_claudePrefab);
			_claudeRender.EnableRenderCam(false);
		}
	}
	#endregion

	#region Redraw
	void OnNewStyleEquip()
	{
		Redraw(true);
	}

	void Redraw(bool playEquipAnimation)
	{
		UpdateLabels();
		UpdateClaude(playEquipAnimation);
	}

	void UpdateLabels()
	{
		// When false, only the model is refreshed and the labels keep whatever text they had.
		if (!IsUpdateLabels)
			return;

		if (_currentClaudeStyle == null)
		{
			Log.Error(_logPrefix, "_currentClaudeStyle is null. can't update view component");
			return;
		}

		if (StyleTitleLabel)
		{
			string term = _currentClaudeStyle.GetTitleTextLocKey();
			// The loc key is its own fallback, so a missing translation shows the raw key instead
			// of empty text.
			StyleTitleLabel.text = LocalizationManager.GetTermTranslation(term, term);
		}
		else
		{
			Log.Error(_logPrefix, "Please assign StyleTitleLabel in inspector");
		}

		if (StyleDescriptionLabel)
		{
			StyleDescriptionLabel.text = _currentClaudeStyle.GetLocalizedUnlockMethodText();
		}
		else
		{
			Log.Error(_logPrefix, "Please assign StyleTitleLabel in inspector");
		}
	}

	void UpdateClaude(bool playEquiptAnimation = false)
	{
		if (_currentClaudeStyle == null)
		{
			Log.Error(_logPrefix, "_currentClaudeStyle is null. can't update view component");
			return;
		}

		// Looked up by style Id on every redraw; a null result only logs and nothing is set up or
		// animated.
		_claudePrefab = MonoService<ClaudeStateController>.Instance.GetClaudeCompletePrefabWithStyleId(_currentClaudeStyle.Id);

		if (_claudePrefab)
		{
			if (_claudeRender != null)
			{
				// Registration of the prefab under the style Id happens before SetupRenderClaude
				// on every redraw.
				ClaudeRenderRequester.RegisterClaudeRenderer(_currentClaudeStyle.Id, _claudePrefab);
				GameObject claude = _claudeRender.SetupRenderClaude(
					currentClaudeId: _currentClaudeStyle.Id, newPrefab: _claudePrefab, enableNow: true, playUiIdle: true,
					sz: ClaudeRenderAssistant.RenderSize.large
				);
				// Runs on this component, so disabling the view before the next frame stops it
				// before the equip broadcast.
				StartCoroutine(PlayEquipAnimation(claude, playEquiptAnimation));
			}
		}
		else
		{
			Log.Error(_logPrefix, "ClaudeStateController.Instance.GetClaudeCompletePrefabWithStyleId(_currentClaudeStyle.Id) returned null");
		}
	}

	System.Collections.IEnumerator PlayEquipAnimation(GameObject claude, bool playEquipAnimation)
	{
		// Waits one frame after setup, then toggles the model off and on so components on it go
		// through OnDisable and OnEnable again with the new setup.
		yield return null;
		claude.SetActive(false);
		claude.SetActive(true);

		if (playEquipAnimation)
		{
			// Only redraws triggered by NewStyleEquipped pass true, so opening the view never
			// requests DoEquipStyle.
			SharedCore.Messenger.Broadcast<string>("ClaudeStateController.OnRequestClaudeAnimation", "DoEquipStyle");
		}
	}
	#endregion
}
