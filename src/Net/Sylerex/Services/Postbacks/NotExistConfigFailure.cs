/*
 * Marks a failure that carries no data. The class and its Json.NET converter write it as an empty
 * JSON object and read any JSON value back into a new blank instance. Its identification strings
 * and getters return fixed text only, and the two conversion methods move nothing between this
 * type and the shared failure type.
 */
using System;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Postbacks {
	[JsonConverter(typeof(global::Net.Sylerex.Services.Postbacks.NotExistConfigFailure_JsonNetConverter))]
	public class NotExistConfigFailure : global::Net.Sylerex.Services.Shared.TgFailure, IRTTI {
		public static readonly string RTTI_PACKAGE = "net.sylerex.services.postbacks";
		public static readonly string RTTI_CLASSNAME = "NotExistConfigFailure";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.postbacks.NotExistConfigFailure";

		public string GetPackageName() {
			return RTTI_PACKAGE;
		}

		public string GetClassName() {
			return RTTI_CLASSNAME;
		}

		public string GetFullClassName() {
			return RTTI_FULLCLASSNAME;
		}

		public NotExistConfigFailure() {
		}

		/// <summary>
		/// Builds a new TgFailureStruct and returns it without reading this instance, which has no
		/// members to carry over.
		/// </summary>
		public global::Net.Sylerex.Services.Shared.TgFailure ToTgFailure() {
			global::Net.Sylerex.Services.Shared.TgFailureStruct gen_struct = new global::Net.Sylerex.Services.Shared.TgFailureStruct();
			return gen_struct;
		}

		/// <summary>
		/// Takes nothing from value, so the instance is the same after loading as before.
		/// </summary>
		public void LoadTgFailure(global::Net.Sylerex.Services.Shared.TgFailure value) {
		}
	}

}

namespace Net.Sylerex.Services.Postbacks {
	public class NotExistConfigFailure_JsonNetConverter : global::IRT.Marshaller.JsonNetConverter<global::Net.Sylerex.Services.Postbacks.NotExistConfigFailure> {
		/// <summary>
		/// Writes {} for every instance, since there are no fields to emit.
		/// </summary>
		public override void WriteJson(JsonWriter writer, global::Net.Sylerex.Services.Postbacks.NotExistConfigFailure v, JsonSerializer serializer) {
			writer.WriteStartObject();
			writer.WriteEndObject();
		}

		public override global::Net.Sylerex.Services.Postbacks.NotExistConfigFailure ReadJson(JsonReader reader, Type objectType, global::Net.Sylerex.Services.Postbacks.NotExistConfigFailure existingValue, bool hasExistingValue, JsonSerializer serializer) {
			// Load object
			reader.Skip();
			// The Skip call above consumes the current token and, for an object, all of its
			// children, so the reader ends past the value as Json.NET expects of ReadJson. The
			// content is ignored and a fresh instance is returned.
			global::Net.Sylerex.Services.Postbacks.NotExistConfigFailure v = new global::Net.Sylerex.Services.Postbacks.NotExistConfigFailure();
			return v;
		}
	}

}
