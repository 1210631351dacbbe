/*
 * Request payload for the put call, pairing an app identifier with an AppEntityUpload to store.
 * The client wraps its Put arguments in one. The converter writes appID as a string and hands the
 * upload to the surrounding serializer. The dispatcher unmarshals it back and passes AppID and
 * Upload on to the server's Put.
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
        /// Json.NET routes this type through InPut_JsonNetConverter, which fixes the wire names
        /// appID and upload.
        /// </summary>
        [JsonConverter(typeof(InPut_JsonNetConverter))]
        public class InPut
        {
            
            public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.analytics.AnalyticsEventsMapperService";
            public static readonly string RTTI_CLASSNAME = "InPut";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.analytics.AnalyticsEventsMapperService.InPut";
            
            public InPut() {}
            public InPut(
              Net.Sylerex.Octopus.Apps.AppID appID,
              Net.Sylerex.Octopus.Apps.AppEntityUpload upload)
            {
                this.AppID = appID;
                this.Upload = upload;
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
            
            /// <summary>
            /// The upload is a nested object rather than a scalar, so the converter delegates it to
            /// the serializer instead of writing it by hand.
            /// </summary>
            public Net.Sylerex.Octopus.Apps.AppEntityUpload Upload {
                get; set;
            }
        }
        
        public class InPut_JsonNetConverter : JsonNetConverter<InPut>
        {
            public override void WriteJson(JsonWriter writer, InPut v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("appID");
                writer.WriteValue(v.AppID.ToString());
                writer.WritePropertyName("upload");
                // Serializing through the caller's serializer means any converters and settings it
                // holds for AppEntityUpload apply here too, with the result nested as the value of
                // upload.
                serializer.Serialize(writer, v.Upload);
                writer.WriteEndObject();
            }
            
            public override InPut ReadJson(JsonReader reader, Type objectType, InPut existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject obj = JObject.Load(reader);
                // The upload subtree gets its own reader, created from the loaded token, and is
                // deserialized by the same serializer, mirroring WriteJson. appID is then parsed
                // by AppID.From from the string form that WriteJson produced.
                Net.Sylerex.Octopus.Apps.AppEntityUpload upload = serializer.Deserialize<Net.Sylerex.Octopus.Apps.AppEntityUpload>(obj["upload"].CreateReader());
                return new InPut(Net.Sylerex.Octopus.Apps.AppID.From(obj["appID"].Value<string>()), upload);
            }
        }
    }
}
