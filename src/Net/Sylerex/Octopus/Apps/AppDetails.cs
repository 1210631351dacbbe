/*
 * Declares the app details record that Json.NET reads and writes: fingerprint id, name, markets,
 * platforms and salts.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Newtonsoft.Json;
	using Net.Sylerex.Octopus.Apps;
	using IRT;
	using System;
	using System.Collections.Generic;
	using static IRT.Serialize.List;
	using static IRT.Serialize.Primitive;
	[JsonConverter(typeof(AppDetails_JsonNetConverter))]
	public interface AppDetails : IRTTI
	{
		Guid FingerprintID { get; set; }
		string Name { get; set; }
		List<AppMarket> Markets { get; set; }
		List<Platform> Platforms { get; set; }
		AppSalts Salts { get; set; }
	}

	/// <summary>
	/// The attribute on AppDetails routes Json.NET here; the type arguments pair the interface with
	/// AppDetails_DefaultImpl, since an interface cannot be instantiated.
	/// </summary>
	public class AppDetails_JsonNetConverter : IRT.JsonSerializationHelper.JsonNetConverter<AppDetails, AppDetails_DefaultImpl> {}
}
