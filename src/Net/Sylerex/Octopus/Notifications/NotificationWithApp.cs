/*
 * Handles JSON for the NotificationWithApp interface, whose values carry the Notification fields
 * plus AppName and AppID. As with Notification, writing wraps the value under its full class name.
 * Reading resolves that name through a registry owned by NotificationWithAppStruct, which a static
 * scan of the executing assembly fills with NotificationWithApp implementations.
 * NotificationWithAppStruct implements both interfaces, so it offers conversions down to
 * NotificationStruct and across to a fresh NotificationWithAppStruct, and its flat converter
 * writes and reads all eight fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;
using NJ = Newtonsoft.Json.Linq;

namespace Net.Sylerex.Octopus.Notifications
{
		public class NotificationWithApp_JsonNetConverter: JsonNetConverter<NotificationWithApp>
{

		public override void WriteJson(JsonWriter writer, NotificationWithApp value, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			// For a NotificationWithAppStruct the key is
			// "net.sylerex.octopus.notifications.NotificationWithApp.Struct", and for
			// MultiplayerMatchConfigPromoted it is that class's own full class name.
			writer.WritePropertyName(value.GetFullClassName());
			serializer.Serialize(writer, value);
			writer.WriteEndObject();
		}

		public override NotificationWithApp ReadJson(JsonReader reader, Type objectType, NotificationWithApp existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			NJ.JObject j = NJ.JObject.Load(reader);
			string typ = j.Properties().First().Name;
			// The lookup uses NotificationWithAppStruct's table, not NotificationStruct's, so only
			// types found implementing NotificationWithApp (or registered here by hand) resolve; a
			// key known only to the Notification table throws.
			NotificationWithApp result = (NotificationWithApp)NotificationWithAppStruct.CreateInstance(typ);
			serializer.Populate(j.Properties().First().Value.CreateReader(), result);
			return result;
		}
	}

	[JsonConverter(typeof(NotificationWithAppStruct_JsonNetConverter))]
	public class NotificationWithAppStruct : Notification, NotificationWithApp, IRT.IRTTI
	{
		/// <summary>
		/// Because this class implements both Notification and NotificationWithApp,
		/// RTTI_FULLCLASSNAME makes it a key in both registries.
		/// </summary>
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.notifications.NotificationWithApp";
		public static readonly string RTTI_CLASSNAME = "Struct";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.NotificationWithApp.Struct";

		public NotificationWithAppStruct()
		{
		}

		public NotificationWithAppStruct(string appName, System.DateTime at, Status status, string message, Class @class, Net.Sylerex.Octopus.Auth.UserID userID, string userName, long appID)
		{
			this.AppName = appName;
			this.At = at;
			this.Status = status;
			this.Message = message;
			this.Class = @class;
			this.UserID = userID;
			this.UserName = userName;
			this.AppID = appID;
		}

		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		public string AppName { get; set; }
		public System.DateTime At { get; set; }
		public Status Status { get; set; }
		public string Message { get; set; }
		public Class Class { get; set; }
		public Net.Sylerex.Octopus.Auth.UserID UserID { get; set; }
		public string UserName { get; set; }
		public long AppID { get; set; }


		/// <summary>
		/// Narrows to a NotificationStruct, dropping AppName and AppID.
		/// </summary>
		public Notification ToNotification()
		{
			return new NotificationStruct()
			{
				At = At,
				Status = Status ,
				Message = Message,
				Class = Class ,
				UserID = UserID,
				UserName = UserName,
			};

		}

		/// <summary>
		/// Copies the six Notification fields and leaves AppName and AppID unchanged.
		/// </summary>
		public void LoadNotification(Notification value)
		{
			 At = value.At;
			Status = value.Status ;
			 Message = value.Message;
			Class = value.Class ;
			 UserID = value.UserID;
			 UserName = value.UserName;
		}

		/// <summary>
		/// Returns a separate NotificationWithAppStruct with all eight fields, so later property
		/// sets on either object do not affect the other.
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
		#region inheritor

		/// <summary>
		/// This table is separate from NotificationStruct's, and a class implementing both
		/// interfaces gets an entry in each.
		/// </summary>
		private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();


		public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }
		public static void Unregister(string id) { __ctors.Remove(id); }

		/// <summary>
		/// Runs once, before the first use of any static member of this class, e.g. the first
		/// CreateInstance from the wrapper converter's ReadJson.
		/// </summary>
		static NotificationWithAppStruct()
		{
			Type t = typeof(Net.Sylerex.Octopus.Notifications.NotificationWithApp);
			Assembly[] list = { Assembly.GetExecutingAssembly() };

			foreach (var asm in list) {
				Type[] types;
				try
				{
					types = asm.GetTypes();
				}
				catch (Exception)
				{
					// silently ignore assembly
					continue;
				}

				foreach (var tp in types) {
					// A type passes when it implements NotificationWithApp and is not an
					// interface. MultiplayerMatchConfigPromoted qualifies alongside this class
					// when both sit in the executing assembly.
					if (!t.IsAssignableFrom(tp) || tp.IsInterface) continue;
					var fld = tp.GetField("RTTI_FULLCLASSNAME");
					if (fld == null) continue;
					Register((string)(fld.GetValue(null)), () => Activator.CreateInstance(tp));
				}
			}
		}


		/// <summary>
		/// An unknown id throws, with the id and the interface name in the message, rather than
		/// returning null.
		/// </summary>
		public static object CreateInstance(string id)
		{
			Func<object> ctor;
			if (!__ctors.TryGetValue(id, out ctor))
				throw new Exception("Unknown class name: " + id + " for interface NotificationWithApp.");
			return ctor.Invoke();
		}
		#endregion
	}

	public class NotificationWithAppStruct_JsonNetConverter: JsonNetConverter<NotificationWithAppStruct>
{
		public override void WriteJson(JsonWriter writer, NotificationWithAppStruct v, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			writer.WritePropertyName("appName");
			// appName is written even when null, as JSON null, and reads back as null.
			writer.WriteValue((string)v.AppName);
			writer.WritePropertyName("at");
			// Utc-kind times use TsuDefault and other kinds use TszDefault, while ReadJson parses
			// with Tsz.
			writer.WriteValue((v.At.Kind == DateTimeKind.Utc)? v.At.ToString(JsonNetTimeFormats.TsuDefault) : v.At.ToString(JsonNetTimeFormats.TszDefault));
			writer.WritePropertyName("status");
			writer.WriteValue(v.Status.ToString());
			if (v.Message != null)
			{
				writer.WritePropertyName("message");
				writer.WriteValue((string)v.Message);
			}
			writer.WritePropertyName("class");
			writer.WriteValue(v.Class.ToString());
			if (v.UserID != null)
			{
				writer.WritePropertyName("userID");
				writer.WriteValue(v.UserID.ToString());
			}
			if (v.UserName != null)
			{
				writer.WritePropertyName("userName");
				writer.WriteValue((string)v.UserName);
			}
			writer.WritePropertyName("appID");
			writer.WriteValue((long)v.AppID);
			writer.WriteEndObject();
		}

		public override NotificationWithAppStruct ReadJson(JsonReader reader, Type objectType, NotificationWithAppStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			NJ.JObject j = NJ.JObject.Load(reader);
			string message = null;
			if (j["message"] != null && j["message"].Type !=NJ.JTokenType.Null)
			{
				message = j["message"].Value<string>();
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
			// appName, at, status, class and appID are read without checks, so a missing one fails
			// the read; message, userID and userName default to null.
			return new NotificationWithAppStruct(j["appName"].Value<string>(), DateTime.ParseExact(j["at"].Value<string>(), JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture) , StatusHelpers.From(j["status"].Value<string>()), message, ClassHelpers.From(j["class"].Value<string>()), userID, userName, j["appID"].Value<long>());
		}
	}
}
