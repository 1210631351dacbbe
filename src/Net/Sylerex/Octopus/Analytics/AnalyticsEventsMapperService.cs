/*
 * Request payload for the get call, carrying an app identifier and a flag named
 * lastVersionContent. All request and result types of AnalyticsEventsMapperService are nested in
 * this static partial class, whose parts are spread over several files. The client fills an InGet
 * from its Get arguments. The dispatcher unmarshals it again and passes AppID and
 * LastVersionContent on to the server's Get.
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
        /// The attribute makes Json.NET use InGet_JsonNetConverter, which defines the wire names
        /// appID and lastVersionContent.
        /// </summary>
        [JsonConverter(typeof(InGet_JsonNetConverter))]
        public class InGet
        {
            
            /// <summary>
            /// These strings are returned by the three Get...Name methods; the full name is the
            /// package, a dot, then the class name.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics.AnalyticsEventsMapperService";
            public static readonly string RTTI_CLASSNAME = "InGet";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.AnalyticsEventsMapperService.InGet";
            
            /// <summary>
            /// The parameterless constructor leaves AppID at its default and LastVersionContent
            /// false.
            /// </summary>
            public InGet() {}
            public InGet(
              Net.Sylerex.Octopus.Apps.AppID appID,
              bool lastVersionContent)
            {
                this.AppID = appID;
                this.LastVersionContent = lastVersionContent;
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
            
            public bool LastVersionContent {
                get; set;
            }
        }
        
        public class InGet_JsonNetConverter : JsonNetConverter<InGet>
        {
            public override void WriteJson(JsonWriter writer, InGet v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("appID");
                writer.WriteValue(v.AppID.ToString());
                writer.WritePropertyName("lastVersionContent");
                // The flag is written as a JSON true or false literal and read back with
                // Value<bool>.
                writer.WriteValue(v.LastVersionContent);
                writer.WriteEndObject();
            }
            
            public override InGet ReadJson(JsonReader reader, Type objectType, InGet existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject obj = JObject.Load(reader);
                // AppID travels as its ToString form and is rebuilt with AppID.From, so those must
                // round-trip. Properties are found by name, so their order is irrelevant.
                return new InGet(Net.Sylerex.Octopus.Apps.AppID.From(obj["appID"].Value<string>()), obj["lastVersionContent"].Value<bool>());
            }
        }
    }
}
