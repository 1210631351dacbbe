/*
 * Base shape for flow nodes: a Name and a ushort Id, limited to 0 through 65535.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Newtonsoft.Json;
	using Net.Sylerex.Octopus.Apps;
	using IRT;
	using static IRT.Serialize.Primitive;
	[JsonConverter(typeof(FlowNodeBase_JsonNetConverter))]
	public interface FlowNodeBase : IRTTI
	{
		ushort Id { get; set; }
		string Name { get; set; }
	}
}
