/*
 * Maps ProviderConfiguration to and from {"accessKey": <string>, "allowedFields": [<strings>]}
 * with Json.NET, building the object through its two-argument constructor on read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using IRT;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Postbacks
{
	public class
		ProviderConfiguration_JsonNetConverter : JsonNetConverter<ProviderConfiguration>
	{
		public override void WriteJson(JsonWriter writer, ProviderConfiguration v, JsonSerializer serializer)
		{

			writer.WriteStartObject();

			writer.WritePropertyName("accessKey");
			writer.WriteValue(v.AccessKey);
			writer.WritePropertyName("allowedFields");
			writer.WriteStartArray();
			// A null AllowedFields makes this foreach throw NullReferenceException after accessKey
			// has been written.
			foreach (var em in v.AllowedFields)
			{
				writer.WriteValue(em);
			}

			writer.WriteEndArray();

			writer.WriteEndObject();

		}

		public override ProviderConfiguration ReadJson(JsonReader reader, Type objectType,
			ProviderConfiguration existingValue, bool hasExistingValue, JsonSerializer serializer)
		{

			var obj = Newtonsoft.Json.Linq.JObject.Load(reader);

			var allowedFields_1 = new List<System.String>();

			// A missing allowedFields key gives null, and the foreach throws. Each element is cast
			// to string, so a JSON null element becomes a null entry.
			foreach (var el_1 in (Newtonsoft.Json.Linq.JArray) obj["allowedFields"])
			{
				var ref_1 = (System.String) el_1;
				allowedFields_1.Add(ref_1);
			}

			return
				new ProviderConfiguration(
						accessKey: (System.String) obj["accessKey"],
						allowedFields: allowedFields_1
					)
				;

		}
	}
}
