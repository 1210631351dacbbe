/*
 * One row in the list of game events, showing id, name, dates, minimum version and participation.
 * A running event's toggle sends participation changes to MonitoringController; a preparing
 * event's toggle is locked off. ChangeSize switches the row between two serialized heights and
 * shows or hides the extra content with it.
 */
using System;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Events;
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Mediator.Monitoring
{
	public class MonitoringEventEntry : PoolObject
	{
		[SerializeField] private Text id;
		[SerializeField] private Text entryName;
		[SerializeField] private Text startDate;
		[SerializeField] private Text endDate;
		[SerializeField] private Text minVersion;
		[SerializeField] private Text participationText;
		[SerializeField] private Toggle toggle;

		[SerializeField] private int normalHeight;
		[SerializeField] private int openedHeight;

		[SerializeField] private GameObject contentToHide;
		[SerializeField] private Transform eventContentContent;

		public Transform EventContent
		{
			get { return eventContentContent; }
		}

		private bool opened;
		private int currentId;
		private Vector2 size;

		private void Awake()
		{
			// Width and starting height are cached here; ChangeSize only alters the height.
			size = ((RectTransform)transform).sizeDelta;
			opened = false;
			contentToHide.SetActive(opened);
			toggle.onValueChanged.AddListener(ChangeEventParticipation);
		}

		public void SetEventValues(GameEventData gameEvent)
		{
			currentId = gameEvent.GameEventId;
			id.text = currentId.ToString();
			entryName.text = gameEvent.GameEvent.Name;
			participationText.text = GetParticipationText(gameEvent.Participation);
			// Setting isOn raises onValueChanged when the state changes, so the listener is
			// detached meanwhile and the shown state is not sent to the controller.
			toggle.interactable = true;
			toggle.onValueChanged.RemoveListener(ChangeEventParticipation);
			toggle.isOn = gameEvent.Participation == ParticipationEnum.Participate;
			toggle.onValueChanged.AddListener(ChangeEventParticipation);
			startDate.text = gameEvent.GameEvent.StartDate.ToShortDateString();
			endDate.text = gameEvent.GameEvent.EndDate.ToShortDateString();
			minVersion.text = gameEvent.GameEvent.MinVersion;
		}

		public void SetEventValues(GameEvent preparingEvent)
		{
			currentId = preparingEvent.Id;
			id.text = currentId.ToString();
			entryName.text = preparingEvent.Name;
			// A preparing event cannot be joined: the toggle is locked and unchecked, with the
			// same listener detaching as above.
			toggle.interactable = false;
			toggle.onValueChanged.RemoveListener(ChangeEventParticipation);
			toggle.isOn = false;
			toggle.onValueChanged.AddListener(ChangeEventParticipation);
			startDate.text = preparingEvent.StartDate.ToShortDateString();
			endDate.text = preparingEvent.EndDate.ToShortDateString();
			minVersion.text = preparingEvent.MinVersion;
		}

		/// <summary>
		/// Also used by MonitoringExperimentEntry; a value outside the four states throws.
		/// </summary>
		public static string GetParticipationText(ParticipationEnum p)
		{
			switch (p)
			{
				case ParticipationEnum.NotDefined:
					return "State:\nnot defined";
				case ParticipationEnum.Participate:
					return "State:\nparticipate";
				case ParticipationEnum.NotParticipate:
					return "State:\nnot participate";
				case ParticipationEnum.NotAvailable:
					return "State:\nnot avaliable";
				default:
					throw new ArgumentOutOfRangeException("p", p, null);
			}
		}

		public void ChangeEventParticipation(bool value)
		{
			// The label is updated locally from the toggle before the controller is told; false
			// maps to not participating, never to not defined.
			participationText.text = GetParticipationText(value ? ParticipationEnum.Participate : ParticipationEnum.NotParticipate);
			MonitoringController.ChangeGameEventParticipation(currentId, value);
		}

		public void ChangeSize()
		{
			opened = !opened;
			// Example: starting closed, the first call opens the row to openedHeight and shows
			// contentToHide; the next call returns it to normalHeight.
			size.y = opened ? openedHeight : normalHeight;
			contentToHide.SetActive(opened);
			((RectTransform)transform).sizeDelta = size;
		}
	}
}
