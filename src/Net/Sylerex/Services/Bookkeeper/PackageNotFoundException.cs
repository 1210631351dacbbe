/*
 * A field-less class with no base type besides object, so it cannot be thrown. It is used as a
 * marker value whose JSON form is the empty object {}. The converter writes only an empty object.
 * On reading it skips the current token with all its children and returns a new instance, so any
 * content in the incoming JSON is ignored. The getters return the fixed names from the RTTI
 * constants.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    ///  PackageNotFoundException
    /// </summary>
    [JsonConverter(typeof(PackageNotFoundException_JsonNetConverter))]
    public class PackageNotFoundException
    {
        public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly System.String RTTI_CLASSNAME = "PackageNotFoundException";
        public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.PackageNotFoundException";

        public PackageNotFoundException() : base()
        {

        }

        public System.String GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public System.String GetClassName()
        {
            return RTTI_CLASSNAME;
        }

        public System.String GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }
    }

    /// <summary>
    ///  PackageNotFoundException_JsonNetConverter
    /// </summary>
    public class PackageNotFoundException_JsonNetConverter : IRT.Marshaller.JsonNetConverter<PackageNotFoundException>
    {

        public PackageNotFoundException_JsonNetConverter() : base()
        {

        }

        public override void WriteJson(JsonWriter writer, PackageNotFoundException v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();

        }

        public override PackageNotFoundException ReadJson(JsonReader reader, Type objectType, PackageNotFoundException existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Skip consumes the entire incoming value, nested tokens included, and leaves the
            // reader after it as the serializer expects.
            reader.Skip();

            return new PackageNotFoundException();
        }
    }
}
