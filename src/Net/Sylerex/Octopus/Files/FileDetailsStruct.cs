/*
 * Holds the plain form of FileDetails (name, meta and tags) and a registry that maps full class
 * names to factories for every FileDetails class in the assembly. The static constructor fills the
 * registry by reflection before any static member is used. FileDetails_JsonNetConverter passes the
 * name it reads to CreateInstance to get an empty object of the right class.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Files
{
    [JsonConverter(typeof(FileDetailsStruct_JsonNetConverter))]
    public class FileDetailsStruct : FileDetails, IRTTI
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.files.FileDetails";
        public static readonly string RTTI_CLASSNAME = "Struct";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.files.FileDetails.Struct";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// Shared by Register and CreateInstance; its keys are full class names such as
        /// "net.sylerex.octopus.files.FileDetails.Struct".
        /// </summary>
        private static readonly Dictionary<string, Func<object>> __ctors = new Dictionary<string, Func<object>>();

        /// <summary>
        /// Registers every class of this assembly that implements FileDetails and names itself in RTTI_FULLCLASSNAME.
        /// </summary>
        static FileDetailsStruct()
        {
            foreach (var tp in typeof(FileDetails).Assembly.GetTypes())
            {
                // Only non-interface types assignable to FileDetails are checked, and only a
                // public field named RTTI_FULLCLASSNAME counts; a type without one is left out
                // silently.
                var field = typeof(FileDetails).IsAssignableFrom(tp) && !tp.IsInterface ? tp.GetField("RTTI_FULLCLASSNAME") : null;
                // The field is read with a null target, so it must be static; each lambda captures
                // its own tp, so each factory builds its own type.
                if (field != null) Register((string)field.GetValue(null), () => Activator.CreateInstance(tp));
            }
        }

        /// <summary>
        /// The default constructor starts with an empty tag list, so Tags is non-null unless it is
        /// replaced.
        /// </summary>
        public FileDetailsStruct() { Tags = new List<Tag>(); }
        public FileDetailsStruct(string name, string meta, List<Tag> tags) { Name = name; Meta = meta; Tags = tags; }

        public string Name { get; set; }
        public string Meta { get; set; }
        public List<Tag> Tags { get; set; }

        /// <summary>
        /// A second Register call for the same id replaces the first factory.
        /// </summary>
        public static void Register(string id, Func<object> ctor) { __ctors[id] = ctor; }

        public static object CreateInstance(string id)
        {
            Func<object> ctor;
            if (!__ctors.TryGetValue(id, out ctor)) throw new Exception("Unknown class name: " + id + " for interface FileDetails.");
            return ctor();
        }
    }

    public class FileDetailsStruct_JsonNetConverter : JsonNetConverter<FileDetailsStruct>
    {
        public override void WriteJson(JsonWriter writer, FileDetailsStruct v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("name"); writer.WriteValue(v.Name);
            writer.WritePropertyName("meta"); writer.WriteValue(v.Meta);
            writer.WritePropertyName("tags"); serializer.Serialize(writer, v.Tags);
            writer.WriteEndObject();
        }

        public override FileDetailsStruct ReadJson(JsonReader reader, Type objectType, FileDetailsStruct existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            return new FileDetailsStruct(jo["name"].Value<string>(), jo["meta"].Value<string>(), jo["tags"].ToObject<List<Tag>>(serializer));
        }
    }
}
