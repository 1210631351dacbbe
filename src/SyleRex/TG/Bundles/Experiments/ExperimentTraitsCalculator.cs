/*
 * Stores the user's most recent experiment participations as a JSON trait. Write sorts the given
 * list by participation start, newest first, and maps experiment id to variant id for each entry
 * in Participate state. It stops at 50 entries and writes the serialized map to the
 * "$Engagement.PastExperiments" trait.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Core;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles.Experiments {

    public class ExperimentTraitsCalculator {

        private const int MAX_PAST_DUE_TRAITS = 50;

        private readonly TraitsController traitsController;

        public ExperimentTraitsCalculator(TraitsController traitsController) {
            this.traitsController = traitsController;
        }

        public void Write(List<ExperimentData> experiments) {
            var tastDueExperiments = new Dictionary<string, string>();
            // The negated comparison sorts newest first, so the cap keeps the most recent ones;
            // Sort reorders the caller's list in place.
            Comparison<ExperimentData> dpc = (g1, g2) => -g1.ParticipationStartTime.CompareTo(g2.ParticipationStartTime);
            experiments.Sort(dpc);
            for (int i = 0; i < experiments.Count; i++) {
                var experiment = experiments[i];
                if (experiment.Participation == ParticipationEnum.Participate) {
                    // Dictionary.Add throws on a repeated key, so each ExperimentId may appear at
                    // most once among participating entries.
                    tastDueExperiments.Add(experiment.ExperimentId.ToString(), experiment.VariantId.ToString());
                    if (tastDueExperiments.Count >= MAX_PAST_DUE_TRAITS) break;
                }
            }
            var pastDueExperimentsJson = BaseSingleton<SyleRex.TG.Json.JsonDotNetSerializer>.Instance.Serialize(tastDueExperiments);
            // Written even when nothing participates, in which case the serialized map is empty.
            traitsController.SetStringTrait("$Engagement.PastExperiments", pastDueExperimentsJson, UpdateTraitType.OverrideIfExists);
        }

    }

}
