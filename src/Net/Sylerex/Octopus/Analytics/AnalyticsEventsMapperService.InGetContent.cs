/*
 * Request payload for the getContent call of AnalyticsEventsMapperService, carrying an app
 * identifier and a numeric version. The client builds one from its GetContent arguments. The
 * attached converter turns it into a two-property JSON object. The dispatcher unmarshals it again
 * and passes AppID and Version on to the server's GetContent.
 */
namespace Net.Sylerex.Octopus.Analytics
{
    using System;
    using IRT;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using IRT.Marshaller;

    public static partial class AnalyticsEventsMapperService
    {
        /// <summary>
        /// The attribute makes Json.NET use InGetContent_JsonNetConverter for this type, so the
        /// wire names appID and version come from that converter rather than from the C# property
        /// names.
        /// </summary>
        [JsonConverter(typeof(InGetContent_JsonNetConverter))]
        public class InGetContent
        {
            
            /// <summary>
            /// These strings back GetPackageName, GetClassName and GetFullClassName; the full name
            /// is the package, a dot, then the class name.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics.AnalyticsEventsMapperService";
            public static readonly string RTTI_CLASSNAME = "InGetContent";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.AnalyticsEventsMapperService.InGetContent";
            
            /// <summary>
            /// The parameterless constructor leaves AppID at its default and Version at 0 until the
            /// setters are used.
            /// </summary>
            public InGetContent() {}
            public InGetContent(
              Net.Sylerex.Octopus.Apps.AppID appID,
              long version)
            {
                this.AppID = appID;
                this.Version = version;
            }
            public string GetPackageName()
            {
                return RTTI_PACKAGE;
            }
            
            public string GetClassName()
            {
                return RTTI_CLASSNAME;
            }
            
            public string GetFullClassName()
            {
                return RTTI_FULLCLASSNAME;
            }
            
            public Net.Sylerex.Octopus.Apps.AppID AppID {
                get; set;
            }
            
            public long Version {
                get; set;
            }
        }
        
        public class InGetContent_JsonNetConverter : JsonNetConverter<InGetContent>
        {
            public override void WriteJson(JsonWriter writer, InGetContent v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("appID");
                // AppID goes out as its string form and ReadJson rebuilds it with AppID.From, so
                // those two must round-trip for a request to arrive intact.
                writer.WriteValue(v.AppID.ToString());
                writer.WritePropertyName("version");
                writer.WriteValue(v.Version);
                writer.WriteEndObject();
            }
            
            public override InGetContent ReadJson(JsonReader reader, Type objectType, InGetContent existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // The whole object is loaded first and the properties are then looked up by name,
                // so their order in the incoming JSON does not matter.
                JObject obj = JObject.Load(reader);
                return new InGetContent(Net.Sylerex.Octopus.Apps.AppID.From(obj["appID"].Value<string>()), obj["version"].Value<long>());
            }
        }
    }
}
