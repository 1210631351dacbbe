/*
 * Wraps an Experiment in a read-only view: scalar properties forward to the wrapped object or its
 * General section, while each list property builds a new List on every read.
 */
#region

using System;
using System.Collections.Generic;
using SyleRex.TG.Bundles.Experiments;

#endregion

namespace SyleRex.TG {
    public class TGExperiment {
        public TGExperiment(Experiment experiment) {
            this.experiment = experiment;
        }

        private Experiment experiment;

        public int Id => experiment.Id;

        public DateTimeOffset? Updated => experiment.Updated;

        public string Name => experiment.Name;

        public ExperimentTargetSettings Target => experiment.Target;

        /// <summary>
        /// A fresh copy is made per call, so adding or removing items in the returned list leaves
        /// the experiment's own list unchanged; the items themselves are shared.
        /// </summary>
        public List<ExperimentVariant> Variants => new List<ExperimentVariant>(experiment.Variants);

        public DateTime EndDate => experiment.General.EndDate;

        public DateTime StartDate => experiment.General.StartDate;

        public List<int> Exclusion => new List<int>(experiment.General.Exclusion);

        public float Exposure => experiment.General.Exposure;

        public List<ExperimentMeta> MetaData => new List<ExperimentMeta>(experiment.General.MetaData);

        public string MinVersion => experiment.General.MinVersion;

        public List<ExperimentTrackingData> Tracking => new List<ExperimentTrackingData>(experiment.Tracking);
    }
}
