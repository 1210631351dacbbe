/*
 * Flattens one experiment's data for monitoring. It keeps the ids and names of all variants and
 * segments, plus the current variant and segment when the user participates.
 */
using System.Collections.Generic;
using System.Linq;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Experiments;

namespace SyleRex.TG.Monitoring
{
	public class ExperimentInfo
	{
		public int Id;

		public string Name;

		public ParticipationEnum Participation;

		public List<ExperimentVariantInfo> Variants;

		public List<ExperimentSegmentInfo> Segments;

		public int CurrentVariantId;
        
        public string CurrentVartiantName;

        public string CurrentSegmentId;

	    public string CurrentSegmentName;
        
		public ExperimentInfo(ExperimentData exp)
		{
			Id = exp.Experiment.Id;
			Name = exp.Experiment.Name;
			Participation = exp.Participation;
			Segments = exp.Experiment.Settings.Segments.Select(s => new ExperimentSegmentInfo(s.Id, s.Name)).ToList();
			Variants = exp.Experiment.Variants.Select(e => new ExperimentVariantInfo(e.Id, e.Name)).ToList();
		    // Without participation, CurrentVariantId stays 0 and the current names and segment id
		    // stay null. A participant with no SegmentId also leaves the segment fields null.
		    // Names are found by matching ids in the experiment's own lists.
		    if (Participation == ParticipationEnum.Participate)
		    {
		        CurrentVariantId = exp.VariantId;
		        CurrentVartiantName = exp.Experiment.Variants.Find(v => v.Id == exp.VariantId).Name;
		        if (exp.SegmentId != null)
		        {
		            CurrentSegmentId = exp.SegmentId;
		            CurrentSegmentName = exp.Experiment.Settings.Segments.Find(s => s.Id == exp.SegmentId).Name;
		        }
		    }
		}
	}
}
