/*
 * Declares a flow node with a ushort Output, inheriting Id and Name from FlowNodeBase; Json.NET
 * builds it as FlowAction_DefaultImpl.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Newtonsoft.Json;
	using Net.Sylerex.Octopus.Apps;
	using IRT;
	using static IRT.Serialize.Primitive;
	[JsonConverter(typeof(FlowAction_JsonNetConverter))]
	public interface FlowAction : FlowNodeBase, IRTTI
	{
		ushort Output { get; set; }
	}

	public class FlowAction_JsonNetConverter : IRT.JsonSerializationHelper.JsonNetConverter<FlowAction, FlowAction_DefaultImpl> {}
}
