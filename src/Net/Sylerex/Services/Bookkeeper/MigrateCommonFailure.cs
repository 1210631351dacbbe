/*
 * Defines a failure marker with no fields, which travels as an empty JSON object.
 */
#pragma warning disable 219, 162

namespace Net.Sylerex.Services.Bookkeeper
{
    using System;
    
    using IRT;
    using IRT.Marshaller;
    
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    
    
    [JsonConverter(typeof(MigrateCommonFailure_JsonNetConverter))]
    public class MigrateCommonFailure
    {
        public readonly static string RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public readonly static string RTTI_CLASSNAME = "MigrateCommonFailure";
        public readonly static string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.MigrateCommonFailure";
        
        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
    }
    public class MigrateCommonFailure_JsonNetConverter : JsonNetConverter<MigrateCommonFailure>
    {
        public MigrateCommonFailure_JsonNetConverter() { }
        
        /// <summary>
        /// Always writes {}, since the class carries no data beyond its RTTI names.
        /// </summary>
        public override void WriteJson(JsonWriter writer, MigrateCommonFailure v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WriteEndObject();
        }
        
        /// <summary>
        /// Skip consumes the current token and any children, leaving the reader past this value for
        /// the caller. The content is ignored, and a new instance is returned each time.
        /// </summary>
        public override MigrateCommonFailure ReadJson(JsonReader reader, Type objectType, MigrateCommonFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            reader.Skip();
            return new MigrateCommonFailure();
        }
    }
}
