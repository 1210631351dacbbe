namespace Net.Sylerex.Octopus.Analytics
{
	using Newtonsoft.Json;
	using Net.Sylerex.Octopus.Analytics;
	using IRT;
	using static IRT.Serialize.Primitive;
	/// <summary>
	/// Full experiment: the brief fields plus Content, deserialized through
	/// ExperimentDataStruct.
	/// </summary>
	[JsonConverter(typeof(ExperimentData_JsonNetConverter))]
	public interface ExperimentData : ExperimentBriefData, IRTTI
	{
		string Content { get; set; }
	}
}
