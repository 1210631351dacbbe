/*
 * Defines a notification record that carries app, space, user and environment details, and the
 * Json.NET converter that writes and reads it as a flat JSON object with camelCase keys. The
 * JsonConverter attribute makes Json.NET use that converter for this type, including for the inner
 * object that the Notification and NotificationWithApp wrapper converters emit.
 * ToNotificationWithApp and LoadNotificationWithApp move only the fields shared with
 * NotificationWithApp, so Id, SpaceName, SpaceID and Env never pass through them.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;
using NJ = Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Notifications
{
	[JsonConverter(typeof(MultiplayerMatchConfigPromoted_JsonNetConverter))]
	public class MultiplayerMatchConfigPromoted: NotificationWithApp, Notification, IRT.IRTTI
	{
		/// <summary>
		/// RTTI_FULLCLASSNAME is found by reflection in the Notification and NotificationWithApp
		/// registries and is used as the wrapper key, so changing it changes both the wire format
		/// and the lookup id.
		/// </summary>
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.notifications";
		public static readonly string RTTI_CLASSNAME = "MultiplayerMatchConfigPromoted";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.MultiplayerMatchConfigPromoted";

		public MultiplayerMatchConfigPromoted()
		{
		}

		/// <summary>
		/// The argument order matches the positional call in ReadJson below. Several parameters
		/// share a type (many strings, two longs), so reordering them would still compile but would
		/// silently swap values.
		/// </summary>
		public MultiplayerMatchConfigPromoted(string appName, System.DateTime at, long id, string spaceName, Status status, string message, Class @class, string spaceID, Net.Sylerex.Octopus.Auth.UserID userID, string env, string userName, long appID)
		{
			this.AppName = appName;
			this.At = at;
			this.Id = id;
			this.SpaceName = spaceName;
			this.Status = status;
			this.Message = message;
			this.Class = @class;
			this.SpaceID = spaceID;
			this.UserID = userID;
			this.Env = env;
			this.UserName = userName;
			this.AppID = appID;
		}

		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		public string AppName { get; set; }
		public System.DateTime At { get; set; }
		public long Id { get; set; }
		public string SpaceName { get; set; }
		public Status Status { get; set; }
		public string Message { get; set; }
		public Class Class { get; set; }
		public string SpaceID { get; set; }
		public Net.Sylerex.Octopus.Auth.UserID UserID { get; set; }
		public string Env { get; set; }
		public string UserName { get; set; }
		public long AppID { get; set; }


		/// <summary>
		/// Returns a new NotificationWithAppStruct that holds the eight shared fields; Id,
		/// SpaceName, SpaceID and Env are dropped.
		/// </summary>
		public NotificationWithApp ToNotificationWithApp()
		{
			return new NotificationWithAppStruct()
			{
				AppName = AppName,
				At = At,
				Status = Status ,
				Message = Message,
				Class = Class ,
				UserID = UserID,
				UserName = UserName,
				AppID = AppID,
			};

		}

		/// <summary>
		/// Overwrites the eight shared fields from value and leaves Id, SpaceName, SpaceID and Env
		/// as they were; a null value throws on the first property read.
		/// </summary>
		public void LoadNotificationWithApp(NotificationWithApp value)
		{
			 AppName = value.AppName;
			 At = value.At;
			Status = value.Status ;
			 Message = value.Message;
			Class = value.Class ;
			 UserID = value.UserID;
			 UserName = value.UserName;
			 AppID = value.AppID;
		}

	}

	public class MultiplayerMatchConfigPromoted_JsonNetConverter: JsonNetConverter<MultiplayerMatchConfigPromoted>
	{
		public override void WriteJson(JsonWriter writer, MultiplayerMatchConfigPromoted v, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			writer.WritePropertyName("appName");
			writer.WriteValue((string)v.AppName);
			writer.WritePropertyName("at");
			// A Utc-kind time is formatted with TsuDefault, and Local or Unspecified kinds with
			// TszDefault; ReadJson parses with Tsz under the invariant culture in every case.
			writer.WriteValue((v.At.Kind == DateTimeKind.Utc)? v.At.ToString(JsonNetTimeFormats.TsuDefault) : v.At.ToString(JsonNetTimeFormats.TszDefault));
			writer.WritePropertyName("id");
			writer.WriteValue((long)v.Id);
			// SpaceName, Message, SpaceID, UserID and UserName are left out when null, whereas
			// AppName and Env are always written, as JSON null when unset.
			if (v.SpaceName != null)
			{
				writer.WritePropertyName("spaceName");
				writer.WriteValue((string)v.SpaceName);
			}
			writer.WritePropertyName("status");
			// Status and Class go out as their ToString text and come back through
			// StatusHelpers.From and ClassHelpers.From.
			writer.WriteValue(v.Status.ToString());
			if (v.Message != null)
			{
				writer.WritePropertyName("message");
				writer.WriteValue((string)v.Message);
			}
			writer.WritePropertyName("class");
			writer.WriteValue(v.Class.ToString());
			if (v.SpaceID != null)
			{
				writer.WritePropertyName("spaceID");
				writer.WriteValue((string)v.SpaceID);
			}
			if (v.UserID != null)
			{
				writer.WritePropertyName("userID");
				// UserID is stored as its ToString text and rebuilt with UserID.From on read.
				writer.WriteValue(v.UserID.ToString());
			}
			writer.WritePropertyName("env");
			writer.WriteValue((string)v.Env);
			if (v.UserName != null)
			{
				writer.WritePropertyName("userName");
				writer.WriteValue((string)v.UserName);
			}
			writer.WritePropertyName("appID");
			writer.WriteValue((long)v.AppID);
			writer.WriteEndObject();
		}

		public override MultiplayerMatchConfigPromoted ReadJson(JsonReader reader, Type objectType, MultiplayerMatchConfigPromoted existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			NJ.JObject j = NJ.JObject.Load(reader);
			// Each optional key becomes null both when it is absent and when it is present with a
			// JSON null value.
			string spaceName = null;
			if (j["spaceName"] != null && j["spaceName"].Type !=NJ.JTokenType.Null)
			{
				spaceName = j["spaceName"].Value<string>();
			}
			string message = null;
			if (j["message"] != null && j["message"].Type !=NJ.JTokenType.Null)
			{
				message = j["message"].Value<string>();
			}
			string spaceID = null;
			if (j["spaceID"] != null && j["spaceID"].Type !=NJ.JTokenType.Null)
			{
				spaceID = j["spaceID"].Value<string>();
			}
			Net.Sylerex.Octopus.Auth.UserID userID = null;
			if (j["userID"] != null && j["userID"].Type !=NJ.JTokenType.Null)
			{
				userID = Net.Sylerex.Octopus.Auth.UserID.From(j["userID"].Value<string>());
			}
			string userName = null;
			if (j["userName"] != null && j["userName"].Type !=NJ.JTokenType.Null)
			{
				userName = j["userName"].Value<string>();
			}
			// The required keys (appName, at, id, status, class, env, appID) are read without a
			// presence check, so a missing one makes the read fail instead of defaulting.
			return new MultiplayerMatchConfigPromoted(j["appName"].Value<string>(),
				DateTime.ParseExact(j["at"].Value<string>(), JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture),
				j["id"].Value<long>(), spaceName, StatusHelpers.From(j["status"].Value<string>()), message, ClassHelpers.From(j["class"].Value<string>()), spaceID, userID, j["env"].Value<string>(), userName, j["appID"].Value<long>());
		}
	}

}
