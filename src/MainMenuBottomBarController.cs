/*
 * Keeps the main-menu bottom bar in step with the menu's state machine and shows the dialog for
 * the chosen tab with a sliding tween. Most work is driven by Messenger events registered in Awake
 * and OnEnable, and the static entry points only broadcast them. OnToggleChanged stores the slide
 * direction in the static animType, and DoTransition reads it later and waits on the static
 * BottomBarAnimating flag until the tween's finish callback clears it. SetSortingForTales saves
 * the bar's parent and canvas sorting, and ResetSortingForTales restores them, so it must follow a
 * SetSortingForTales call.
 */
using SharedCore;
using SharedCore.FiniteStateMachine;
using System;
using System.Collections;
using UnityEngine;

/// <summary> Attach this component to the main bottom bar UI dialog on the main menu </summary>
public class MainMenuBottomBarController : DialogPanel
{
	/// <summary>
	/// OnToggleChanged indexes Buttons with each button's ToogleID, so the ids act as array
	/// positions.
	/// </summary>
	public ButtonToogleGroup BottomBarToogle;

	/// <summary>
	/// True only between OnEnable and OnDisable of the bar.
	/// </summary>
	public static bool IsShowing { get; private set; }
	private bool _isAnyTweenActive;
	/// <summary>
	/// Set at the start of DoTransition and cleared by the tween's finish callback; the coroutine
	/// waits on it.
	/// </summary>
	public static bool BottomBarAnimating = false;
	/// <summary>
	/// Static so the direction chosen by the last toggle change is still there when DoTransition
	/// runs.
	/// </summary>
	private static TweenType animType;

	public const string OnMenuShownTweenFinished = "MainMenuBottomBarController.OnMenuShownTweenFinished";
	public const string OnMenuShown = "MainMenuBottomBarController.OnMainMenuScreenShow";
	public const string OnShowCurrentScreenWithoutAnimation = "MainMenuBottomBarController.OnShowCurrentScreenWithoutAnimation";
	/// <summary>
	/// Subscribed only while the bar is enabled, so PerformClick broadcasts reach enabled bars
	/// only.
	/// </summary>
	protected const string OnPerformClick = "MainMenuBottomBarController.OnPerformClick";
	public const string OnSetSortingForTales = "MainMenuBottomBarController.OnSetSortingForTales";
	public const string OnResetSortingForTales = "MainMenuBottomBarController.OnResetSortingForTales";
	public const string OnMoveTransformToParentHierarchy = "MainMenuBottomBarController.OnMoveTransformToParentHierarchy";
	
	
	/// <summary>
	/// No-op close callback passed to every tweened ShowDialog call.
	/// </summary>
	private static Action _onClosed = () => { };
	private const string OnUpdateBottomBarVisuals_State_State = "MainMenuBottomBarController.UpdateBottomBarVisuals";

	/// <summary>
	/// These listeners are registered once here, apart from the enable and disable cycle that
	/// governs OnPerformClick.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		// Buttons are initialised before the default view is shown and before any handler that
		// walks Buttons is registered.
		BottomBarToogle.InitButtons();

		Messenger.AddListener(OnShowCurrentScreenWithoutAnimation, ShowCurrentDialogNoTransition);
		BottomBarToogle.ShowDefaultView();

		Messenger.AddListener(OnSetSortingForTales, SetSortingForTales);
		Messenger.AddListener(OnResetSortingForTales, ResetSortingForTales);
		Messenger.AddListener<Transform>(OnMoveTransformToParentHierarchy, MoveTransformToParentHierarchy);
		Messenger.AddListener<State, State>(OnUpdateBottomBarVisuals_State_State, OnUpdateVisuals);
    }

	protected override void OnEnable()
	{
		base.OnEnable();
		IsShowing = true;

		Messenger.AddListener<Type>(OnPerformClick, DoPerformClick);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		IsShowing = false;

		Messenger.RemoveListener<Type>(OnPerformClick, DoPerformClick);
		Messenger.RemoveListener<Type>(OnPerformClick, DoPerformClick);
	}

	/// <summary>
	/// Turns on the button at newIndex and turns off every other one. An index past the end logs
	/// and returns, and the same index as before does nothing, so animType and the sounds change
	/// only on a real switch.
	/// </summary>
	void OnToggleChanged(int previousIndex, int newIndex)
	{
		if (BottomBarToogle.Buttons.Length <= newIndex)
		{
			Debug.LogError("No dialog to show for toogle with id: " + newIndex);
			return;
		}

		ButtonToogleMapBase nextButton = BottomBarToogle.Buttons[newIndex];

		if (nextButton != null && previousIndex != newIndex)
		{
			// Stored for the next DoTransition call rather than used here.
			animType = GetAnimationTransition(previousIndex, newIndex);
			nextButton.ToogleOn();
			AudioAssistant.Shot("UIButton", 1f, 15, -1);
			MonoService<AudioAssistant>.Instance.ShotDelay("Dialog", 0.1f, 1f, 1);

            for (int i = 0; i < BottomBarToogle.Buttons.Length; i++)
            {
                if(i != newIndex)
                {
                    BottomBarToogle.Buttons[i].ToogleOff();
                }
            }
		}
	}

	/// <summary>
	/// Coroutine that finishes when the tween has ended. If the new dialog can't be found, the
	/// finish callback runs synchronously inside ShowDialogWithTransition, so the flag is already
	/// false and the wait ends without a tween.
	/// </summary>
	public static IEnumerator DoTransition(string previousDialogName, string newDialogName)
	{
		BottomBarAnimating = true;

		ShowDialogWithTransition(newDialogName, previousDialogName, animType, () => 
		{
			BottomBarAnimating = false;
			// Listeners get the new dialog's name only after the tween has finished.
			Messenger.Broadcast(OnMenuShownTweenFinished, newDialogName);
		});

		yield return new WaitWhile(() => { return BottomBarAnimating; });
	}

	/// <summary>
	/// A higher previous index slides in from the left. For example, 2 to 0 gives 2, which is
	/// LeftToCenter. 0 to 3 gives -3, which is RightToCenter. Equal indices give None, which
	/// OnToggleChanged never asks for.
	/// </summary>
	private TweenType GetAnimationTransition(int previousIndex, int newIndex)
	{
		//if previous is higher, come in from the left
		int difference = previousIndex - newIndex;
		return difference == 0 ? TweenType.None : (difference > 0 ? TweenType.LeftToCenter : TweenType.RightToCenter);
	}

	/// <summary>
	/// Finds both dialogs by name and passes the previous panel's GameObject when it resolves to a
	/// DialogPanel. OnMenuShown is broadcast before the null check, so listeners hear it even when
	/// the new dialog is missing.
	/// </summary>
	private static void ShowDialogWithTransition(string newDialogName, string previousDialogName, TweenType tweenType, Action onFinished)
	{
		Dialog nextDialog = UIAssistant.Instance.GetDialog(newDialogName);

		Dialog previousDialog = UIAssistant.Instance.GetDialog(previousDialogName);
		GameObject previousDialogGameObject = null;

		if (previousDialog != null)
		{
			DialogPanel convertedPreviousDialog = UIAssistant.Instance.GetDialogPanel(previousDialog);

			if (convertedPreviousDialog)
			{
				previousDialogGameObject = convertedPreviousDialog.gameObject;
			}
		}

		Messenger.Broadcast(OnMenuShown, newDialogName);

		if (nextDialog == null)
		{
			// Runs before the early return so the caller's BottomBarAnimating flag is still
			// cleared.
			if (onFinished != null)
			{
				onFinished();
			}

			Debug.LogError("Can't get dialog with name " + newDialogName);
			return;
		}

		// Hides the old panel first, then notifies the caller.
		Action dialogFinishHiding = () => {
			OnHideOldPanel(previousDialogName);
			if (onFinished != null)
			{
				onFinished();
			}
		};

		UIAssistant.Instance.ShowDialog(nextDialog, _onClosed, tweenType, dialogFinishHiding, previousDialog, previousDialogGameObject);
	}

	/// <summary>
	/// Handles OnShowCurrentScreenWithoutAnimation. It re-applies the current toggle as the default
	/// and tells the group, then shows its screen without a tween and broadcasts a map-state
	/// request and OnMenuShown. It does nothing if the current toggle isn't a ButtonToogleMapBase.
	/// </summary>
	public void ShowCurrentDialogNoTransition()
	{
		ButtonToogleMapBase current = BottomBarToogle.CurrentToogle() as ButtonToogleMapBase;

		if (current != null)
		{
			current.ToogleOnAsDefaultButton();

			BottomBarToogle.OnToogleButtonClicked(BottomBarToogle.GroupID, current.ToogleID);
			//no need to hide current dialog, because we don't tween the new, the new will just hide all of the others, changing the dialog too!
			UIAssistant.Instance.ShowDialog(current.AssociatedScreen);

			Messenger.Broadcast("MessengerEvents.MainMapStateOnMapStateRequest");
			Messenger.Broadcast(OnMenuShown, current.AssociatedScreen);
		}
	}

    private static void OnHideOldPanel(string oldPanel)
    {
        //Don't destory the dialog or we will have to reload it every time we select a new
        UIAssistant.Instance.HideDialog(oldPanel, false, true);
    }

	public static bool CheckShowNewTaleBlockFlow()
	{
		return false;
	}


	/// <summary> Can be used to open a settings menu from the lifebar or close current popups and go to the friends page from the settings page for example </summary>
	public static void PerformClick(Type buttonType)
	{
		ControlAssistant.BackTimeOut = 0;

		if (buttonType.ToString().Contains("TaleButton") && CheckShowNewTaleBlockFlow())
		{
			return;
		}

		Messenger.Broadcast(OnPerformClick, buttonType);
	}

	/// <summary>
	/// Matches by exact runtime type, so a subclass of buttonType isn't clicked, and only the first
	/// match is clicked.
	/// </summary>
	private void DoPerformClick(Type buttonType)
	{
		for (int i = 0; i < BottomBarToogle.Buttons.Length; i++)
		{
			ButtonToogleMapBase toogleButton = BottomBarToogle.Buttons[i];
			if (toogleButton.GetType() == buttonType)
			{
				toogleButton.OnClick();
				break;
			}
		}
	}


	/// <summary>
	/// Maps the state machine's from and to states onto buttons and switches the toggle. A null
	/// state is logged but still passed to IsAssociatedWithState. If several buttons match one
	/// state, the last one in the array wins.
	/// </summary>
	private void OnUpdateVisuals(State from, State to)
	{
		if (from == null) { Debug.LogError("OnUpdateVisuals state from is null"); }
		if (to == null) { Debug.LogError("OnUpdateVisuals state to is null"); }

		ButtonToogleMapBase next = null;
		ButtonToogleMapBase current = null;

		for (int i = 0; i < BottomBarToogle.Buttons.Length; i++)
		{
			ButtonToogleMapBase b = BottomBarToogle.Buttons[i];
			if (b.IsAssociatedWithState(to))
			{
				next = b;
			}
			if (b.IsAssociatedWithState(from))
			{
				current = b;
			}
		}

		// The toggle changes only when both states have a button.
		if (next != null && current != null)
		{
			OnToggleChanged(current.ToogleID, next.ToogleID);
		}

		if(current == null)
		{
			Debug.LogError("current == null");
		}
		else
		{
            Debug.Log("OnUpdateVisuals currentButton: " + current.name + " screen: " + current.AssociatedScreen + " toogleId: " + current.ToogleID);
        }
		
		if (next == null)
		{
			Debug.LogError("next == null");
		}
		else
		{
            Debug.Log("OnUpdateVisuals nextButton: " + next.name + " screen: " + next.AssociatedScreen + " toogleId: " + next.ToogleID);
        }
	}

	/// <summary>
	/// Static entry point. It reaches the instance through the event registered in Awake.
	/// </summary>
	public static void UpdateVisuals(State from, State toState)
	{
		Messenger.Broadcast(OnUpdateBottomBarVisuals_State_State, from, toState);
	}

	/// <summary>
	/// Filled by SetSortingForTales and read back by ResetSortingForTales.
	/// </summary>
	Transform botBarParent;
	Canvas botBarCanvas;
	int botBarSortOrder;
	string botBarLayer;

	/// <summary>
	/// Moves the bar under the tales scene UI and forces its canvas to order -1 on the "UI" layer,
	/// after saving the old parent, order and layer.
	/// </summary>
	private void SetSortingForTales()
	{
		botBarParent = gameObject.transform.parent;
		gameObject.transform.SetParent(TalesSceneUI.Instance.transform);

		botBarCanvas = gameObject.GetComponent<Canvas>();
		botBarSortOrder = botBarCanvas.sortingOrder;
		botBarLayer = botBarCanvas.sortingLayerName;
		botBarCanvas.overrideSorting = true;
		botBarCanvas.sortingOrder = -1;
		botBarCanvas.sortingLayerName = "UI";
	}

	private void ResetSortingForTales()
	{
		gameObject.transform.SetParent(botBarParent);

		botBarCanvas.overrideSorting = false;
		botBarCanvas.sortingOrder = botBarSortOrder;
		botBarCanvas.sortingLayerName = botBarLayer;
	}

	/// <summary>
	/// Makes t a sibling of the bar, which follows wherever SetSortingForTales has moved the bar.
	/// </summary>
	private void MoveTransformToParentHierarchy(Transform t)
	{
		t.SetParent(this.transform.parent);
	}
}
