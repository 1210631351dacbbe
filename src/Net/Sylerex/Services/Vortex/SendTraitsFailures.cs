/*
 * Defines the SendTraitsFailures enum with helpers that parse its exact member names, check names,
 * list members and give names, plus a converter that writes the enum as a bare JSON string.
 */
using System;

using IRT;
using IRT.Marshaller;
using IRT.Transport;
using IRT.Transport.Client;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Net.Sylerex.Services.Vortex
{
	public enum SendTraitsFailures
	{
		UnknownDeviceId,
	}

	public static class SendTraitsFailuresHelpers
	{
		/// <summary>
		/// The single slot is default-initialised to value 0, which is UnknownDeviceId, so GetAll
		/// yields that one member; the same array instance is handed to every caller.
		/// </summary>
		private static readonly SendTraitsFailures[] all = new SendTraitsFailures[1];

		/// <summary>
		/// Matching is exact and case-sensitive; any other string, null included, throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static SendTraitsFailures From(string value)
		{
			switch(value)
			{
				case "UnknownDeviceId":
					return SendTraitsFailures.UnknownDeviceId;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public static bool IsValid(string value)
		{
			return Enum.IsDefined(typeof(SendTraitsFailures), value);
		}

		public static SendTraitsFailures[] GetAll()
		{
			return all;
		}

		/// <summary>
		/// Plain e.ToString() syntax binds to the enum's instance ToString, so this runs only when
		/// called as SendTraitsFailuresHelpers.ToString(e); undefined values give null.
		/// </summary>
		public static string ToString(this SendTraitsFailures e)
		{
			return Enum.GetName(typeof(SendTraitsFailures), e);
		}
	}
	public class SendTraitsFailures_JsonNetConverter : JsonNetConverter<SendTraitsFailures>
	{
		public override void WriteJson(JsonWriter writer, SendTraitsFailures value, JsonSerializer serializer)
		{
			writer.WriteValue(value.ToString());
		}

		public override SendTraitsFailures ReadJson(JsonReader reader, Type objectType, SendTraitsFailures existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			// Expects a JSON string token, since reader.Value is cast straight to string.
			return SendTraitsFailuresHelpers.From((string)(object)reader.Value);
		}
	}
}
