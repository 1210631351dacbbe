/*
 * Extends the flow summary with Content and Design strings; Json.NET deserializes it as
 * FlowData_DefaultImpl.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Newtonsoft.Json;
	using Net.Sylerex.Octopus.Apps;
	using IRT;
	using static IRT.Serialize.Primitive;
	[JsonConverter(typeof(FlowData_JsonNetConverter))]
	public interface FlowData : FlowBriefData, IRTTI
	{
		string Content { get; set; }
		string Design { get; set; }
	}

	public class FlowData_JsonNetConverter : IRT.JsonSerializationHelper.JsonNetConverter<FlowData, FlowData_DefaultImpl> {}
}
