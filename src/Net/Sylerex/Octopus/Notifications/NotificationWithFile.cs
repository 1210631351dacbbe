/*
 * Handles JSON for the NotificationWithFile interface, whose values carry a file id, a file name
 * and a FileOperation alongside the Notification fields. The wrapper converter writes a value
 * under its full class name and reads it back by looking that name up in
 * NotificationWithFileStruct's registry, then populating the new instance from the inner object.
 * NotificationWithFileStruct is the plain implementation. Its static constructor fills the
 * registry by scanning the executing assembly. Its conversion methods move field values to and
 * from NotificationStruct and other NotificationWithFile values. Its own converter lays out the
 * nine fields as a flat object.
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
		public class NotificationWithFile_JsonNetConverter: JsonNetConverter<NotificationWithFile>
{

		public override void WriteJson(JsonWriter writer, NotificationWithFile value, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			// The key is taken from the runtime object, e.g.
			// "net.sylerex.octopus.notifications.NotificationWithFile.Struct" for
			// NotificationWithFileStruct, and the inner object comes from that class's attribute
			// converter.
			writer.WritePropertyName(value.GetFullClassName());
			serializer.Serialize(writer, value);
			writer.WriteEndObject();
		}

		public override NotificationWithFile ReadJson(JsonReader reader, Type objectType, NotificationWithFile existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			NJ.JObject j = NJ.JObject.Load(reader);
			string typ = j.Properties().First().Name;
			// The key is looked up in the NotificationWithFile table only, so a name registered
			// just for Notification or NotificationWithApp throws "Unknown class name". Only the
			// first property is read, and an empty object throws from First.
			NotificationWithFile result = (NotificationWithFile)NotificationWithFileStruct.CreateInstance(typ);
			serializer.Populate(j.Properties().First().Value.CreateReader(), result);
			return result;
		}
	}

	/// <summary>
	/// Registered in both the Notification and NotificationWithFile tables under
	/// "net.sylerex.octopus.notifications.NotificationWithFile.Struct".
	/// </summary>
	[JsonConverter(typeof(NotificationWithFileStruct_JsonNetConverter))]
	public class NotificationWithFileStruct : Notification, NotificationWithFile, IRT.IRTTI
	{
		public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.notifications.NotificationWithFile";
		public static readonly string RTTI_CLASSNAME = "Struct";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.NotificationWithFile.Struct";

		public NotificationWithFileStruct()
		{
		}

		/// <summary>
		/// Parameters follow the positional order used by ReadJson below: fileID, fileName and
		/// operation are interleaved with the shared Notification fields, with at between fileName
		/// and operation.
		/// </summary>
		public NotificationWithFileStruct(long fileID, string fileName, System.DateTime at, FileOperation operation, Status status, string message, Class @class, Net.Sylerex.Octopus.Auth.UserID userID, string userName)
		{
			this.FileID = fileID;
			this.FileName = fileName;
			this.At = at;
			this.Operation = operation;
			this.Status = status;
			this.Message = message;
			this.Class = @class;
			this.UserID = userID;
			this.UserName = userName;
		}

		public string GetPackageName() { return RTTI_PACKAGE; }
		public string GetClassName() { return RTTI_CLASSNAME; }
		public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
		public long FileID { get; set; }
		public string FileName { get; set; }
		public System.DateTime At { get; set; }
		public FileOperation Operation { get; set; }
		public Status Status { get; set; }
		public string Message { get; set; }
		public Class Class { get; set; }
		public Net.Sylerex.Octopus.Auth.UserID UserID { get; set; }
		public string UserName { get; set; }

		/// <summary>
		/// Returns a NotificationStruct with the six shared fields; FileID, FileName and Operation
		/// are lost.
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
		/// Overwrites only the six Notification fields, leaving FileID, FileName and Operation
		/// untouched.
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
		/// Produces a new object with all nine fields, so later property sets on either object do
		/// not affect the other.
		/// </summary>
		public NotificationWithFile ToNotificationWithFile()
		{
			return new NotificationWithFileStruct()
			{
				FileID = FileID,
				FileName = FileName,
				At = At,
				Operation = Operation ,
				Status = Status ,
				Message = Message,
				Class = Class ,
				UserID = UserID,
				UserName = UserName,
			};

		}

		/// <summary>
		/// Copies all nine fields from value, which can be any NotificationWithFile implementation,
		/// not only this class.
		/// </summary>
		public void LoadNotificationWithFile(NotificationWithFile value)
		{
			 FileID = value.FileID;
			 FileName = value.FileName;
			 At = value.At;
			Operation = value.Operation ;
			Status = value.Status ;
			 Message = value.Message;
			Class = value.Class ;
			 UserID = value.UserID;
			 UserName = value.UserName;
		}
		#region inheritor

		/// <summary>
		/// Keyed by full class name and kept separate from the Notification and NotificationWithApp
		/// tables.
		/// </summary>
		private static Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();


		/// <summary>
		/// The indexer assignment makes Register replace any earlier factory for the same id
		/// instead of throwing on a duplicate.
		/// </summary>
		public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }
		public static void Unregister(string id) { __ctors.Remove(id); }

		/// <summary>
		/// The first static member access triggers this, so the scanned entries exist before any
		/// Register, Unregister or CreateInstance body runs.
		/// </summary>
		static NotificationWithFileStruct()
		{
			Type t = typeof(Net.Sylerex.Octopus.Notifications.NotificationWithFile);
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
					// Registers non-interface types that implement NotificationWithFile and have a
					// public RTTI_FULLCLASSNAME field; any other type is skipped without error.
					if (!t.IsAssignableFrom(tp) || tp.IsInterface) continue;
					var fld = tp.GetField("RTTI_FULLCLASSNAME");
					if (fld == null) continue;
					// Each factory calls Activator.CreateInstance on its own captured type, which
					// requires a public parameterless constructor at call time.
					Register((string)(fld.GetValue(null)), () => Activator.CreateInstance(tp));
				}
			}
		}


		/// <summary>
		/// Returns a new object on each call, or throws a plain Exception for an id with no
		/// factory.
		/// </summary>
		public static object CreateInstance(string id)
		{
			Func<object> ctor;
			if (!__ctors.TryGetValue(id, out ctor))
				throw new Exception("Unknown class name: " + id + " for interface NotificationWithFile.");
			return ctor.Invoke();
		}
		#endregion
	}

	public class NotificationWithFileStruct_JsonNetConverter: JsonNetConverter<NotificationWithFileStruct>
{
		public override void WriteJson(JsonWriter writer, NotificationWithFileStruct v, JsonSerializer serializer)
		{
			writer.WriteStartObject();
			writer.WritePropertyName("fileID");
			writer.WriteValue((long)v.FileID);
			writer.WritePropertyName("fileName");
			// fileName is written even when null, as JSON null, unlike message, userID and
			// userName, which are left out when null.
			writer.WriteValue((string)v.FileName);
			writer.WritePropertyName("at");
			// Utc-kind times use TsuDefault, and Local or Unspecified kinds use TszDefault;
			// reading parses with Tsz in the invariant culture.
			writer.WriteValue((v.At.Kind == DateTimeKind.Utc)? v.At.ToString(JsonNetTimeFormats.TsuDefault) : v.At.ToString(JsonNetTimeFormats.TszDefault));
			writer.WritePropertyName("operation");
			// operation, status and class are written as ToString text and read back through
			// FileOperationHelpers.From, StatusHelpers.From and ClassHelpers.From.
			writer.WriteValue(v.Operation.ToString());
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

		public override NotificationWithFileStruct ReadJson(JsonReader reader, Type objectType, NotificationWithFileStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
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
			// fileID, fileName, at, operation, status and class are required: each is read without
			// a presence check, so a missing one fails the read, while absent optional keys stay
			// null.
			return new NotificationWithFileStruct(j["fileID"].Value<long>(), j["fileName"].Value<string>(), DateTime.ParseExact(j["at"].Value<string>(), JsonNetTimeFormats.Tsz, CultureInfo.InvariantCulture) , FileOperationHelpers.From(j["operation"].Value<string>()), StatusHelpers.From(j["status"].Value<string>()), message, ClassHelpers.From(j["class"].Value<string>()), userID, userName);
		}
	}
}
