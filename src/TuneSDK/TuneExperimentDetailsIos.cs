/*
 * Serializable shapes for experiment details: a base with id, name, dates and the current
 * variation, a power-hook subtype, and an in-app message subtype.
 */
using System;

namespace TuneSDK
{
	[Serializable]
	public class TuneExperimentDetailsIos
	{
		public string type;
		public string id;
		public string name;
		/// <summary>
		/// Start and end dates are kept as text, not parsed into dates.
		/// </summary>
		public string experiment_end_date;
		public string experiment_start_date;
		public Variation current_variation;
	}

	[Serializable]
	public class TunePowerHookExperimentDetailsIos : TuneExperimentDetailsIos
	{
		/// <summary>
		/// The running flag is kept as a string, not a bool.
		/// </summary>
		public string is_running;
	}

	[Serializable]
	public class TuneInAppMessageExperimentDetailsIos : TuneExperimentDetailsIos
	{
	}

	[Serializable]
	public class Variation
	{
		public string id;
		public string name;
		public string letter;
	}
}
