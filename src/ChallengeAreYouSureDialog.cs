/*
 * Decides which are-you-sure popup, if any, to show before a continue action.
 * ShowAllAreYouSureIfPossible broadcasts a request, then checks the static list of registered
 * icons. If icons are registered, it opens the generic popup, whose OnEnable builds one icon per
 * entry by priority and empties the list. Otherwise it opens a registered custom dialog. If there
 * is none, it runs the continue action at once. HasBeenSeenForCurrentPurchase records that a popup
 * was shown and is reset when a level ends.
 */
using I2.Loc;
using SharedCore;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class ChallengeAreYouSureDialog : DialogPanel
{
    /// <summary>
    /// Set true whenever ShowAllAreYouSureIfPossible opens a popup, and set back to false by the
    /// level-ended listener added in Awake.
    /// </summary>
    [NonSerialized]
    public static bool HasBeenSeenForCurrentPurchase = false;

    /// <summary>
    /// Broadcast before the registered icons are checked, so listeners can call the Register
    /// methods while it runs.
    /// </summary>
    public const string RequestAreYouSureBroadcastEvent = "ChallengeAreYouSureDialog.RequestAreYouSureBroadcastEvent";

    public const string AreYouSureDialogName = "AreYouSureGenericPopup";

    [SerializeField]
    private GameObject _areYouSureIconPrefab;
    [SerializeField]
    private Transform _areYouSureIconGridParent;
    [SerializeField]
    private RectTransform[] _layoutRectTransforms;

    Action onExitButtonClicked;
    System.Action onContinue;

    protected override void Awake()
    {
		base.Awake();

        // The listener only writes the static flag, so whichever instance has woken resets it for
        // every level end.
        Messenger.AddListener<bool>("SessionAssistant.LevelEndedEvent", (bool levelWon) =>
        {
            HasBeenSeenForCurrentPurchase = false;
        });
    }

    //keeping track of which event messages have been broadcasted, so we can choose which Are you sure popup to show first
    private static List<AreYouSureIconData> _iconPriorityAssociations = new List<AreYouSureIconData>();

    private static LimitedTimeEventAssistant.EventType[] _eventPriorities =
        {
            LimitedTimeEventAssistant.EventType.CharmBracelet,
            LimitedTimeEventAssistant.EventType.LevelUpChallenge,
            LimitedTimeEventAssistant.EventType.CloudyClimb,
            LimitedTimeEventAssistant.EventType.TreasureHunt,
            LimitedTimeEventAssistant.EventType.SunshineStreak,
            LimitedTimeEventAssistant.EventType.BadgeCollectionTournament
        };


    /// <summary>
    /// Integer holds the priority; lower values are placed first in the grid. A CounterNumber of
    /// zero means the icon shows no counter.
    /// </summary>
    struct AreYouSureIconData
    {
	    public Sprite Sprite;
	    public int Integer;
	    public int CounterNumber;
	    public string EventNameLocKey;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        closeClickedOnce = false;

        // Icons are built only when both the prefab and the grid parent are assigned and at least
        // one icon is registered.
        if (_areYouSureIconPrefab && _areYouSureIconGridParent && _iconPriorityAssociations != null && _iconPriorityAssociations.Any())
        {
            // OrderBy is a stable sort, so icons with equal priority keep the order in which they
            // were registered.
            foreach (AreYouSureIconData data in _iconPriorityAssociations.OrderBy(ico => ico.Integer))
            {
                var iconHolder = Instantiate(_areYouSureIconPrefab, _areYouSureIconGridParent).GetComponent<AreYouSureIconObject>();
                // A counter of zero or less is passed as null, which makes the icon clear its
                // counter text.
                iconHolder.SetAreYouSureIconProperties(data.Sprite, data.EventNameLocKey, data.CounterNumber > 0 ? data.CounterNumber.ToString() : null);
            }
            // Emptied after building, so the next request starts with no icons and this set is not
            // shown again.
            _iconPriorityAssociations.Clear();
            // Layout is marked for rebuild one frame later, after the new icons have been added to
            // the grid.
            StartCoroutine(SetDirty());
        }
    }

    System.Collections.IEnumerator SetDirty()
    {
        yield return null;
        for (int i = 0; i < _layoutRectTransforms.Length; ++i)
        {
            LayoutRebuilder.MarkLayoutForRebuild(_layoutRectTransforms[i]);
        }
    }

    /// <summary>
    /// The single-callback form uses the same action both for closing the popup and for continuing.
    /// </summary>
    public static void ShowAllAreYouSureIfPossible(Action continueWith)
    {
        ShowAllAreYouSureIfPossible(continueWith, continueWith);
    }
    public static void ShowAllAreYouSureIfPossible(Action onClosed, Action continueWith)
    {
        // This only logs an error; the method still goes on.
        if (continueWith == null)
            Log.Error("ShowAllAreYouSureIfPossible() but callback continueWith is null. Make sure you pass the onClosed callback action.");

        Messenger.Broadcast(RequestAreYouSureBroadcastEvent);
        // Registered icons take precedence over a custom dialog; in that case the custom
        // registration stays in place for a later call.
        if (_iconPriorityAssociations.Any())
        {
            HasBeenSeenForCurrentPurchase = true;
            UIAssistant.Instance.ShowDialog(AreYouSureDialogName, onClosed, continueWith);
        } else
        {
            if(!string.IsNullOrEmpty(_customAreYouSureDialogToShow))
            {
                if(_customAreYouSurePrefab != null)
                {
                    // With a prefab, both callbacks are passed; without one, only onClosed is
                    // passed.
                    UIAssistant.main.ShowDialog(_customAreYouSureDialogToShow, _customAreYouSurePrefab, onClosed, continueWith);
                } else
                {
                    UIAssistant.main.ShowDialog(_customAreYouSureDialogToShow, onClosed);
                }

                HasBeenSeenForCurrentPurchase = true;
                // Cleared after showing, so each custom registration is shown once.
                _customAreYouSureDialogToShow = string.Empty;
                _customAreYouSurePrefab = null;
            }
            else
            {
                // Nothing is registered, so the flow goes straight on without a popup.
                continueWith();
            }
        }
    }

	private static GameObject _customAreYouSurePrefab;

	private static string _customAreYouSureDialogToShow;

    /// <summary>
    /// registers a particular are you sure popup
    /// </summary>
	public static void RegisterAreYouSureIcon(Sprite sprite, int priority, string eventNameLocKey, int counterNumber = 0)
    {
        _iconPriorityAssociations.Add(new AreYouSureIconData()
        {
            Sprite = sprite,
            Integer = priority,
            EventNameLocKey = eventNameLocKey,
            CounterNumber = counterNumber
        });
    }

	/// <summary>
	/// Only one custom dialog can be pending; a later call replaces the earlier name and prefab.
	/// </summary>
	public static void RegisterCustomAreYouSureDialog(string dialogName, GameObject skinnedAreYouSurePrefab = null)
	{
		_customAreYouSureDialogToShow = dialogName;
		_customAreYouSurePrefab = skinnedAreYouSurePrefab;
	}

    /// <summary>
    /// Expects the exit action first and the continue action second; a null first entry makes the
    /// exit button run the continue action. With fewer than two entries, the stored callbacks are
    /// left unchanged, and the base ShowScreen is not called.
    /// </summary>
    public override void ShowScreen(params object[] input)
    {
        if (input != null && input.Length > 1)
        {
            onContinue = input[1] as Action;
            if (input[0] == null)
            {
                onExitButtonClicked = onContinue;
            }
            else
            {
                onExitButtonClicked = input[0] as Action;
            }
        }
    }

    public void OnPlayOnClick()
    {
        UIAssistant.Instance.ShowPreviousDialog();
    }

    /// <summary>
    /// Reset in OnEnable, so the exit callback runs at most once each time the popup is shown.
    /// </summary>
    bool closeClickedOnce = false;
    public void OnCloseClick()
    {
        if (closeClickedOnce) return;

        if (onExitButtonClicked != null && !closeClickedOnce)
        {
            onExitButtonClicked();
            onExitButtonClicked = null;
            closeClickedOnce = true;
        }
        else
        {
            // With no exit callback, the popup cannot return to its caller, so it quits the
            // session instead.
            Log.Warning("Trying to close Are you sure popup, but callback is null. Make sure you pass the not null call back when show this screen.");
            SessionAssistant.main.Quit(true);
        }
    }
}
