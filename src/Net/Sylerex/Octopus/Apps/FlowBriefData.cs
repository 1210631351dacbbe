/*
 * Declares a flow's summary (name, creator and tags) without content; Json.NET builds it as
 * FlowBriefData_DefaultImpl through the converter declared below.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Newtonsoft.Json;
	using Net.Sylerex.Octopus.Apps;
	using IRT;
	using Net.Sylerex.Octopus.Auth;
	using System.Collections.Generic;
	using Net.Sylerex.Octopus.Common;
	using static IRT.Serialize.List;
	using static IRT.Serialize.Primitive;
	[JsonConverter(typeof(FlowBriefData_JsonNetConverter))]
	public interface FlowBriefData : IRTTI
	{
		string Name { get; set; }
		UserID CreatedBy { get; set; }
		List<Tag> Tags { get; set; }
	}

	public class FlowBriefData_JsonNetConverter : IRT.JsonSerializationHelper.JsonNetConverter<FlowBriefData, FlowBriefData_DefaultImpl> {}
}
