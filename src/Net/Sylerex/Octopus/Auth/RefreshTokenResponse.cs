/*
 * Carries a single string, Access, as the response to a token refresh, together with a Json.NET
 * converter that reads and writes it as an object with one "access" property.
 */
using System;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Bson;
// Namespace imports
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Auth
{
    [JsonConverter(typeof(RefreshTokenResponse_JsonNetConverter))]
    public class RefreshTokenResponse
    {
        /// <summary>
        /// This is a top-level type, unlike the nested PermsService types, so the package has no
        /// service name in it: "net.sylerex.octopus.auth" + "." + "RefreshTokenResponse".
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.octopus.auth";
        public static readonly string RTTI_CLASSNAME = "RefreshTokenResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.octopus.auth.RefreshTokenResponse";


        public RefreshTokenResponse() 
        { }

        public RefreshTokenResponse(string access)
        {
            this.Access = access;
        }


        public string GetPackageName() => RTTI_PACKAGE;

        public string GetClassName() => RTTI_CLASSNAME;

        public string GetFullClassName() => RTTI_FULLCLASSNAME;

        public string Access
        {
            get;
            set;
        }

    }

    public class RefreshTokenResponse_JsonNetConverter : JsonNetConverter<RefreshTokenResponse>
    {
        public RefreshTokenResponse_JsonNetConverter()
        { }

        /// <summary>
        /// Writes {"access": "..."}; a null Access is written as JSON null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, RefreshTokenResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("access");
            writer.WriteValue(v.Access);

            writer.WriteEndObject();
        }

        public override RefreshTokenResponse ReadJson(JsonReader reader, Type objectType, RefreshTokenResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject obj = JObject.Load(reader);

            // The key lookup is exact and case-sensitive; a JSON null value yields a null Access.
            return new RefreshTokenResponse(obj["access"].Value<string>());
        }
    }
}
