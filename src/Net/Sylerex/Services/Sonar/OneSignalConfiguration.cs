/*
 * Holds the two settings for a OneSignal integration, a REST API token and an app id, and fixes
 * their JSON form through a Json.NET converter. Both values are written as strings. The Guid goes
 * out through ToString(), which gives the default hyphenated 32-hex-digit form, and reading parses
 * it back with the Guid constructor.
 */
using UnityEngine;

using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using IRT;
using IRT.Marshaller;

namespace Net.Sylerex.Services.Sonar
{
        [JsonConverter(typeof(OneSignalConfiguration_JsonNetConverter))]
        public class OneSignalConfiguration
        {
            public OneSignalConfiguration () { }
            public OneSignalConfiguration(string restApiToken, Guid appId)
            {
                this.RestApiToken = restApiToken;
                this.AppId = appId;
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

            public string RestApiToken {get;set;}
            public Guid AppId {get;set;}

            /// <summary>
            /// The package here is the namespace path alone, with no service name appended, unlike
            /// the request types that are nested in a service class.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.sonar";
            public static readonly string RTTI_CLASSNAME = "OneSignalConfiguration";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.sonar.OneSignalConfiguration";
        }
        public class OneSignalConfiguration_JsonNetConverter : JsonNetConverter<OneSignalConfiguration>
        {
            public override void WriteJson(JsonWriter writer, OneSignalConfiguration v, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                                                                  writer.WritePropertyName("restApiToken");
                                                                      writer.WriteValue(v.RestApiToken);
                                                                      writer.WritePropertyName("appId");
                                                                      writer.WriteValue(v.AppId.ToString());
                                                              writer.WriteEndObject();
            }
            public override OneSignalConfiguration ReadJson(JsonReader reader, Type objectType, OneSignalConfiguration existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var jobject = JObject.Load(reader);
                // A malformed appId string makes the Guid constructor throw FormatException; the
                // token is taken as-is with no check.
                return new OneSignalConfiguration(jobject["restApiToken"].Value<string>(),new Guid(jobject["appId"].Value<string>()));
            }
        }
}
