/*
 * Keeps the map's limited-time event buttons updated and ordered by event end date. Start pairs
 * each button script with its transform. SetEventButtons tells each non-null button to update
 * itself, then sorts. The sort clears cached end dates, orders by end date and then by object
 * name, and assigns sibling indices from MinimumButtonSiblingIndex upward, so events that end
 * sooner come first. Updates start once map regions exist and again on messenger events while the
 * component is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using static LimitedTimeEventAssistant;
using UnityEngine;
using EventBase = LimitedTimeEventAssistant.EventBase;


public class MapUIEventButtons : MonoBehaviour
{
    public GameEventButtonBase[] EventButtons;
    
    /// <summary>
    /// Sibling slots below this index stay free for other children. With 1, the first sorted button
    /// gets index 1.
    /// </summary>
    public int MinimumButtonSiblingIndex = 1;

    private ButtonTypesComparer _buttonComparer = new ButtonTypesComparer();
    private class EventTypeToButton
    {
        public GameEventButtonBase ButtonScript;
        public Transform Button;
        
        /// <summary>
        /// Cached on first read and cleared before each sort, so a later change to the event or
        /// its EndDate is picked up by the next sort. With no event, the date is MinValue, so that
        /// button sorts first.
        /// </summary>
        private DateTime? _finishDate;
        public void ClearFinishDate()
        {
            _finishDate = null;
        }
        public DateTime FinishDate
        {
            get
            {
                if (!_finishDate.HasValue)
                {
                    if (ButtonScript.Event != null)
                    {
                        _finishDate = ButtonScript.Event.EndDate;
                    }
                    else
                    {
                        _finishDate = DateTime.MinValue;
                    }
                }
                
                return _finishDate.Value;
            }
        }
    }

    private class ButtonTypesComparer : IComparer<EventTypeToButton>
    {
        public int Compare(EventTypeToButton x, EventTypeToButton y)
        {
            var comp1 = DateTime.Compare(x.FinishDate, y.FinishDate);
            if (comp1 == 0)
            {
                // Equal dates fall back to the GameObject name, so tied buttons keep the same
                // order on every sort.
                return x.Button.name.CompareTo(y.Button.name);
            }
            else
            {
                return comp1;
            }
        }
    }
    private List<EventTypeToButton> _typesToButtons = new List<EventTypeToButton>();

    #region Unity

    protected void Start()
    {
		// Start runs after the first OnEnable, so a sort triggered before it finds this list empty
		// and moves nothing.
		for (var i = 0; i < EventButtons.Length; ++i)
		{
            _typesToButtons.Add(new EventTypeToButton
			{
				ButtonScript = EventButtons[i],
				Button = EventButtons[i].gameObject.transform
			});
		}
    }
	
	protected void OnEnable()
	{
        StartCoroutine(SetEventButtonsWhenMapRegionsAssistantReady());
        // Every listener added here is removed in OnDisable with the same delegate, so re-enabling
        // doesn't register it twice.
        Messenger.AddListener("EventsParsed", SetEventButtons);
		Messenger.AddListener<EventBase>("LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", SetEventButtonsForEvent);
        Messenger.AddListener ("CharmBraceletStarted", SetEventButtons);
        Messenger.AddListener("UserData.MergeCompletedMessage", SetEventButtons);
	}
	
	protected void OnDisable()
	{
        Messenger.RemoveListener("EventsParsed", SetEventButtons);
		Messenger.RemoveListener<EventBase>("LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", SetEventButtonsForEvent);
        Messenger.RemoveListener ("CharmBraceletStarted", SetEventButtons);
        Messenger.RemoveListener("UserData.MergeCompletedMessage", SetEventButtons);
	}

	#endregion
	
	#region Button Init

	/// <summary>
	/// The finished event isn't inspected; all buttons are refreshed.
	/// </summary>
	private void SetEventButtonsForEvent(EventBase finishedEvent)
	{
		SetEventButtons();
	}
	
    private IEnumerator SetEventButtonsWhenMapRegionsAssistantReady()
    {
        // Polls once per frame until MapRegionAssistant exists.
        while (!MapRegionAssistant.IsExist)
        {
            yield return null;
        }

        SetEventButtons();
    }
    
	private void SetEventButtons()
	{
        Log.Message("START: Calling SetEventButtons");
        
		for (int i = 0; i < EventButtons.Length; i++)
        {
            if (EventButtons[i])
            {
                EventButtons[i].SetButton();
            }
        }
        
		SortButtons();
	}

	#endregion
	
	#region Sorting Buttons

	private void SortButtons()
	{
		for (int i = 0; i < _typesToButtons.Count; ++i)
		{
			// SetButton may have changed a button's event, so cached dates are dropped and
			// FinishDate reads them again.
			_typesToButtons[i].ClearFinishDate();
		}
		_typesToButtons.Sort(_buttonComparer);

		for (int i = 0; i < _typesToButtons.Count; ++i)
		{
			// Example: with no event (MinValue), one ending tomorrow and one ending next week, the
			// buttons get indices 1, 2 and 3.
			_typesToButtons[i].Button.SetSiblingIndex(i + MinimumButtonSiblingIndex);
		}
	}

	#endregion
}
