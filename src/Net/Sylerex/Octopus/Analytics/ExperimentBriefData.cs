namespace Net.Sylerex.Octopus.Analytics
{
	using Newtonsoft.Json;
	using Net.Sylerex.Octopus.Analytics;
	using IRT;
	using Net.Sylerex.Octopus.Auth;
	using System;
	using System.Collections.Generic;
	using Net.Sylerex.Octopus.Common;
	using static IRT.Serialize.List;
	using static IRT.Serialize.Primitive;
	/// <summary>
	/// Summary shape without Content. Json.NET cannot instantiate an interface, so this converter
	/// reads it through ExperimentBriefDataStruct.
	/// </summary>
	[JsonConverter(typeof(ExperimentBriefData_JsonNetConverter))]
	public interface ExperimentBriefData : IRTTI
	{
		string Name { get; set; }
		DateTime StartsAt { get; set; }
		DateTime EndsAt { get; set; }
		UserID CreatedBy { get; set; }
		List<Tag> Tags { get; set; }
	}
}
