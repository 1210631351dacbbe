/*
 * Response DTO wrapping the AliasIdLink results of an alias lookup, serialized by its converter as
 * an object with a single "all" array.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Fingerprint
{
    [JsonConverter(typeof(ResolvedAliasesResponse_JsonNetConverter))]
    public class ResolvedAliasesResponse
    {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.fingerprint";
        public static readonly string RTTI_CLASSNAME = "ResolvedAliasesResponse";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.fingerprint.ResolvedAliasesResponse";

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        /// <summary>
        /// The default constructor starts with an empty list. The list constructor keeps the
        /// reference it is given, which may be null.
        /// </summary>
        public ResolvedAliasesResponse() { All = new List<AliasIdLink>(); }
        public ResolvedAliasesResponse(List<AliasIdLink> all) { All = all; }

        public List<AliasIdLink> All { get; set; }
    }

    public class ResolvedAliasesResponse_JsonNetConverter : JsonNetConverter<ResolvedAliasesResponse>
    {
        public override void WriteJson(JsonWriter writer, ResolvedAliasesResponse v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            // A null All is written as JSON null by the serializer.
            writer.WritePropertyName("all"); serializer.Serialize(writer, v.All);
            writer.WriteEndObject();
        }

        public override ResolvedAliasesResponse ReadJson(JsonReader reader, Type objectType, ResolvedAliasesResponse existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // An explicit "all": null produces a null All, not an empty list. A missing key makes
            // jo["all"] null, so the ToObject call throws.
            return new ResolvedAliasesResponse(jo["all"].ToObject<List<AliasIdLink>>(serializer));
        }
    }
}
