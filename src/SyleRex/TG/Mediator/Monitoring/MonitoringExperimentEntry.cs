/*
 * One row in the experiment list with dropdowns for segment and variant and a participation
 * toggle. Changes are staged: each control change runs VerifyChanges, which shows the apply and
 * discard buttons while any control differs from the committed current values. Apply commits the
 * controls and sends participation with variant and segment ids to MonitoringController; Discard
 * puts the controls back. Rows are pooled, so ResetState clears both dropdowns before reuse.
 */
using System;
using System.Linq;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Events;
using SyleRex.TG.Bundles.Experiments;
using UnityEngine;
using UnityEngine.UI;

namespace SyleRex.TG.Mediator.Monitoring
{
	public class MonitoringExperimentEntry : PoolObject
	{
		[SerializeField] private Text id;
		[SerializeField] private Text entryName;
		[SerializeField] private Dropdown segmentsDropdown;
		[SerializeField] private Dropdown variantsDropdown;
		[SerializeField] private Transform controlButtons;
		[SerializeField] private Button applyChangesButton;
		[SerializeField] private Button discardChangesButton;
		[SerializeField] private Text participationText;
		[SerializeField] private Toggle toggle;

		/// <summary>
		/// Committed state: dropdown indexes into segmentList and variantList, not ids, plus the
		/// last applied participation.
		/// </summary>
		private int currentId;
		private int currentVariant;
		private int currentSegment;
		private bool currentParticipation;

		private bool hasSegments;

		private bool hasVariants;

		private System.Collections.Generic.List<ExperimentsTab.ExperimentVariantInfo> variantList;

		private System.Collections.Generic.List<ExperimentsTab.ExperimentSegmentInfo> segmentList;

		private void Awake()
		{
			segmentsDropdown.onValueChanged.AddListener(VerifyChanges);
			variantsDropdown.onValueChanged.AddListener(VerifyChanges);
			toggle.onValueChanged.AddListener(ToggleChanged);
			applyChangesButton.onClick.AddListener(Apply);
			discardChangesButton.onClick.AddListener(Discard);
		}

		public override void ResetState()
		{
			base.ResetState();
			// Options must be cleared because AddOptions appends, and the base reset does nothing.
			segmentsDropdown.ClearOptions();
			variantsDropdown.ClearOptions();
		}

		public void SetExperimentValues(ExperimentsTab.ExperimentInfo data)
		{
			currentId = data.Id;
			id.text = currentId.ToString();
			entryName.text = data.Name;

			this.hasSegments = data.Segments != null && data.Segments.Count > 0;
			this.hasVariants = data.Variants != null && data.Variants.Count > 0;
			variantsDropdown.interactable = hasVariants;
			segmentsDropdown.interactable = hasSegments;

			if (hasSegments)
			{
				segmentsDropdown.AddOptions(data.Segments.Select(x => x.Name.ToString()).ToList());
				// The stored index comes from the entry whose id matches the running selection; it
				// is set before the dropdown value, so the change event raised by that assignment
				// finds no difference.
				currentSegment = data.Segments.IndexOf(data.Segments.Find(x => x.Id == data.CurrentSegmentId));
				segmentsDropdown.value = currentSegment;
				segmentList = data.Segments;
			}

			if (hasVariants)
			{
				variantsDropdown.AddOptions(data.Variants.Select(x => x.Name.ToString()).ToList());
				currentVariant = data.Variants.IndexOf(data.Variants.Find(x => x.Id == data.CurrentVariantId));
				variantsDropdown.value = currentVariant;
				variantList = data.Variants;
			}

			participationText.text = MonitoringEventEntry.GetParticipationText(data.Participation);
			toggle.interactable = true;
			applyChangesButton.interactable = true;
			// Setting isOn can raise ToggleChanged while currentParticipation still holds the
			// previous row's value, which may show the buttons; they are hidden again at the end.
			toggle.isOn = data.Participation == ParticipationEnum.Participate;
			currentParticipation = toggle.isOn;
			controlButtons.gameObject.SetActive(false);
		}

		/// <summary>
		/// For an experiment not yet running, the dropdowns show names only, and participation and
		/// Apply are locked off. The current fields and both lists are not updated.
		/// </summary>
		public void SetExperimentValues(Experiment preparingExperiment)
		{
			currentId = preparingExperiment.Id;
			id.text = currentId.ToString();
			entryName.text = preparingExperiment.Name;

			this.hasSegments = preparingExperiment.General.Segments != null &&
			                   preparingExperiment.General.Segments.Count > 0;
			segmentsDropdown.interactable = hasSegments;
			if (hasSegments)
				segmentsDropdown.AddOptions(preparingExperiment.General.Segments
					.Select(x => x.Name.ToString()).ToList());

			var hasVariants = preparingExperiment.Variants != null && preparingExperiment.Variants.Count > 0;
			variantsDropdown.interactable = hasVariants;
			if (hasVariants)
				variantsDropdown.AddOptions(preparingExperiment.Variants.Select(x => x.Name.ToString()).ToList());

			toggle.isOn = false;
			toggle.interactable = false;
			applyChangesButton.interactable = false;

			controlButtons.gameObject.SetActive(false);
		}

		public void ToggleChanged(bool value)
		{
			// The toggle's new state is read from the control itself, so the passed value is not
			// needed; VerifyChanges ignores its argument too.
			VerifyChanges(0);
		}

		public void VerifyChanges(int value)
		{
			if (currentSegment != segmentsDropdown.value || currentVariant != variantsDropdown.value ||
			    currentParticipation != toggle.isOn)
				controlButtons.gameObject.SetActive(true);
			else
				controlButtons.gameObject.SetActive(false);
		}

		private void Apply()
		{
			// Commit first, so the ids sent below come from the newly applied indexes: with
			// variants A (id 7) and B (id 9) and B selected, index 1 sends 9.
			currentParticipation = toggle.isOn;
			currentSegment = segmentsDropdown.value;
			currentVariant = variantsDropdown.value;

			// A segment id is sent only when the experiment has segments, and a variant id only
			// when it has variants (else 0).
			if (hasSegments)
				MonitoringController.ChangeExperimentParticipation(currentId, currentParticipation,
					hasVariants ? variantList[currentVariant].Id : 0, segmentList[currentSegment].Id);
			else
				MonitoringController.ChangeExperimentParticipation(currentId, currentParticipation,
					hasVariants ? variantList[currentVariant].Id : 0);

			controlButtons.gameObject.SetActive(false);
			participationText.text =
				MonitoringEventEntry.GetParticipationText(toggle.isOn ? ParticipationEnum.Participate : ParticipationEnum.NotParticipate);
		}

		private void Discard()
		{
			// Each assignment may raise VerifyChanges, which now finds no difference; the buttons
			// are hidden explicitly as well.
			segmentsDropdown.value = currentSegment;
			variantsDropdown.value = currentVariant;
			toggle.isOn = currentParticipation;
			controlButtons.gameObject.SetActive(false);
		}
	}
}
