using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    public class PackageContent_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PackageContent>
    {
        public PackageContent_JsonNetConverter() : base()
        {

        }

        /// <summary>
        /// The value is wrapped in a one-key object named by its full class name, e.g.
        /// {"net.sylerex.services.bookkeeper.PackageContent.Struct": {...}}. ReadJson uses that key
        /// to pick the type.
        /// </summary>
        public override void WriteJson(JsonWriter writer, PackageContent value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(value.GetFullClassName());
            serializer.Serialize(writer, value);
            writer.WriteEndObject();

        }

        public override PackageContent ReadJson(JsonReader reader, Type objectType, PackageContent existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jObject = JObject.Load(reader);

            // Only the first property is used. An empty object makes First throw.
            var jProp = jObject.Properties().First();
            // Looks up the type key in the registry kept by PackageContentStruct.
            var val = PackageContentStruct.CreateInstance(jProp.Name);
            serializer.Populate(jProp.Value.CreateReader(), val);

            return (PackageContent) val;
        }
    }
}
