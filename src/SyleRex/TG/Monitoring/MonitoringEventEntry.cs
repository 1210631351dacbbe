/*
 * One collapsible row per game event in the monitoring panel. SetEventValues fills the labels and
 * clones the configValue Text as a template for each chunk of the event's formatted config values.
 * It also wires the participation toggle to MonitoringWatcher. ChangeSize switches between the two
 * configured heights and shows or hides the details.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Monitoring
{
	public class MonitoringEventEntry : MonoBehaviour
	{
		[SerializeField]
		private Text id;
		[SerializeField]
		private Text entryName;
		[SerializeField]
		private Text startDate;
		[SerializeField]
		private Text endDate;
		[SerializeField]
		private Text configValue;
		[SerializeField]
		private Text minVersion;
		[SerializeField]
		private Toggle toggle;
		[SerializeField]
		private int normalHeight;
		[SerializeField]
		private int openedHeight;
		[SerializeField]
		private GameObject contentToHide;
		[SerializeField]
		private RectTransform viewport;

		private bool opened;
		private int currentId;
		/// <summary>
		/// Read once in Awake; ChangeSize changes only its height, so the original width is kept.
		/// </summary>
		private Vector2 size;

		private void Awake()
		{
			size = ((RectTransform) transform).sizeDelta;
			opened = false;
			contentToHide.SetActive(opened);
		}

		public void SetEventValues(GameEventInfo info)
		{
			currentId = info.Id;
			id.text = currentId.ToString();
			entryName.text = info.Name;
			toggle.isOn = info.Participation == ParticipationEnum.Participate;
			startDate.text = info.StartDate;
			endDate.text = info.EndDate;
			minVersion.text = info.MinVersion;
			var split = MonitoringDisplay.SplitLargeText(MonitoringDisplay.GenerateCompositeConfigStrings(info.Values), 16000);
			foreach (var item in split)
			{
				// configValue serves as a template: each chunk is a clone under the same parent,
				// and the template itself is left unchanged.
				var go = Instantiate(configValue, configValue.transform.parent);
				go.text = item;
				go.gameObject.SetActive(true);
			}

			// The listener is attached after isOn is set from the event, so filling the row sends
			// no participation change.
			toggle.onValueChanged.AddListener(ChangeEventParticipation);
		}

		public void ChangeEventParticipation(bool value)
		{
			MonitoringWatcher.ChangeGameEventParticipation(currentId, value);
		}

		public void ChangeSize()
		{
			opened = !opened;
			size.y = opened ? openedHeight : normalHeight;
			contentToHide.SetActive(opened);
			((RectTransform)transform).sizeDelta = size;
		}
	}
}
