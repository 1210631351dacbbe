/*
 * Gives the NotificationWithFileRevision interface a concrete class plus a registry that maps full
 * class names to constructors. The static constructor fills the registry by reflection the first
 * time any static member, such as Register or CreateInstance, is touched. The polymorphic
 * converter for the interface calls CreateInstance with the name it reads from JSON. The nested
 * converter below writes and reads this class's own fields as a flat object.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Auth;

namespace Net.Sylerex.Octopus.Notifications
{
    [JsonConverter(typeof(NotificationWithFileRevisionStruct_JsonNetConverter))]
    public class NotificationWithFileRevisionStruct : NotificationWithFileRevision, IRTTI
    {
        /// <summary>
        /// This class also implements the interface and has a public RTTI_FULLCLASSNAME, so the
        /// scan below registers it under its own full name.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.notifications.NotificationWithFileRevision";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.notifications.NotificationWithFileRevision.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Maps a full class name to a factory, with the default ordinal, case-sensitive string
        /// comparison.
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements NotificationWithFileRevision and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static NotificationWithFileRevisionStruct()
        {
            // Only types in the interface's own assembly are scanned, so a class elsewhere is
            // found only if Register is called for it.
            foreach (var tp in typeof(NotificationWithFileRevision).Assembly.GetTypes())
            {
                // GetField with no binding flags finds only public fields, so a class without a
                // public RTTI_FULLCLASSNAME is left out. Interfaces are skipped.
                var field = typeof(NotificationWithFileRevision).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // The foreach variable is fresh on each iteration, so each lambda builds its own
                // type. Activator.CreateInstance needs a public parameterless constructor, and a
                // class without one fails only when CreateInstance is called, not here.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        public NotificationWithFileRevisionStruct() {}
        /// <summary>
        /// Arguments are stored as given, with no checks.
        /// </summary>
        public NotificationWithFileRevisionStruct(Class @class, Status status, DateTime at, UserID userID, string userName, string message, FileOperation operation, long fileID, string fileName, long fileRevision) { Class = @class; Status = status; At = at; UserID = userID; UserName = userName; Message = message; Operation = operation; FileID = fileID; FileName = fileName; FileRevision = fileRevision; }

        public Class Class { get; set; }
        public Status Status { get; set; }
        public DateTime At { get; set; }
        public UserID UserID { get; set; }
        public string UserName { get; set; }
        public string Message { get; set; }
        public FileOperation Operation { get; set; }
        public long FileID { get; set; }
        public string FileName { get; set; }
        public long FileRevision { get; set; }

        /// <summary>
        /// A repeated id replaces the earlier factory instead of throwing.
        /// </summary>
        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            // The message names the unknown id. A null id makes TryGetValue throw
            // ArgumentNullException instead.
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface NotificationWithFileRevision.");
            return ctor();
        }
    }

    public class NotificationWithFileRevisionStruct_JsonNetConverter : JsonNetConverter<NotificationWithFileRevisionStruct>
    {
        public override void WriteJson(JsonWriter writer, NotificationWithFileRevisionStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // Enums are written by member name, which the From helpers in ReadJson turn back into
            // values.
            writer.WritePropertyName("class"); writer.WriteValue(v.Class.ToString());
            writer.WritePropertyName("status"); writer.WriteValue(v.Status.ToString());
            // A Utc value is formatted with TsuDefault, and a Local or Unspecified value with
            // TszDefault.
            writer.WritePropertyName("at"); writer.WriteValue(v.At.ToString(v.At.Kind == DateTimeKind.Utc ? JsonNetTimeFormats.TsuDefault : JsonNetTimeFormats.TszDefault));
            // UserID is handed to the serializer, so its own JSON handling decides its shape.
            writer.WritePropertyName("userID"); serializer.Serialize(writer, v.UserID);
            writer.WritePropertyName("userName"); writer.WriteValue(v.UserName);
            writer.WritePropertyName("message"); writer.WriteValue(v.Message);
            writer.WritePropertyName("operation"); writer.WriteValue(v.Operation.ToString());
            writer.WritePropertyName("fileID"); writer.WriteValue(v.FileID);
            writer.WritePropertyName("fileName"); writer.WriteValue(v.FileName);
            writer.WritePropertyName("fileRevision"); writer.WriteValue(v.FileRevision);
            writer.WriteEndObject();
        }

        public override NotificationWithFileRevisionStruct ReadJson(JsonReader reader, Type objectType, NotificationWithFileRevisionStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Every key is required: a missing one yields a null token and the call throws.
            // Arguments follow the constructor's parameter order, which matches the order
            // WriteJson uses, so a new field must be added in WriteJson, here and in the
            // constructor together.
            return new NotificationWithFileRevisionStruct(ClassHelpers.From(jo["class"].Value<string>()), StatusHelpers.From(jo["status"].Value<string>()), DateTime.ParseExact(jo["at"].Value<string>(), JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None), jo["userID"].ToObject<UserID>(serializer), jo["userName"].Value<string>(), jo["message"].Value<string>(), FileOperationHelpers.From(jo["operation"].Value<string>()), jo["fileID"].Value<long>(), jo["fileName"].Value<string>(), jo["fileRevision"].Value<long>());
        }
    }
}
