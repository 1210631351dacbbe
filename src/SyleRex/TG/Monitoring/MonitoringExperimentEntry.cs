/*
 * One row per experiment, with segment and variant dropdowns and a participation toggle. Edits
 * stay local to the row. currentSegment, currentVariant and currentParticipation hold the
 * committed state. VerifyChanges shows the apply and discard buttons only while a control differs
 * from that state. Apply commits the controls and sends them to MonitoringWatcher, and Discard
 * puts the controls back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Monitoring
{
	public class MonitoringExperimentEntry : MonoBehaviour 
	{
		[SerializeField]
		private Text id;
		[SerializeField]
		private Text entryName;
		[SerializeField]
		private Dropdown segmentsDropdown;
		[SerializeField]
		private Dropdown variantsDropdown;
		[SerializeField]
		private Transform controlButtons;
		[SerializeField]
		private Button applyChangesButton;
		[SerializeField]
		private Button discardChangesButton;
		[SerializeField]
		private RectTransform viewport;
		[SerializeField]
		private Toggle toggle;

		/// <summary>
		/// Committed state, set from the data at load and again on Apply; VerifyChanges compares
		/// the controls against these values.
		/// </summary>
		private int currentId;
		private int currentVariant;
		private int currentSegment;
		private bool currentParticipation;
		private bool hasSegments;
		private bool hasVariants;
		private List<ExperimentVariantInfo> variantList;
		private List<ExperimentSegmentInfo> segmentList;

		public void SetExperimentValues(ExperimentInfo data)
		{
			currentId = data.Id;
			id.text = currentId.ToString();
			entryName.text = data.Name;
			hasSegments = data.Segments != null && data.Segments.Count > 0;
			hasVariants = data.Variants != null && data.Variants.Count > 0;
			variantsDropdown.interactable = hasVariants;
			segmentsDropdown.interactable = hasSegments;

			if (hasSegments)
			{
				segmentsDropdown.AddOptions(data.Segments.Select(x => x.Name.ToString()).ToList());
				// Options were added in the same order as data.Segments, so the list index of the
				// segment with the current id is also its dropdown index.
				currentSegment = data.Segments.IndexOf(data.Segments.Find(x => x.Id == data.CurrentSegmentId));
				segmentsDropdown.value = currentSegment;
				segmentList = data.Segments;
				// The listener is attached after the value is set, so loading the row does not
				// show the control buttons.
				segmentsDropdown.onValueChanged.AddListener(VerifyChanges);
			}

			if (hasVariants)
			{
				variantsDropdown.AddOptions(data.Variants.Select(x => x.Name.ToString()).ToList());
				currentVariant = data.Variants.IndexOf(data.Variants.Find(x => x.Id == data.CurrentVariantId));
				variantsDropdown.value = currentVariant;
				variantList = data.Variants;
				variantsDropdown.onValueChanged.AddListener(VerifyChanges);
			}

			toggle.isOn = data.Participation == ParticipationEnum.Participate;
			toggle.onValueChanged.AddListener(ToggleChanged);
			currentParticipation = toggle.isOn;
			applyChangesButton.onClick.AddListener(Apply);
			discardChangesButton.onClick.AddListener(Discard);
			// Nothing has been edited yet, so the buttons start hidden.
			controlButtons.gameObject.SetActive(false);
		}

		/// <summary>
		/// The bool is ignored because VerifyChanges reads every control itself.
		/// </summary>
		public void ToggleChanged(bool value)
		{
			VerifyChanges(0);
		}

		/// <summary>
		/// Example: loaded with segment 1, picking 2 shows the buttons, and picking 1 again with
		/// variant and toggle unchanged hides them.
		/// </summary>
		public void VerifyChanges(int value)
		{
			if (currentSegment != segmentsDropdown.value || currentVariant != variantsDropdown.value || currentParticipation != toggle.isOn)
			{
				controlButtons.gameObject.SetActive(true);
			}
			else
			{
				controlButtons.gameObject.SetActive(false);
			}
		}

		private void Apply()
		{
			currentParticipation = toggle.isOn;
			currentSegment = segmentsDropdown.value;
			currentVariant = variantsDropdown.value;

			// A segment id is sent only when the experiment has segments; otherwise null is sent.
			if (hasSegments)
			{
				// variantList is only set when the experiment has variants; without any, the
				// watcher's default variant is sent.
				MonitoringWatcher.ChangeExperimentParticipation(currentId, currentParticipation, hasVariants ? variantList[currentVariant].Id : 0, segmentList[currentSegment].Id);
			}
			else
			{
				MonitoringWatcher.ChangeExperimentParticipation(currentId, currentParticipation, hasVariants ? variantList[currentVariant].Id : 0, null);
			}
			controlButtons.gameObject.SetActive(false);
		}

		/// <summary>
		/// Setting the controls can fire their change listeners, which run VerifyChanges against
		/// the committed state; the buttons are hidden afterward either way.
		/// </summary>
		private void Discard()
		{
			segmentsDropdown.value = currentSegment;
			variantsDropdown.value = currentVariant;
			toggle.isOn = currentParticipation;
			controlButtons.gameObject.SetActive(false);
		}
	}
}
