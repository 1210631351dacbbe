/*
 * Provides polymorphic JSON handling for the Notification interface and its plain implementation,
 * NotificationStruct. Writing wraps any Notification in a one-key object whose inner value is
 * produced by the concrete type's own converter. Reading takes that key, asks NotificationStruct's
 * registry for a fresh instance of the matching class, and populates it from the inner object. A
 * static constructor fills the registry once by scanning the executing assembly for Notification
 * implementations that expose RTTI_FULLCLASSNAME, so every lookup sees the scanned entries plus
 * any later Register or Unregister calls.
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
		/// <summary>
		/// Wraps any Notification as a one-key object whose key is the concrete type's full class
		/// name, e.g. {"net.sylerex.octopus.notifications.MultiplayerMatchConfigPromoted": {...}}.
		/// </summary>
		public class Notification_JsonNetConverter: JsonNetConverter<Notification>
{

		public override void WriteJson(JsonWriter writer, Notification value, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			writer.WritePropertyName(value.GetFullClassName());
			// Serialize works from the runtime type, so the inner object comes from the concrete
			// class's JsonConverter attribute, e.g. NotificationStruct_JsonNetConverter for a
			// NotificationStruct.
			serializer.Serialize(writer, value);
			writer.WriteEndObject();
		}

		public override Notification ReadJson(JsonReader reader, Type objectType, Notification existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			NJ.JObject j = NJ.JObject.Load(reader);
			// Only the first property counts: its name is the class id and any further properties
			// are ignored, while an empty object makes First throw.
			string typ = j.Properties().First().Name;
			Notification result = (Notification)NotificationStruct.CreateInstance(typ);
			// Populate writes into the instance created above, reading from a reader over the
			// inner value, rather than constructing a new object.
			serializer.Populate(j.Properties().First().Value.CreateReader(), result);
			return result;
		}
	}

	[JsonConverter(typeof(NotificationStruct_JsonNetConverter))]
	public class NotificationStruct : Notification, IRT.IRTTI
	{
		/// <summary>
		/// RTTI_FULLCLASSNAME is the package and class name joined by a dot, and it is this class's
		/// own key in the registry that the static constructor below fills.
		/// </summary>
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.notifications.Notification";
		public static readonly string RTTI_CLASSNAME = "Struct";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.Notification.Struct";

		public NotificationStruct()
		{
		}

		public NotificationStruct(System.DateTime at, Status status, string message, Class @class, Net.Sylerex.Octopus.Auth.UserID userID, string userName)
		{
			this.At = at;
			this.Status = status;
			this.Message = message;
			this.Class = @class;
			this.UserID = userID;
			this.UserName = userName;
		}

		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		public System.DateTime At { get; set; }
		public Status Status { get; set; }
		public string Message { get; set; }
		public Class Class { get; set; }
		public Net.Sylerex.Octopus.Auth.UserID UserID { get; set; }
		public string UserName { get; set; }

		/// <summary>
		/// Returns a separate NotificationStruct with the same six field values.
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

		public void LoadNotification(Notification value)
		{
			 At = value.At;
			Status = value.Status ;
			 Message = value.Message;
			Class = value.Class ;
			 UserID = value.UserID;
			 UserName = value.UserName;
		}
		#region inheritor

		/// <summary>
		/// Maps a full class name to a factory; every wrapper read through
		/// Notification_JsonNetConverter.ReadJson resolves its key here.
		/// </summary>
		private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();


		/// <summary>
		/// Register overwrites an existing id. Because the first call runs the static constructor
		/// before this body, a manual registration always replaces a scanned one with the same id.
		/// Unregister of an absent id does nothing.
		/// </summary>
		public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }
		public static void Unregister(string id) { __ctors.Remove(id); }

		static NotificationStruct()
		{
			Type t = typeof(Net.Sylerex.Octopus.Notifications.Notification);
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
					// Interfaces are skipped because they cannot be instantiated; a class
					// qualifies by implementing Notification and exposing a public
					// RTTI_FULLCLASSNAME field.
					if (!t.IsAssignableFrom(tp) || tp.IsInterface) continue;
					var fld = tp.GetField("RTTI_FULLCLASSNAME");
					if (fld == null) continue;
					// The lambda captures this iteration's tp, and Activator.CreateInstance needs
					// a public parameterless constructor at the time CreateInstance is later
					// called.
					Register((string)(fld.GetValue(null)), () => Activator.CreateInstance(tp));
				}
			}
		}


		/// <summary>
		/// Throws a plain Exception naming the id when no factory is registered, e.g. for a
		/// misspelled wrapper key or a class from outside the executing assembly.
		/// </summary>
		public static object CreateInstance(string id)
		{
			Func<object> ctor;
			if (!__ctors.TryGetValue(id, out ctor))
				throw new Exception("Unknown class name: " + id + " for interface Notification.");
			return ctor.Invoke();
		}
		#endregion
	}

	public class NotificationStruct_JsonNetConverter: JsonNetConverter<NotificationStruct>
{
		/// <summary>
		/// Always emits at, status and class, and emits message, userID and userName only when
		/// non-null, matching what ReadJson requires and what it treats as optional.
		/// </summary>
		public override void WriteJson(JsonWriter writer, NotificationStruct v, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			writer.WritePropertyName("at");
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
			writer.WriteEndObject();
		}

		public override NotificationStruct ReadJson(JsonReader reader, Type objectType, NotificationStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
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
			// A missing message, userID or userName stays null, but at, status and class must be
			// present or the read fails.
			return new NotificationStruct(DateTime.ParseExact(j["at"].Value<string>(), JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture) , StatusHelpers.From(j["status"].Value<string>()), message, ClassHelpers.From(j["class"].Value<string>()), userID, userName);
		}
	}
}
