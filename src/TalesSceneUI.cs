/*
 * Runs the in-tale screen's top bar and task buttons from TalesManager and ApiManager data.
 * OnEnable and each OnUpdateSceneUI message refresh the scroll balance, the chapter progress bar
 * and label, and the task buttons; the first two redraw only when their cached value changes. The
 * back-to-hub button pulses and glows while more than one tale is watchable until the player taps
 * it, with the tap stored in PlayerPrefs. Both the button and the current-tale-finished message
 * move to the tales hub state through GameFlowAssistant.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SharedCore;
using SharedCore.FiniteStateMachine;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class TalesSceneUI : MonoBehaviour
{
	/// <summary>
	/// Set to the most recent instance whose Awake has run.
	/// </summary>
	public static TalesSceneUI Instance;

	[Header("Top bar")]
	[Space]
	public TMPro.TextMeshProUGUI ScrollsAmount;

	public Scrollbar TaleProgress;

	public TMPro.TextMeshProUGUI TaleProgressPercentLabel;

	private int _talesPercentRoundedDown;

	public Transform BackToHubButton;

	public TMPro.TextMeshProUGUI NextChapterLabel;

	private int _nextChapterIdCached;

	[Header("Tasks Area")]
	[Space]
	public FrameGatedButtonGroup ButtonGroup;

	public GameObject Tooltip;

	public TMPro.TextMeshProUGUI TooltipText;

	[Space]
	public GameObject TaskButtonsRoot;

	public GameObject TaskObjectPrefab;

	private Canvas _canvas;

	public State TalesHubState;

	private Transform glow;

	private bool animatingButton;

	/// <summary>
	/// Starts at -1 so the first refresh always writes the label.
	/// </summary>
	private int _cachedScrollsAmount = -1;

	/// <summary>
	/// Starts at -1 so the first progress refresh always updates the bar and label.
	/// </summary>
	private float _taleProgressValueCached = -1f;

	/// <summary>
	/// Fixed slot count; a group with more tasks shows only the first ones, and empty slots are
	/// instantiated on demand.
	/// </summary>
	public TaleTaskButton[] TaskButtons = new TaleTaskButton[4];

	protected void Awake()
	{
		TalesSceneUI.Instance = this;
		this._canvas = base.GetComponent<Canvas>();
		// Added in Awake and removed in OnDestroy, so a finished tale returns to the hub even
		// while this object is inactive.
		Messenger.AddListener("TalesManager.OnCurrentTaleFinished", new System.Action(OnGoToTalesHubClickedEventTriggered));
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener("TalesManager.OnCurrentTaleFinished", new System.Action(OnGoToTalesHubClickedEventTriggered));
	}

	protected void OnEnable()
	{
		this.CheckBackToHubButtonStatus();
		this.SetCanvasCamera();
		this.UpdateMainUI();
		Messenger.AddListener(TalesManager.Events.OnUpdateSceneUI, new System.Action(this.UpdateMainUI));
	}

	protected void OnDisable()
	{
		Messenger.RemoveListener(TalesManager.Events.OnUpdateSceneUI, new System.Action(this.UpdateMainUI));
	}

	/// <summary>
	/// Finds the button and its glow child by name when not assigned. Pulse and glow turn on only
	/// when more than one tale is watchable and "BackToHubButtonTapped" was never saved; a
	/// ScalePingPong is added if missing, while the off branch only disables an existing one.
	/// </summary>
	private void CheckBackToHubButtonStatus()
	{
		if (BackToHubButton == null)
		{
			BackToHubButton = base.transform.FindDeep("Btn_BackToTalesHub");
		}
		if (BackToHubButton != null)
		{
			if (glow == null)
			{
				glow = BackToHubButton.FindDeep("glow");
			}
			int numWatchableTales = MonoService<TalesManager>.Instance.GetNumWatchableTales();
			if (numWatchableTales > 1 && !PlayerPrefs.HasKey("BackToHubButtonTapped"))
			{
				animatingButton = true;
				ScalePingPong pingPong = this.BackToHubButton.GetComponent<ScalePingPong>();
				if (pingPong == null)
				{
					pingPong = this.BackToHubButton.gameObject.AddComponent<ScalePingPong>();
				}
				if (pingPong)
				{
					pingPong.enabled = animatingButton;
				}
				if (glow)
				{
					this.glow.gameObject.SetActive(animatingButton);
				}
			}
			else
			{
				animatingButton = false;
				ScalePingPong pingPong = this.BackToHubButton.GetComponent<ScalePingPong>();
				if (pingPong)
				{
					pingPong.enabled = animatingButton;
				}
				if (glow)
				{
					this.glow.gameObject.SetActive(animatingButton);
				}
			}
		}
	}

	/// <summary>
	/// Assigns the UI camera only when the canvas has none and the UI assistant offers one, with
	/// plane distance 0.
	/// </summary>
	private void SetCanvasCamera()
	{
		if (this._canvas.worldCamera == null && UIAssistant.Instance && UIAssistant.Instance.UICamera != null)
		{
			this._canvas.worldCamera = UIAssistant.Instance.UICamera;
			this._canvas.planeDistance = 0f;
		}
	}

	public void UpdateMainUI()
	{
		this.UpdateProgressArea();
		this.UpdateSrollArea();
		this.UpdateTaskButtons();
	}

	public void UpdateSrollArea()
	{
		if (this._cachedScrollsAmount != MonoSingleton<ApiManager>.Instance.ScrollBalance)
		{
			this._cachedScrollsAmount = MonoSingleton<ApiManager>.Instance.ScrollBalance;
			this.ScrollsAmount.text = this._cachedScrollsAmount.ToString();
		}
	}

	/// <summary>
	/// Example: progression 0.456 gives 46% by rounding to nearest and a bar size of 0.456. The
	/// chapter name is rewritten on every call.
	/// </summary>
	private void UpdateProgressArea()
	{
		if (this._taleProgressValueCached != MonoService<TalesManager>.Instance.GetChapterProgression())
		{
			this._taleProgressValueCached = MonoService<TalesManager>.Instance.GetChapterProgression();
			this._talesPercentRoundedDown = Mathf.RoundToInt(this._taleProgressValueCached * 100f);
			TaleProgressPercentLabel.text = this._talesPercentRoundedDown + "%";
			TaleProgress.size = this._taleProgressValueCached;
		}
		this.NextChapterLabel.text = MonoService<TalesManager>.Instance.GetCurrentChapterName();
	}

	/// <summary>
	/// Lerps the bar from its current size to the current progression over duration seconds,
	/// touching the label only when the whole percent changes; e.g. 0.2 to 0.6 over one second
	/// shows 40% at half a second. The bar is snapped to the final value at the end.
	/// </summary>
	public IEnumerator AnimateProgressToCurrent(float duration)
	{
		float t = 0f;
		float startProgress = this.TaleProgress.size;
		float finalProgress = MonoService<TalesManager>.Instance.GetChapterProgression();
		float lastTextCached = 0f;
		while (t < duration)
		{
			this.TaleProgress.size = (this._taleProgressValueCached = Mathf.Lerp(startProgress, finalProgress, t / duration));
			this._talesPercentRoundedDown = Mathf.RoundToInt(this._taleProgressValueCached * 100f);
			if ((float)this._talesPercentRoundedDown != lastTextCached)
			{
				TaleProgressPercentLabel.text = this._talesPercentRoundedDown + "%";
				lastTextCached = (float)this._talesPercentRoundedDown;
			}
			t += Time.deltaTime;
			yield return null;
		}
		this.TaleProgress.size = finalProgress;
		yield break;
	}

	/// <summary>
	/// Every slot is hidden first so slots left over from a larger earlier group stay hidden. Each
	/// task's selector is compared with the current task id: equal gives Ready if the scroll
	/// balance covers the cost, else Unlocked, and shows the tooltip; lower gives Complete; higher
	/// gives Locked. Example: current id 3 with selectors 2, 3, 4 gives Complete, Ready or
	/// Unlocked, Locked.
	/// </summary>
	public void UpdateTaskButtons()
	{
		List<TaleChapterData.SequenceData> currentTaskGroup = MonoService<TalesManager>.Instance.GetCurrentTaskGroup();
		int taskCount = currentTaskGroup.Count<TaleChapterData.SequenceData>();
		int currentTaskId = MonoService<TalesManager>.Instance.GetCurrentTaskId();
		this.HideTooltip();
		this.HideAllButtons();
		for (int i = 0; i < this.TaskButtons.Length; i++)
		{
			if (i >= taskCount)
			{
				break;
			}
			if (TaskButtons[i] == null)
			{
				GameObject taskButtonObject = this.TaskButtonsRoot.LoadFromPrefab(this.TaskObjectPrefab, string.Empty);
				taskButtonObject.name = taskButtonObject.name + "_" + i;
				this.TaskButtons[i] = taskButtonObject.GetComponent<TaleTaskButton>();
			}
			TaleChapterData.SequenceData sequenceData = currentTaskGroup[i];
			TaleButtonState taleButtonState;
			int taskCost = MonoService<TalesManager>.Instance.GetCurrentTaleData().GetTaskCost(sequenceData.SequenceSelector);
			if (currentTaskId == sequenceData.SequenceSelector)
			{
				if (MonoSingleton<ApiManager>.Instance.ScrollBalance >= taskCost)
				{
					taleButtonState = TaleButtonState.Ready;
				}
				else
				{
					taleButtonState = TaleButtonState.Unlocked;
				}
				string text = sequenceData.TaskDescription;
				// Uses the localized description when a translation exists, else the raw
				// description.
				if (!string.IsNullOrEmpty(sequenceData.TaskDescription))
				{
					string termTranslation = LocalizationManager.GetTermTranslation(sequenceData.TaskDescription);
					if (!string.IsNullOrEmpty(termTranslation))
					{
						text = termTranslation;
					}
				}
				this.ShowTooltip(text);
			}
			else if (currentTaskId > sequenceData.SequenceSelector)
			{
				taleButtonState = TaleButtonState.Complete;
			}
			else
			{
				taleButtonState = TaleButtonState.Locked;
			}
			this.TaskButtons[i].gameObject.SetActive(true);
			sequenceData.LoadSprite();
			this.TaskButtons[i].InitButton(sequenceData.SequenceSelector, sequenceData.TaskButtonSprite, taskCost, taleButtonState);
		}
		// Lets the group re-read its child buttons after the show and hide changes above.
		this.ButtonGroup.UpdateChildButtons();
	}

	private void HideAllButtons()
	{
		for (int i = 0; i < this.TaskButtons.Length; i++)
		{
			if (this.TaskButtons[i])
			{
				this.TaskButtons[i].gameObject.SetActive(false);
			}
		}
	}

	private void HideTooltip()
	{
		this.Tooltip.SetActive(false);
	}

	private void ShowTooltip(string text)
	{
		this.Tooltip.SetActive(true);
		this.TooltipText.text = text;
	}

	public void OnDisableDialog()
	{
		base.gameObject.SetActive(false);
	}

	public void OnGoToTalesHubClickedEventTriggered()
	{
		this.DoGoToTaleHubClicked();
		GameFlowAssistant.RequestStateChange(this.TalesHubState, null);
	}

	/// <summary>
	/// Unlike the message-driven path, this one enters the surfacing point once the state change
	/// reports success.
	/// </summary>
	public void OnGoToTalesHubClicked()
	{
		this.DoGoToTaleHubClicked();
		GameFlowAssistant.RequestStateChange(this.TalesHubState, delegate(bool result)
		{
			if (result)
			{
				MonoService<TalesManager>.Instance.EnterSurfacingPoint();
			}
		});
	}

	/// <summary>
	/// Saves the tap only while the button is pulsing, which stops the pulse on the next enable;
	/// task buttons are hidden before leaving.
	/// </summary>
	private void DoGoToTaleHubClicked()
	{
		if (this.animatingButton)
		{
			PlayerPrefs.SetInt("BackToHubButtonTapped", 1);
		}
		this.HideAllButtons();
	}
}
