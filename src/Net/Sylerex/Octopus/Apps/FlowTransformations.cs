/*
 * Declares a record holding a list of FlowVariableAction, which Json.NET creates as
 * FlowTransformations_DefaultImpl through the converter declared below it.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Newtonsoft.Json;
	using Net.Sylerex.Octopus.Apps;
	using IRT;
	using System.Collections.Generic;
	using static IRT.Serialize.List;
	using static IRT.Serialize.Primitive;
	[JsonConverter(typeof(FlowTransformations_JsonNetConverter))]
	public interface FlowTransformations : IRTTI
	{
		List<FlowVariableAction> Transformations { get; set; }
	}

	public class FlowTransformations_JsonNetConverter : IRT.JsonSerializationHelper.JsonNetConverter<FlowTransformations, FlowTransformations_DefaultImpl> {}
}
