/*
 * Defines the request and response messages for four score operations (fetch scores, list
 * postfixes, update metadata, update a score) and the Json.NET converters that give each a fixed
 * JSON shape. Each In class is a plain mutable record. Its converter always writes the required
 * fields and leaves out null optional fields. On read, it treats a missing key and a JSON null
 * alike. Each Out class is a closed two-case union: callers branch on it with a visitor, and its
 * converter encodes the case as the single property name of a JSON object. Every converter hands
 * nested payload types back to the serializer, so their shape is decided by their own handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Clerk {
    /// <summary>
    /// Holds no state and no methods of its own; every member is a nested type, so callers address
    /// them as ScoreService.InFetchScores, ScoreService.OutUpdateScore and so on.
    /// </summary>
    public static class ScoreService {
        /// <summary>
        /// The attribute makes Json.NET use InFetchScores_JsonNetConverter for this type wherever
        /// it appears, even nested in another object, so the JSON keys are the converter's
        /// camelCase literals, not these property names.
        /// </summary>
        [JsonConverter(typeof(InFetchScores_JsonNetConverter))]
        public class InFetchScores {
            /// <summary>
            /// Leaves every property at its default; ReadJson never calls this constructor and
            /// always builds through the five-argument one.
            /// </summary>
            public InFetchScores() { }
            /// <summary>
            /// Stores the arguments as given without checks; ordering, bucketId and limit may be
            /// null, and WriteJson then leaves their keys out.
            /// </summary>
            public InFetchScores(AppId appId, ClientLadderId ladderId, Ordering? ordering, String bucketId, OffsetLimit limit) {
                this.AppId = appId;
                this.LadderId = ladderId;
                this.Ordering = ordering;
                this.BucketId = bucketId;
                this.Limit = limit;
            }

            /// <summary>
            /// The three Get...Name methods return the static RTTI strings, so a caller can read
            /// the type's dotted identity from an instance.
            /// </summary>
            public string GetPackageName() { return RTTI_PACKAGE; }

            public string GetClassName() { return RTTI_CLASSNAME; }

            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            public AppId AppId { get; set; }

            public ClientLadderId LadderId { get; set; }

            public Ordering? Ordering { get; set; }

            public String BucketId { get; set; }

            public OffsetLimit Limit { get; set; }

            /// <summary>
            /// RTTI_FULLCLASSNAME is RTTI_PACKAGE, a dot and RTTI_CLASSNAME:
            /// "net.sylerex.services.clerk.ScoreService" + "." + "InFetchScores" gives the value
            /// two lines down; keep the three in step if one changes.
            /// </summary>
            public static readonly String RTTI_PACKAGE = "net.sylerex.services.clerk.ScoreService";
            public static readonly String RTTI_CLASSNAME = "InFetchScores";
            public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.ScoreService.InFetchScores";
        }


        public class InFetchScores_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InFetchScores> {
            /// <summary>
            /// Writes keys in a fixed order: appId, ladderId, then the optional ordering, bucketId
            /// and limit. AppId becomes a bare string, while LadderId and Limit go back through the
            /// serializer so their own handling decides their shape. For example, with Ordering and
            /// BucketId null and Limit set, the object has only the keys appId, ladderId and limit.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InFetchScores v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("appId");
                // If AppId is null this ToString call throws; ReadJson reverses the string with
                // AppId.From, so the two must agree for a round trip.
                writer.WriteValue(v.AppId.ToString());
                writer.WritePropertyName("ladderId");
                serializer.Serialize(writer, v.LadderId);
                // Ordering is nullable, so HasValue decides whether the key appears; its text
                // comes from ToString and must be something OrderingHelpers.From accepts when read
                // back.
                if (v.Ordering.HasValue) {writer.WritePropertyName("ordering");
                writer.WriteValue(v.Ordering.Value.ToString());
                }
                if (v.BucketId != null) {
                    writer.WritePropertyName("bucketId");
                    writer.WriteValue(v.BucketId);
                }
                if (v.Limit != null) {
                    writer.WritePropertyName("limit");
                    serializer.Serialize(writer, v.Limit);
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Loads the whole object into a JObject first, so keys are found by name in any order,
            /// not only the order WriteJson uses. ladderId is required: without it obj["ladderId"]
            /// is null and CreateReader throws NullReferenceException. A missing appId gives a null
            /// string to AppId.From. The three optional keys each end up null when absent or JSON
            /// null.
            /// </summary>
            public override InFetchScores ReadJson(JsonReader reader, Type objectType, InFetchScores existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);
                ClientLadderId ladderId = serializer.Deserialize<ClientLadderId>(obj["ladderId"].CreateReader());
                Ordering? ordering = null;
                // Both checks are needed: the indexer returns null for an absent key, but an
                // explicit JSON null is a token of type Null that would otherwise reach
                // OrderingHelpers.From.
                if (obj["ordering"] != null && obj["ordering"].Type != JTokenType.Null) {
                    ordering = OrderingHelpers.From((string)obj["ordering"]);
                }
                string bucketId = null;
                if (obj["bucketId"] != null && obj["bucketId"].Type != JTokenType.Null) {
                    bucketId = (string)obj["bucketId"];
                }
                OffsetLimit limit = null;
                if (obj["limit"] != null && obj["limit"].Type != JTokenType.Null) {
                    limit = serializer.Deserialize<OffsetLimit>(obj["limit"].CreateReader());
                }
                // appId is the only field converted inside the constructor call, so an exception
                // from AppId.From comes after all other keys have been parsed.
                return new InFetchScores(AppId.From((string)obj["appId"]), ladderId, ordering, bucketId, limit);
            }
        }

        /// <summary>
        /// A fetch ends in exactly one of two cases: a rank response or a shared failure.
        /// </summary>
        [JsonConverter(typeof(OutFetchScores_JsonNetConverter))]
        public abstract class OutFetchScores {
            /// <summary>
            /// Wraps the namespace-level Net.Sylerex.Services.Clerk.FetchRankResponse; because the
            /// wrapper has the same simple name, the payload type is written fully qualified inside
            /// it.
            /// </summary>
            public sealed class FetchRankResponse : OutFetchScores {
                public FetchRankResponse(Net.Sylerex.Services.Clerk.FetchRankResponse value) {
                    Value = value;
                }
                public Net.Sylerex.Services.Clerk.FetchRankResponse Value { get; private set; }
                /// <summary>
                /// Double dispatch: inside this class, this has the wrapper's own type, so the
                /// matching Visit overload is chosen and the visitor gets the concrete case without
                /// a cast.
                /// </summary>
                public override void Visit(IOutFetchScoresVisitor visitor) { visitor.Visit(this); }
                /// <summary>
                /// The two explicit operators convert between wrapper and payload; unwrapping
                /// returns Value itself and wrapping allocates a new wrapper each time.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Clerk.FetchRankResponse(FetchRankResponse m) { return m.Value; }
                public static explicit operator FetchRankResponse(Net.Sylerex.Services.Clerk.FetchRankResponse m) { return new FetchRankResponse(m); }
            }
            public sealed class CommonFailure : OutFetchScores {
                public CommonFailure(Shared.CommonFailure value) {
                    Value = value;
                }
                public Shared.CommonFailure Value { get; private set; }
                public override void Visit(IOutFetchScoresVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Shared.CommonFailure(CommonFailure m) { return m.Value; }
                public static explicit operator CommonFailure(Shared.CommonFailure m) { return new CommonFailure(m); }
            }

            public abstract void Visit(IOutFetchScoresVisitor visitor);

            /// <summary>
            /// Private, so only the nested classes can derive; adding a case means a new nested
            /// class, a new visitor method and a branch in both converter methods.
            /// </summary>
            private OutFetchScores() { }


            /// <summary>
            /// Has one method per case, so any implementation must handle both outcomes to compile.
            /// </summary>
            public interface IOutFetchScoresVisitor {
                void Visit(FetchRankResponse visitor);
                void Visit(CommonFailure visitor);
            }


        }

        public class OutFetchScores_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutFetchScores> {
            /// <summary>
            /// Emits one object with exactly one key naming the case, e.g. a failure becomes
            /// {"CommonFailure": &lt;serialized Shared.CommonFailure&gt;}. Anything matching
            /// neither type test, a null value included since is yields false for null, reaches the
            /// last branch and throws.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutFetchScores al, JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutFetchScores.FetchRankResponse) {
                    writer.WritePropertyName("FetchRankResponse");
                    // Here FetchRankResponse names the namespace-level payload type, not the
                    // nested wrapper, because this converter is not nested inside OutFetchScores.
                    FetchRankResponse val = (al as OutFetchScores.FetchRankResponse).Value;
                    serializer.Serialize(writer, val);
                }
                else if (al is OutFetchScores.CommonFailure) {
                    writer.WritePropertyName("CommonFailure");
                    Shared.CommonFailure val = (al as OutFetchScores.CommonFailure).Value;
                    serializer.Serialize(writer, val);
                }
                else {
                    throw new Exception("Unknown OutFetchScores type: " + al);
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Reads the payload as the plain type and wraps it, mirroring the unwrap in WriteJson.
            /// </summary>
            public override OutFetchScores ReadJson(JsonReader reader, Type objectType, OutFetchScores existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);
                // Only the first property is examined: later properties are ignored, and an empty
                // object makes First throw InvalidOperationException before the switch.
                JProperty prop = obj.Properties().First();
                switch(prop.Name) {
                    // Case keys are string literals, independent of the C# class names; renaming a
                    // nested class leaves the JSON unchanged, but changing a literal stops data
                    // written with the old key from being read.
                    case "FetchRankResponse": {
                        FetchRankResponse val = serializer.Deserialize<FetchRankResponse>(prop.Value.CreateReader());
                        return new OutFetchScores.FetchRankResponse(val);
                    }
                    case "CommonFailure": {
                        Shared.CommonFailure val = serializer.Deserialize<Shared.CommonFailure>(prop.Value.CreateReader());
                        return new OutFetchScores.CommonFailure(val);
                    }
                    default: {
                        throw new Exception("Unknown OutFetchScores type: " + prop.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Request carrying only a ladder id; unlike InFetchScores it takes a LadderId rather than
        /// a ClientLadderId, and its converter writes the id as plain text.
        /// </summary>
        [JsonConverter(typeof(InGetAllPostfixes_JsonNetConverter))]
        public class InGetAllPostfixes {
            public InGetAllPostfixes() { }
            public InGetAllPostfixes(LadderId id) {
                this.Id = id;
            }

            public string GetPackageName() { return RTTI_PACKAGE; }

            public string GetClassName() { return RTTI_CLASSNAME; }

            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            public LadderId Id { get; set; }

            public static readonly String RTTI_PACKAGE = "net.sylerex.services.clerk.ScoreService";
            public static readonly String RTTI_CLASSNAME = "InGetAllPostfixes";
            public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.ScoreService.InGetAllPostfixes";
        }


        public class InGetAllPostfixes_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InGetAllPostfixes> {
            /// <summary>
            /// Writes {"id": &lt;LadderId text&gt;}; ReadJson turns that text back through
            /// LadderId.From, so ToString and From must stay inverse for a round trip.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InGetAllPostfixes v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(v.Id.ToString());
                writer.WriteEndObject();
            }

            /// <summary>
            /// Reads only the id key, so extra keys are ignored; if id is missing, a null string is
            /// passed to LadderId.From.
            /// </summary>
            public override InGetAllPostfixes ReadJson(JsonReader reader, Type objectType, InGetAllPostfixes existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);
                return new InGetAllPostfixes(LadderId.From((string)obj["id"]));
            }
        }

        /// <summary>
        /// Same closed-union shape as OutFetchScores, with GetAllPostfixesResponse as the success
        /// case.
        /// </summary>
        [JsonConverter(typeof(OutGetAllPostfixes_JsonNetConverter))]
        public abstract class OutGetAllPostfixes {
            public sealed class GetAllPostfixesResponse : OutGetAllPostfixes {
                public GetAllPostfixesResponse(Net.Sylerex.Services.Clerk.GetAllPostfixesResponse value) {
                    Value = value;
                }
                public Net.Sylerex.Services.Clerk.GetAllPostfixesResponse Value { get; private set; }
                public override void Visit(IOutGetAllPostfixesVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Services.Clerk.GetAllPostfixesResponse(GetAllPostfixesResponse m) { return m.Value; }
                public static explicit operator GetAllPostfixesResponse(Net.Sylerex.Services.Clerk.GetAllPostfixesResponse m) { return new GetAllPostfixesResponse(m); }
            }
            public sealed class CommonFailure : OutGetAllPostfixes {
                public CommonFailure(Shared.CommonFailure value) {
                    Value = value;
                }
                public Shared.CommonFailure Value { get; private set; }
                public override void Visit(IOutGetAllPostfixesVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Shared.CommonFailure(CommonFailure m) { return m.Value; }
                public static explicit operator CommonFailure(Shared.CommonFailure m) { return new CommonFailure(m); }
            }

            public abstract void Visit(IOutGetAllPostfixesVisitor visitor);

            private OutGetAllPostfixes() { }


            public interface IOutGetAllPostfixesVisitor {
                void Visit(GetAllPostfixesResponse visitor);
                void Visit(CommonFailure visitor);
            }


        }

        public class OutGetAllPostfixes_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutGetAllPostfixes> {
            /// <summary>
            /// A null or unexpected value falls through both type tests and throws, as in the fetch
            /// converter.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutGetAllPostfixes al, JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutGetAllPostfixes.GetAllPostfixesResponse) {
                    writer.WritePropertyName("GetAllPostfixesResponse");
                    GetAllPostfixesResponse val = (al as OutGetAllPostfixes.GetAllPostfixesResponse).Value;
                    serializer.Serialize(writer, val);
                }
                else if (al is OutGetAllPostfixes.CommonFailure) {
                    writer.WritePropertyName("CommonFailure");
                    Shared.CommonFailure val = (al as OutGetAllPostfixes.CommonFailure).Value;
                    serializer.Serialize(writer, val);
                }
                else {
                    throw new Exception("Unknown OutGetAllPostfixes type: " + al);
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Like the fetch converter, only the first property counts; the default branch throws
            /// for any other key, CommonSuccess included, since this union has no such case.
            /// </summary>
            public override OutGetAllPostfixes ReadJson(JsonReader reader, Type objectType, OutGetAllPostfixes existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);
                JProperty prop = obj.Properties().First();
                switch(prop.Name) {
                    case "GetAllPostfixesResponse": {
                        GetAllPostfixesResponse val = serializer.Deserialize<GetAllPostfixesResponse>(prop.Value.CreateReader());
                        return new OutGetAllPostfixes.GetAllPostfixesResponse(val);
                    }
                    case "CommonFailure": {
                        Shared.CommonFailure val = serializer.Deserialize<Shared.CommonFailure>(prop.Value.CreateReader());
                        return new OutGetAllPostfixes.CommonFailure(val);
                    }
                    default: {
                        throw new Exception("Unknown OutGetAllPostfixes type: " + prop.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Request to set string metadata for one user on a ladder, with an optional bucket.
        /// </summary>
        [JsonConverter(typeof(InUpdateMeta_JsonNetConverter))]
        public class InUpdateMeta {
            /// <summary>
            /// Starts Meta as an empty dictionary because WriteJson enumerates Meta without a null
            /// check; the other constructor does not, so passing null meta there makes WriteJson
            /// throw at the foreach.
            /// </summary>
            public InUpdateMeta() {
                this.Meta = new Dictionary<String, String>();
            }
            /// <summary>
            /// Stores the caller's dictionary reference itself, so later changes the caller makes
            /// to that dictionary show up in this request.
            /// </summary>
            public InUpdateMeta(ClientLadderId ladderId, UserId userId, Dictionary<String, String> meta, String bucketId) {
                this.LadderId = ladderId;
                this.UserId = userId;
                this.Meta = meta;
                this.BucketId = bucketId;
            }

            public string GetPackageName() { return RTTI_PACKAGE; }

            public string GetClassName() { return RTTI_CLASSNAME; }

            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            public ClientLadderId LadderId { get; set; }

            public UserId UserId { get; set; }

            public Dictionary<String, String> Meta { get; set; }

            public String BucketId { get; set; }

            public static readonly String RTTI_PACKAGE = "net.sylerex.services.clerk.ScoreService";
            public static readonly String RTTI_CLASSNAME = "InUpdateMeta";
            public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.ScoreService.InUpdateMeta";
        }


        public class InUpdateMeta_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InUpdateMeta> {
            /// <summary>
            /// Meta is always written, even when empty, as a nested object with one property per
            /// entry; a one-entry dictionary mapping "tier" to "gold" gives "meta": {"tier":
            /// "gold"}. Only bucketId is optional. UserId is written as its string form and read
            /// back through UserId.From.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InUpdateMeta v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("ladderId");
                serializer.Serialize(writer, v.LadderId);
                writer.WritePropertyName("userId");
                writer.WriteValue(v.UserId.ToString());
                writer.WritePropertyName("meta");
                writer.WriteStartObject();
                foreach (var el in v.Meta) {
                    writer.WritePropertyName(el.Key.ToString());
                    writer.WriteValue(el.Value);
                }
                writer.WriteEndObject();
                if (v.BucketId != null) {
                    writer.WritePropertyName("bucketId");
                    writer.WriteValue(v.BucketId);
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// The meta key is required and must be a JSON object: without it the cast gives null
            /// and Properties throws NullReferenceException, and any other token kind makes the
            /// JObject cast throw InvalidCastException. A JSON null value inside meta becomes a
            /// null entry.
            /// </summary>
            public override InUpdateMeta ReadJson(JsonReader reader, Type objectType, InUpdateMeta existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);
                ClientLadderId ladderId = serializer.Deserialize<ClientLadderId>(obj["ladderId"].CreateReader());
                Dictionary<String, String> meta = new Dictionary<String, String>();
                foreach (var el in ((JObject)obj["meta"]).Properties()) {
                    String elValue = (string)el.Value;
                    // Add throws on a repeated key, but the names come from the properties of a
                    // single JObject, which holds each name once.
                    meta.Add(el.Name, elValue);
                }
                string bucketId = null;
                if (obj["bucketId"] != null && obj["bucketId"].Type != JTokenType.Null) {
                    bucketId = (string)obj["bucketId"];
                }
                // userId is converted inside the constructor call; a missing key passes a null
                // string to UserId.From.
                return new InUpdateMeta(ladderId, UserId.From((string)obj["userId"]), meta, bucketId);
            }
        }

        /// <summary>
        /// Both cases wrap types from Net.Sylerex.Services.Shared rather than a clerk-specific
        /// response.
        /// </summary>
        [JsonConverter(typeof(OutUpdateMeta_JsonNetConverter))]
        public abstract class OutUpdateMeta {
            public sealed class CommonSuccess : OutUpdateMeta {
                public CommonSuccess(Shared.CommonSuccess value) {
                    Value = value;
                }
                public Shared.CommonSuccess Value { get; private set; }
                public override void Visit(IOutUpdateMetaVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Shared.CommonSuccess(CommonSuccess m) { return m.Value; }
                public static explicit operator CommonSuccess(Shared.CommonSuccess m) { return new CommonSuccess(m); }
            }
            public sealed class CommonFailure : OutUpdateMeta {
                public CommonFailure(Shared.CommonFailure value) {
                    Value = value;
                }
                public Shared.CommonFailure Value { get; private set; }
                public override void Visit(IOutUpdateMetaVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Shared.CommonFailure(CommonFailure m) { return m.Value; }
                public static explicit operator CommonFailure(Shared.CommonFailure m) { return new CommonFailure(m); }
            }

            public abstract void Visit(IOutUpdateMetaVisitor visitor);

            private OutUpdateMeta() { }


            public interface IOutUpdateMetaVisitor {
                void Visit(CommonSuccess visitor);
                void Visit(CommonFailure visitor);
            }


        }

        public class OutUpdateMeta_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutUpdateMeta> {
            /// <summary>
            /// Writes {"CommonSuccess": ...} or {"CommonFailure": ...}; any other value, null
            /// included, throws.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutUpdateMeta al, JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutUpdateMeta.CommonSuccess) {
                    writer.WritePropertyName("CommonSuccess");
                    Shared.CommonSuccess val = (al as OutUpdateMeta.CommonSuccess).Value;
                    serializer.Serialize(writer, val);
                }
                else if (al is OutUpdateMeta.CommonFailure) {
                    writer.WritePropertyName("CommonFailure");
                    Shared.CommonFailure val = (al as OutUpdateMeta.CommonFailure).Value;
                    serializer.Serialize(writer, val);
                }
                else {
                    throw new Exception("Unknown OutUpdateMeta type: " + al);
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Same first-property rule as the other union converters; an empty object throws from
            /// First, and an unknown key throws from the default branch.
            /// </summary>
            public override OutUpdateMeta ReadJson(JsonReader reader, Type objectType, OutUpdateMeta existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);
                JProperty prop = obj.Properties().First();
                switch(prop.Name) {
                    case "CommonSuccess": {
                        Shared.CommonSuccess val = serializer.Deserialize<Shared.CommonSuccess>(prop.Value.CreateReader());
                        return new OutUpdateMeta.CommonSuccess(val);
                    }
                    case "CommonFailure": {
                        Shared.CommonFailure val = serializer.Deserialize<Shared.CommonFailure>(prop.Value.CreateReader());
                        return new OutUpdateMeta.CommonFailure(val);
                    }
                    default: {
                        throw new Exception("Unknown OutUpdateMeta type: " + prop.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Request to submit a score: a SendScoreRequest payload plus an optional bucket name.
        /// </summary>
        [JsonConverter(typeof(InUpdateScore_JsonNetConverter))]
        public class InUpdateScore {
            public InUpdateScore() { }
            public InUpdateScore(SendScoreRequest payload, String bucket) {
                this.Payload = payload;
                this.Bucket = bucket;
            }

            public string GetPackageName() { return RTTI_PACKAGE; }

            public string GetClassName() { return RTTI_CLASSNAME; }

            public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

            public SendScoreRequest Payload { get; set; }

            public String Bucket { get; set; }

            public static readonly String RTTI_PACKAGE = "net.sylerex.services.clerk.ScoreService";
            public static readonly String RTTI_CLASSNAME = "InUpdateScore";
            public static readonly String RTTI_FULLCLASSNAME = "net.sylerex.services.clerk.ScoreService.InUpdateScore";
        }


        public class InUpdateScore_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InUpdateScore> {
            /// <summary>
            /// The payload is wrapped in an extra object keyed by its full class name, e.g.
            /// {"payload": {"&lt;full class name&gt;": {...}}, "bucket": "b"}, which tags the
            /// concrete request type. Payload must be non-null, since GetFullClassName is called on
            /// it before anything is serialized.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InUpdateScore v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("payload");
                writer.WriteStartObject();
                writer.WritePropertyName(v.Payload.GetFullClassName());
                serializer.Serialize(writer, v.Payload);
                writer.WriteEndObject();
                if (v.Bucket != null) {
                    writer.WritePropertyName("bucket");
                    writer.WriteValue(v.Bucket);
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Unlike WriteJson, this does not strip the class-name key: the whole payload object,
            /// key included, is handed to the serializer as a SendScoreRequest, so a round trip
            /// depends on SendScoreRequest reading accepting that keyed form. A missing payload key
            /// throws NullReferenceException at CreateReader.
            /// </summary>
            public override InUpdateScore ReadJson(JsonReader reader, Type objectType, InUpdateScore existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);
                string bucket = null;
                // Same absent-or-null check as the other optional keys, so bucket stays null when
                // it is left out or is an explicit JSON null.
                if (obj["bucket"] != null && obj["bucket"].Type != JTokenType.Null) {
                    bucket = (string)obj["bucket"];
                }
                return new InUpdateScore(serializer.Deserialize<SendScoreRequest>(obj["payload"].CreateReader()), bucket);
            }
        }

        /// <summary>
        /// Same success-or-failure union as OutUpdateMeta but a separate type, so a visitor or
        /// converter for one operation's result does not accept the other's.
        /// </summary>
        [JsonConverter(typeof(OutUpdateScore_JsonNetConverter))]
        public abstract class OutUpdateScore {
            public sealed class CommonSuccess : OutUpdateScore {
                public CommonSuccess(Shared.CommonSuccess value) {
                    Value = value;
                }
                public Shared.CommonSuccess Value { get; private set; }
                public override void Visit(IOutUpdateScoreVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Shared.CommonSuccess(CommonSuccess m) { return m.Value; }
                public static explicit operator CommonSuccess(Shared.CommonSuccess m) { return new CommonSuccess(m); }
            }
            public sealed class CommonFailure : OutUpdateScore {
                public CommonFailure(Shared.CommonFailure value) {
                    Value = value;
                }
                public Shared.CommonFailure Value { get; private set; }
                public override void Visit(IOutUpdateScoreVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Shared.CommonFailure(CommonFailure m) { return m.Value; }
                public static explicit operator CommonFailure(Shared.CommonFailure m) { return new CommonFailure(m); }
            }

            public abstract void Visit(IOutUpdateScoreVisitor visitor);

            private OutUpdateScore() { }


            public interface IOutUpdateScoreVisitor {
                void Visit(CommonSuccess visitor);
                void Visit(CommonFailure visitor);
            }


        }

        public class OutUpdateScore_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutUpdateScore> {
            /// <summary>
            /// Writes the case name as the only key and serializes the shared payload under it; an
            /// unmatched or null value throws.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutUpdateScore al, JsonSerializer serializer) {
                writer.WriteStartObject();
                if (al is OutUpdateScore.CommonSuccess) {
                    writer.WritePropertyName("CommonSuccess");
                    Shared.CommonSuccess val = (al as OutUpdateScore.CommonSuccess).Value;
                    serializer.Serialize(writer, val);
                }
                else if (al is OutUpdateScore.CommonFailure) {
                    writer.WritePropertyName("CommonFailure");
                    Shared.CommonFailure val = (al as OutUpdateScore.CommonFailure).Value;
                    serializer.Serialize(writer, val);
                }
                else {
                    throw new Exception("Unknown OutUpdateScore type: " + al);
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Decodes by the first property's name; CommonSuccess and CommonFailure are the only
            /// accepted keys, and the payload is rebuilt as the shared type and then wrapped.
            /// </summary>
            public override OutUpdateScore ReadJson(JsonReader reader, Type objectType, OutUpdateScore existingValue, bool hasExistingValue, JsonSerializer serializer) {
                JObject obj = JObject.Load(reader);
                JProperty prop = obj.Properties().First();
                switch(prop.Name) {
                    case "CommonSuccess": {
                        Shared.CommonSuccess val = serializer.Deserialize<Shared.CommonSuccess>(prop.Value.CreateReader());
                        return new OutUpdateScore.CommonSuccess(val);
                    }
                    case "CommonFailure": {
                        Shared.CommonFailure val = serializer.Deserialize<Shared.CommonFailure>(prop.Value.CreateReader());
                        return new OutUpdateScore.CommonFailure(val);
                    }
                    default: {
                        // Reached for any other first key, e.g. a FetchRankResponse object passed
                        // here by mistake.
                        throw new Exception("Unknown OutUpdateScore type: " + prop.Name);
                    }
                }
            }
        }

    }
}
