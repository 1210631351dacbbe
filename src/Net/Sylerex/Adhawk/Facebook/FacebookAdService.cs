/*
 * Defines the request envelopes for five remote calls of an ad service: create, fetch by id,
 * update, get all and delete by id. Each envelope holds credentials plus an id, ad data or both,
 * and reports fixed package, class and full class names. A paired converter does all of its JSON
 * work. WriteJson emits a flat object with fixed camelCase keys: nested objects go through the
 * serializer, and ids are written as raw strings. ReadJson loads the object whole and rebuilds the
 * envelope through its full constructor.
 */
using System;
using System.Collections.Generic;
using IRT.Marshaller;
using IRT.Transport.Client;
using IRT;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Adhawk.Facebook
{
    #region Wire structures



    /// <summary>
    /// Holds one request envelope per remote method; each envelope's converter fixes the JSON keys
    /// that both ends must use.
    /// </summary>
    public static class FacebookAdService {
        /// <summary>
        /// With this attribute Newtonsoft always goes through the custom converter for InCreate, so
        /// any property-level JSON attributes added to the class would be ignored.
        /// </summary>
        [JsonConverter(typeof(InCreate_JsonNetConverter))]
        public class InCreate {
            /// <summary>
            /// Leaves Creds and Data null; the converter never uses this constructor, since it
            /// builds through the two-argument one.
            /// </summary>
            public InCreate() { }
            /// <summary>
            /// Stores both arguments as given, nulls included, with no checks.
            /// </summary>
            public InCreate(FacebookCresdData creds, FacebookAdData data) {
                this.Creds = creds;
                this.Data = data;
            }
            /// <summary>
            /// The full name is the package plus "." plus the class name, e.g.
            /// "net.sylerex.adhawk.facebook.FacebookAdService" + ".InCreate"; keep all three in
            /// step if one changes.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook.FacebookAdService";
            public static readonly string RTTI_CLASSNAME = "InCreate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookAdService.InCreate";

            /// <summary>
            /// These getters read only static fields, so every InCreate reports the same names
            /// whatever its Creds and Data hold.
            /// </summary>
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            /// <summary>
            /// Creds goes through serializer.Serialize on writing and serializer.Deserialize on
            /// reading, so any converter the serializer has for FacebookCresdData applies.
            /// </summary>
            public FacebookCresdData Creds { get; set; }
            public FacebookAdData Data { get; set; }
        }

        /// <summary>
        /// Writes the camelCase keys "creds" and "data"; ReadJson looks up the same literals, so
        /// renaming a key means changing both methods and the peer.
        /// </summary>
        public class InCreate_JsonNetConverter : JsonNetConverter<InCreate> {
            /// <summary>
            /// Keys are written in the fixed order creds, then data. A null Creds or Data is
            /// written as JSON null, which ReadJson accepts.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InCreate v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("creds"); serializer.Serialize(writer, v.Creds);
                writer.WritePropertyName("data"); serializer.Serialize(writer, v.Data);
                writer.WriteEndObject();
            }
            public override InCreate ReadJson(JsonReader reader, Type objectType, InCreate existingValue, bool hasExistingValue, JsonSerializer serializer) {
                // Loading into a JObject makes incoming key order irrelevant, and keys other than
                // those read below are ignored.
                var obj = JObject.Load(reader);

                // Every key is required: a missing "creds" makes the indexer return null and
                // CreateReader throws, while an explicit JSON null deserializes to a null Creds.
                var Creds = serializer.Deserialize<FacebookCresdData>(obj["creds"].CreateReader());
// "data" is looked up exactly like "creds", so the same required-key rule applies to it.
var Data = serializer.Deserialize<FacebookAdData>(obj["data"].CreateReader());
                // A fresh envelope is built each time; existingValue and hasExistingValue are
                // ignored, so an existing instance is never populated.
                return new InCreate(Creds, Data);
            }
        }


        /// <summary>
        /// Fetch request: credentials plus a string id, with no ad data.
        /// </summary>
        [JsonConverter(typeof(InFetchById_JsonNetConverter))]
        public class InFetchById {
            public InFetchById() { }
            public InFetchById(FacebookCresdData creds, string id) {
                this.Creds = creds;
                this.Id = id;
            }
            public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook.FacebookAdService";
            public static readonly string RTTI_CLASSNAME = "InFetchById";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookAdService.InFetchById";

            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            /// <summary>
            /// Id is a plain string, written directly rather than through the serializer.
            /// </summary>
            public FacebookCresdData Creds { get; set; }
            public string Id { get; set; }
        }

        public class InFetchById_JsonNetConverter : JsonNetConverter<InFetchById> {
            /// <summary>
            /// Id goes through writer.WriteValue, not serializer.Serialize, so string converters in
            /// the serializer's settings never touch it.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InFetchById v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("creds"); serializer.Serialize(writer, v.Creds);
                // A null Id is written as JSON null and read back as null by Value<string>, so
                // null survives the round trip.
                writer.WritePropertyName("id"); writer.WriteValue(v.Id);
                writer.WriteEndObject();
            }
            public override InFetchById ReadJson(JsonReader reader, Type objectType, InFetchById existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var obj = JObject.Load(reader);

                // Credentials are read the same way as in InCreate, so a missing "creds" key
                // throws here.
                var Creds = serializer.Deserialize<FacebookCresdData>(obj["creds"].CreateReader());
// A missing "id" key throws here instead of yielding null.
var Id = obj["id"].Value<string>();
                // The id is passed on unchecked: an empty string or JSON null becomes the
                // envelope's Id as it is.
                return new InFetchById(Creds, Id);
            }
        }


        /// <summary>
        /// Update request: credentials, the id of the target ad and the replacement ad data, all
        /// three carried together.
        /// </summary>
        [JsonConverter(typeof(InUpdate_JsonNetConverter))]
        public class InUpdate {
            public InUpdate() { }
            public InUpdate(FacebookCresdData creds, string id, FacebookAdData data) {
                this.Creds = creds;
                this.Id = id;
                this.Data = data;
            }
            public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook.FacebookAdService";
            public static readonly string RTTI_CLASSNAME = "InUpdate";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookAdService.InUpdate";

            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public FacebookCresdData Creds { get; set; }
            public string Id { get; set; }
            /// <summary>
            /// Data holds the full new ad, serialized like InCreate.Data.
            /// </summary>
            public FacebookAdData Data { get; set; }
        }

        public class InUpdate_JsonNetConverter : JsonNetConverter<InUpdate> {
            /// <summary>
            /// Keys are written in the order creds, id, data, combining the InCreate and
            /// InFetchById shapes.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InUpdate v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("creds"); serializer.Serialize(writer, v.Creds);
                writer.WritePropertyName("id"); writer.WriteValue(v.Id);
                writer.WritePropertyName("data"); serializer.Serialize(writer, v.Data);
                writer.WriteEndObject();
            }
            public override InUpdate ReadJson(JsonReader reader, Type objectType, InUpdate existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var obj = JObject.Load(reader);

                // Read order need not match write order because each value is looked up by key.
                var Creds = serializer.Deserialize<FacebookCresdData>(obj["creds"].CreateReader());
// The id is read just as in InFetchById, so a missing "id" key throws and an explicit null yields
// a null Id.
var Id = obj["id"].Value<string>();
// "data" is required here too, so an update without it fails to deserialize rather than producing
// a null Data.
var Data = serializer.Deserialize<FacebookAdData>(obj["data"].CreateReader());
                // The three values go to the full constructor in its parameter order, which
                // differs from no key order on the wire.
                return new InUpdate(Creds, Id, Data);
            }
        }


        /// <summary>
        /// Same wire shape as InCreate: credentials plus a full FacebookAdData, under keys
        /// "creds" and "data".
        /// </summary>
        [JsonConverter(typeof(InGetAll_JsonNetConverter))]
        public class InGetAll {
            public InGetAll() { }
            public InGetAll(FacebookCresdData creds, FacebookAdData data) {
                this.Creds = creds;
                this.Data = data;
            }
            public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook.FacebookAdService";
            public static readonly string RTTI_CLASSNAME = "InGetAll";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookAdService.InGetAll";

            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            /// <summary>
            /// Like InCreate, both properties are nested objects; InGetAll has no id field.
            /// </summary>
            public FacebookCresdData Creds { get; set; }
            public FacebookAdData Data { get; set; }
        }

        public class InGetAll_JsonNetConverter : JsonNetConverter<InGetAll> {
            /// <summary>
            /// The body matches InCreate_JsonNetConverter.WriteJson key for key; only the envelope
            /// type differs.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InGetAll v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("creds"); serializer.Serialize(writer, v.Creds);
                writer.WritePropertyName("data"); serializer.Serialize(writer, v.Data);
                writer.WriteEndObject();
            }
            /// <summary>
            /// Rebuilds through the two-argument constructor, with "creds" and "data" both required
            /// as in InCreate.
            /// </summary>
            public override InGetAll ReadJson(JsonReader reader, Type objectType, InGetAll existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var obj = JObject.Load(reader);

                var Creds = serializer.Deserialize<FacebookCresdData>(obj["creds"].CreateReader());
var Data = serializer.Deserialize<FacebookAdData>(obj["data"].CreateReader());
                return new InGetAll(Creds, Data);
            }
        }


        /// <summary>
        /// Delete request: same wire shape as InFetchById, credentials plus a string id under
        /// "creds" and "id".
        /// </summary>
        [JsonConverter(typeof(InDeleteById_JsonNetConverter))]
        public class InDeleteById {
            public InDeleteById() { }
            public InDeleteById(FacebookCresdData creds, string id) {
                this.Creds = creds;
                this.Id = id;
            }
            public static readonly string RTTI_PACKAGE = "net.sylerex.adhawk.facebook.FacebookAdService";
            public static readonly string RTTI_CLASSNAME = "InDeleteById";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.adhawk.facebook.FacebookAdService.InDeleteById";

            /// <summary>
            /// As with the other envelopes, the names returned are the static RTTI strings,
            /// identical for every instance.
            /// </summary>
            public string GetPackageName() { return RTTI_PACKAGE; }
            public string GetClassName() { return RTTI_CLASSNAME; }
            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }
            public FacebookCresdData Creds { get; set; }
            public string Id { get; set; }
        }

        public class InDeleteById_JsonNetConverter : JsonNetConverter<InDeleteById> {
            /// <summary>
            /// Writes exactly two keys, so JSON from this converter carries no ad data.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InDeleteById v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("creds"); serializer.Serialize(writer, v.Creds);
                // A null Id is written as JSON null, as in InFetchById.
                writer.WritePropertyName("id"); writer.WriteValue(v.Id);
                writer.WriteEndObject();
            }
            public override InDeleteById ReadJson(JsonReader reader, Type objectType, InDeleteById existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var obj = JObject.Load(reader);

                // A missing or absent "creds" key makes CreateReader throw, as in every other
                // envelope here.
                var Creds = serializer.Deserialize<FacebookCresdData>(obj["creds"].CreateReader());
// Read with Value<string>, so an explicit JSON null gives a null Id and a missing key throws.
var Id = obj["id"].Value<string>();
                // The result is a new InDeleteById; any keys beyond "creds" and "id" in the
                // incoming object are dropped.
                return new InDeleteById(Creds, Id);
            }
        }
    }
    #endregion
}
