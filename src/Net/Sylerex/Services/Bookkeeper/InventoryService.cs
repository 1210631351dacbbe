/*
 * Defines the wire messages for five inventory operations and their Json.NET encodings: retrieve,
 * grant, dispose, drop and trade. Request types (In...) are mutable holders of item lists and
 * bucket identifiers, each with fixed name strings. Their converters write and read them as JSON
 * objects with camel-case property names, and a null bucket is either omitted or rejected. Result
 * types (Out...) are closed sets of cases, each wrapping one payload value, and callers consume
 * them through a visitor interface or the explicit casts. Result converters write a case as a
 * one-property object named after the case, and read it back by switching on the first property
 * name.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using IRT.Marshaller;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper {
    /// <summary>
    /// Static container only: nothing here is instantiated. Each nested message type carries a
    /// JsonConverter attribute naming its converter, so Json.NET uses that converter whenever it
    /// meets the type, with no registration in serializer settings.
    /// </summary>
    public static class InventoryService {

        #region OutRetrieve
        /// <summary>
        /// Result of a retrieve call: either the user's inventory or a shared failure. The
        /// constructor is private, so only classes nested here can derive from it, and the two
        /// cases listed in the visitor are the complete set. A new case needs a nested class, a
        /// visitor method, and a branch in both WriteJson and ReadJson of the converter below.
        /// </summary>
        [JsonConverter(typeof(OutRetrieve_JsonNetConverter))]
        public abstract class OutRetrieve {
            private OutRetrieve() {}
            /// <summary>
            /// Double dispatch: each case overrides this to call the visitor overload for its own
            /// type, so callers handle every case without type tests. The visitor returns void, so
            /// a result has to be collected in the visitor's own state.
            /// </summary>
            public abstract void Visit(IOutRetrieveVisitor visitor);

            /// <summary>
            /// The case class has the same simple name as its payload type. Inside OutRetrieve the
            /// bare name UserInventory therefore means this case, and the payload type must be
            /// written fully qualified, as the constructor and property do.
            /// </summary>
            public sealed class UserInventory : OutRetrieve {
                /// <summary>
                /// Stores the payload as given, with no null check; a case holding null is later
                /// written by the serializer as a JSON null property value.
                /// </summary>
                public UserInventory(Net.Sylerex.Services.Bookkeeper.UserInventory value) {
                    Value = value;
                }

                /// <summary>
                /// The setter is private and only the constructor assigns it, so a case keeps its
                /// payload once built.
                /// </summary>
                public Net.Sylerex.Services.Bookkeeper.UserInventory Value { get; private set; }

                /// <summary>
                /// Inside this class, `this` has static type UserInventory, so the compiler binds
                /// this call to Visit(UserInventory) rather than to the CommonFailure overload.
                /// </summary>
                public override void Visit(IOutRetrieveVisitor visitor) {
                    visitor.Visit(this);
                }

                /// <summary>
                /// Unwraps the case into its payload; a null m throws NullReferenceException when
                /// Value is read.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Bookkeeper.UserInventory(UserInventory m) {
                    return m.Value;
                }

                /// <summary>
                /// Wraps a payload into a new case object on every call; the cast is explicit
                /// because it allocates, and a null payload yields a case whose Value is null.
                /// </summary>
                public static explicit operator UserInventory(Net.Sylerex.Services.Bookkeeper.UserInventory m) {
                    return new UserInventory(m);
                }
            }

            /// <summary>
            /// Failure case carrying the shared CommonFailure payload from the Shared namespace. It
            /// has the same shape as the inventory case, including a fully qualified payload type
            /// to avoid the clash with its own name.
            /// </summary>
            public sealed class CommonFailure : OutRetrieve {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(IOutRetrieveVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
                    return m.Value;
                }

                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
                    return new CommonFailure(m);
                }
            }

            /// <summary>
            /// One method per case, so an implementation must handle both. The parameter named
            /// visitor actually receives the case being visited.
            /// </summary>
            public interface IOutRetrieveVisitor {
                void Visit(UserInventory visitor);
                void Visit(CommonFailure visitor);
            }
        }

        /// <summary>
        /// Encodes an OutRetrieve as a single-property object whose name is the case, e.g. a
        /// failure becomes {"CommonFailure": &lt;payload&gt;}. The literal names in WriteJson must
        /// match the case labels in ReadJson, or values written by one will not read back.
        /// </summary>
        public class OutRetrieve_JsonNetConverter : JsonNetConverter<OutRetrieve> {
            /// <summary>
            /// The cases are sealed and unrelated to each other, so at most one type test matches
            /// and their order does not change the result. A null al matches none of them and falls
            /// to the throw, after the opening brace has already been written.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutRetrieve al, JsonSerializer serializer) {
                writer.WriteStartObject();
                if(al is InventoryService.OutRetrieve.UserInventory) {
                    writer.WritePropertyName("UserInventory");
                    var value = ((InventoryService.OutRetrieve.UserInventory)al).Value;
                    // The payload goes back through the same serializer, so its own converters and
                    // the serializer's settings apply to the nested value.
                    serializer.Serialize(writer, value);
                } else if(al is InventoryService.OutRetrieve.CommonFailure) {
                    writer.WritePropertyName("CommonFailure");
                    var value = ((InventoryService.OutRetrieve.CommonFailure)al).Value;
                    serializer.Serialize(writer, value);
                } else {
                    throw new Exception("Unknown OutRetrieve type: " + al);
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Loads the whole object into a JObject and reads only its first property; any later
            /// properties are ignored. An empty object makes First() throw
            /// InvalidOperationException. existingValue is never used, so every call returns a new
            /// case.
            /// </summary>
            public override OutRetrieve ReadJson(JsonReader reader, Type objectType, OutRetrieve existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var j = JObject.Load(reader);
                var fst = j.Properties().First();
                switch(fst.Name) {
                    case "UserInventory":
                        // CreateReader yields a reader over just the property's value, so
                        // deserializing the payload cannot read past it into the enclosing JSON.
                        var value = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UserInventory>(fst.Value.CreateReader());
                        return new OutRetrieve.UserInventory(value);
                    case "CommonFailure":
                        var value2 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(fst.Value.CreateReader());
                        return new OutRetrieve.CommonFailure(value2);
                    default:
                        throw new Exception("Unknown OutRetrieve type: " + fst.Name);
                }
            }
        }
        #endregion

        #region InGrant

        /// <summary>
        /// Grant request: a list of item units and an optional target bucket. The properties are
        /// public and settable, so a request can be filled in after construction.
        /// </summary>
        [JsonConverter(typeof(InGrant_JsonNetConverter))]
        public class InGrant {
            /// <summary>
            /// RTTI_FULLCLASSNAME equals RTTI_PACKAGE, a dot, and RTTI_CLASSNAME:
            /// "net.sylerex.services.bookkeeper.InventoryService" + "." + "InGrant". Keep the three
            /// in step when renaming.
            /// </summary>
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.InventoryService";
            public static readonly string RTTI_CLASSNAME = "InGrant";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.InventoryService.InGrant";

            /// <summary>
            /// Starts with an empty list so that WriteJson, which iterates Items without a null
            /// check, works on a fresh instance. Bucket is left null, and WriteJson then omits the
            /// "bucket" property.
            /// </summary>
            public InGrant() {
                Items = new List<ItemUnit>();
            }

            /// <summary>
            /// Keeps the caller's list reference rather than a copy, so later changes to that list
            /// are visible in the request. A null items argument is stored as is and makes
            /// WriteJson throw when it iterates.
            /// </summary>
            public InGrant(List<ItemUnit> items, BucketID bucket) {
                Items = items;
                Bucket = bucket;
            }

            /// <summary>
            /// These three accessors return the static name strings, so every instance reports the
            /// same values.
            /// </summary>
            public string GetPackageName() {
                return RTTI_PACKAGE;
            }

            public string GetClassName() {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }

            public List<ItemUnit> Items { get; set; }
            public BucketID Bucket { get; set; }

        }

        /// <summary>
        /// JSON shape: {"items":[&lt;ItemUnit&gt;,...],"bucket":"&lt;text&gt;"}, with "bucket"
        /// present only when set. InDispose uses the identical shape, so a payload alone does not
        /// reveal which of the two requests it encodes.
        /// </summary>
        public class InGrant_JsonNetConverter : JsonNetConverter<InGrant> {
            /// <summary>
            /// "items" is always written, as [] when the list is empty. Each element is serialized
            /// separately through the serializer, so ItemUnit's own encoding applies and list order
            /// is kept.
            /// </summary>
            public override void WriteJson(JsonWriter writer, InGrant v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("items");
                writer.WriteStartArray();
                foreach(var fld in v.Items) {
                    serializer.Serialize(writer, fld);
                }
                writer.WriteEndArray();
                // A null bucket leaves the property out rather than writing JSON null. ReadJson
                // treats an absent key and a null value alike, so both forms read back as null.
                if(v.Bucket != null) {
                    writer.WritePropertyName("bucket");
                    // The bucket travels as its ToString text. ReadJson turns that text back with
                    // BucketID.From, so the two must agree for a value to round-trip.
                    writer.WriteValue(v.Bucket.ToString());
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// "items" is required. A missing key makes the JArray cast yield null, and the foreach
            /// throws NullReferenceException. A value that is not an array throws
            /// InvalidCastException at the cast. Elements are added in array order.
            /// </summary>
            public override InGrant ReadJson(JsonReader reader, Type objectType, InGrant existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var j = JObject.Load(reader);
                var items = new List<ItemUnit>();

                foreach(var fv in (JArray)j["items"]) {
                    var fv2 = serializer.Deserialize<ItemUnit>(fv.CreateReader());
                    items.Add(fv2);
                }
                BucketID bucket = null;
                // The indexer returns null for an absent key, while an explicit JSON null yields a
                // token of type Null. Both checks are needed so that either form leaves bucket
                // null instead of passing null to BucketID.From.
                if(j["bucket"] != null && j["bucket"].Type != JTokenType.Null) {
                    bucket = BucketID.From((string)j["bucket"]);
                }
                // Builds through the two-argument constructor, so the result holds the freshly
                // built list and never the caller-visible list of some existing value.
                var r = new InGrant(items, bucket);
                return r;
            }
        }
        #endregion

        #region OutGrant
        /// <summary>
        /// Result of a grant: a transaction success, a shared failure, or an unknown-items failure.
        /// As with OutRetrieve, the private constructor closes the set to these three nested cases.
        /// </summary>
        [JsonConverter(typeof(OutGrant_JsonNetConverter))]
        public abstract class OutGrant {
            private OutGrant() {}
            public abstract void Visit(IOutGrantVisitor visitor);

            /// <summary>
            /// Success case wrapping the bookkeeper's InventoryTransactionSuccess. OutDispose
            /// reuses the same payload type, but in its own separate case class.
            /// </summary>
            public sealed class InventoryTransactionSuccess : OutGrant {
                public InventoryTransactionSuccess(Net.Sylerex.Services.Bookkeeper.InventoryTransactionSuccess value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.InventoryTransactionSuccess Value { get; private set; }

                public override void Visit(IOutGrantVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.InventoryTransactionSuccess(InventoryTransactionSuccess m) {
                    return m.Value;
                }

                public static explicit operator InventoryTransactionSuccess(Net.Sylerex.Services.Bookkeeper.InventoryTransactionSuccess m) {
                    return new InventoryTransactionSuccess(m);
                }
            }

            /// <summary>
            /// Shared-failure case; a separate class from OutRetrieve.CommonFailure, so a value of
            /// one cannot be passed where the other is expected.
            /// </summary>
            public sealed class CommonFailure : OutGrant {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(IOutGrantVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
                    return m.Value;
                }

                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
                    return new CommonFailure(m);
                }
            }

            /// <summary>
            /// Failure case wrapping UnknownItemsFailure, the payload for item units the grant
            /// could not resolve.
            /// </summary>
            public sealed class UnknownItemsFailure : OutGrant {
                public UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; }

                public override void Visit(IOutGrantVisitor visitor) {
                    visitor.Visit(this);
                }

                /// <summary>
                /// Unwrapping cast; reading Value on a null m throws NullReferenceException.
                /// </summary>
                public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure(UnknownItemsFailure m) {
                    return m.Value;
                }

                public static explicit operator UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m) {
                    return new UnknownItemsFailure(m);
                }
            }

            /// <summary>
            /// Three overloads, one per case. An implementation written for OutGrant cannot be
            /// reused for another result type, since each visitor interface is distinct.
            /// </summary>
            public interface IOutGrantVisitor {
                void Visit(InventoryTransactionSuccess visitor);
                void Visit(CommonFailure visitor);
                void Visit(UnknownItemsFailure visitor);
            }
        }

        /// <summary>
        /// Encodes each case as {"&lt;CaseName&gt;": &lt;payload&gt;} using the three names below.
        /// ReadJson's switch must list the same strings.
        /// </summary>
        public class OutGrant_JsonNetConverter : JsonNetConverter<OutGrant> {
            /// <summary>
            /// Exactly one branch writes a property between the opening and closing brace. A null
            /// or unlisted value reaches the throw with the object still open.
            /// </summary>
            public override void WriteJson(JsonWriter writer, OutGrant al, JsonSerializer serializer) {
                writer.WriteStartObject();
                if(al is InventoryService.OutGrant.InventoryTransactionSuccess) {
                    writer.WritePropertyName("InventoryTransactionSuccess");
                    var value = ((InventoryService.OutGrant.InventoryTransactionSuccess)al).Value;
                    serializer.Serialize(writer, value);
                } else if(al is InventoryService.OutGrant.CommonFailure) {
                    writer.WritePropertyName("CommonFailure");
                    var value = ((InventoryService.OutGrant.CommonFailure)al).Value;
                    serializer.Serialize(writer, value);
                } else if(al is InventoryService.OutGrant.UnknownItemsFailure) {
                    writer.WritePropertyName("UnknownItemsFailure");
                    var value = ((InventoryService.OutGrant.UnknownItemsFailure)al).Value;
                    serializer.Serialize(writer, value);
                } else {
                    throw new Exception("Unknown OutGrant type: " + al);
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Reads only the first property. For example, {"UnknownItemsFailure":{...},"x":1}
            /// yields an UnknownItemsFailure case and ignores "x". An unlisted first name throws
            /// with that name in the message.
            /// </summary>
            public override OutGrant ReadJson(JsonReader reader, Type objectType, OutGrant existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var j = JObject.Load(reader);
                var fst = j.Properties().First();
                switch(fst.Name) {
                    case "InventoryTransactionSuccess":
                        var value = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.InventoryTransactionSuccess>(fst.Value.CreateReader());
                        return new OutGrant.InventoryTransactionSuccess(value);
                    case "CommonFailure":
                        var value2 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(fst.Value.CreateReader());
                        return new OutGrant.CommonFailure(value2);
                    case "UnknownItemsFailure":
                        var value3 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure>(fst.Value.CreateReader());
                        return new OutGrant.UnknownItemsFailure(value3);
                    default:
                        throw new Exception("Unknown OutGrant type: " + fst.Name);
                }
            }
        }
        #endregion

        #region InDispose

        /// <summary>
        /// Dispose request, shaped exactly like InGrant: an item list and an optional bucket, with
        /// the same JSON property names. Keep both converters aligned if the shared format changes.
        /// </summary>
        [JsonConverter(typeof(InDispose_JsonNetConverter))]
        public class InDispose {
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.InventoryService";
            public static readonly string RTTI_CLASSNAME = "InDispose";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.InventoryService.InDispose";

            /// <summary>
            /// The empty list lets WriteJson iterate a fresh instance; Bucket stays null and is
            /// omitted on write.
            /// </summary>
            public InDispose() {
                Items = new List<ItemUnit>();
            }

            /// <summary>
            /// Stores both arguments by reference, without copying or null checks.
            /// </summary>
            public InDispose(List<ItemUnit> items, BucketID bucket) {
                Items = items;
                Bucket = bucket;
            }

            /// <summary>
            /// Same static name accessors as InGrant, returning this class's own strings.
            /// </summary>
            public string GetPackageName() {
                return RTTI_PACKAGE;
            }

            public string GetClassName() {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }

            public List<ItemUnit> Items { get; set; }
            public BucketID Bucket { get; set; }

        }

        /// <summary>
        /// Same encoding as the grant converter: a required "items" array and an optional "bucket"
        /// string.
        /// </summary>
        public class InDispose_JsonNetConverter : JsonNetConverter<InDispose> {
            public override void WriteJson(JsonWriter writer, InDispose v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("items");
                writer.WriteStartArray();
                // Iterates Items directly; a null list throws NullReferenceException before
                // anything after the "items" name is written.
                foreach(var fld in v.Items) {
                    serializer.Serialize(writer, fld);
                }
                writer.WriteEndArray();
                if(v.Bucket != null) {
                    writer.WritePropertyName("bucket");
                    writer.WriteValue(v.Bucket.ToString());
                }
                writer.WriteEndObject();
            }

            public override InDispose ReadJson(JsonReader reader, Type objectType, InDispose existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var j = JObject.Load(reader);
                var items = new List<ItemUnit>();

                // A missing "items" key throws NullReferenceException here, because the null
                // JArray from the cast is enumerated.
                foreach(var fv in (JArray)j["items"]) {
                    var fv2 = serializer.Deserialize<ItemUnit>(fv.CreateReader());
                    items.Add(fv2);
                }
                BucketID bucket = null;
                // An absent key and an explicit JSON null both leave bucket null.
                if(j["bucket"] != null && j["bucket"].Type != JTokenType.Null) {
                    bucket = BucketID.From((string)j["bucket"]);
                }
                var r = new InDispose(items, bucket);
                return r;
            }
        }
        #endregion

        #region OutDispose
        /// <summary>
        /// Result of a dispose: a success or one of four failures. The not-enough-items and
        /// unknown-bucket cases do not appear in OutGrant.
        /// </summary>
        [JsonConverter(typeof(OutDispose_JsonNetConverter))]
        public abstract class OutDispose {
            private OutDispose() {}
            public abstract void Visit(IOutDisposeVisitor visitor);

            public sealed class InventoryTransactionSuccess : OutDispose {
                public InventoryTransactionSuccess(Net.Sylerex.Services.Bookkeeper.InventoryTransactionSuccess value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.InventoryTransactionSuccess Value { get; private set; }

                public override void Visit(IOutDisposeVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.InventoryTransactionSuccess(InventoryTransactionSuccess m) {
                    return m.Value;
                }

                public static explicit operator InventoryTransactionSuccess(Net.Sylerex.Services.Bookkeeper.InventoryTransactionSuccess m) {
                    return new InventoryTransactionSuccess(m);
                }
            }

            /// <summary>
            /// Failure case wrapping NotEnoughItemsFailure, a payload type that OutTrade also uses.
            /// </summary>
            public sealed class NotEnoughItemsFailure : OutDispose {
                public NotEnoughItemsFailure(Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure Value { get; private set; }

                public override void Visit(IOutDisposeVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure(NotEnoughItemsFailure m) {
                    return m.Value;
                }

                public static explicit operator NotEnoughItemsFailure(Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure m) {
                    return new NotEnoughItemsFailure(m);
                }
            }

            public sealed class CommonFailure : OutDispose {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(IOutDisposeVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
                    return m.Value;
                }

                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
                    return new CommonFailure(m);
                }
            }

            /// <summary>
            /// Failure case wrapping UnknownBucketFailure, which reports a bucket that could not be
            /// resolved.
            /// </summary>
            public sealed class UnknownBucketFailure : OutDispose {
                public UnknownBucketFailure(Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure Value { get; private set; }

                public override void Visit(IOutDisposeVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure(UnknownBucketFailure m) {
                    return m.Value;
                }

                public static explicit operator UnknownBucketFailure(Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure m) {
                    return new UnknownBucketFailure(m);
                }
            }

            /// <summary>
            /// Failure case wrapping UnknownItemsFailure, the same payload type used by OutGrant
            /// and OutTrade.
            /// </summary>
            public sealed class UnknownItemsFailure : OutDispose {
                public UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; }

                public override void Visit(IOutDisposeVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure(UnknownItemsFailure m) {
                    return m.Value;
                }

                public static explicit operator UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m) {
                    return new UnknownItemsFailure(m);
                }
            }

            /// <summary>
            /// Five overloads; a visitor must handle every dispose outcome, including the two
            /// bucket and item-count failures.
            /// </summary>
            public interface IOutDisposeVisitor {
                void Visit(InventoryTransactionSuccess visitor);
                void Visit(NotEnoughItemsFailure visitor);
                void Visit(CommonFailure visitor);
                void Visit(UnknownBucketFailure visitor);
                void Visit(UnknownItemsFailure visitor);
            }
        }

        /// <summary>
        /// Writes one of five property names. Each name equals its case class name and must match
        /// the corresponding label in ReadJson.
        /// </summary>
        public class OutDispose_JsonNetConverter : JsonNetConverter<OutDispose> {
            public override void WriteJson(JsonWriter writer, OutDispose al, JsonSerializer serializer) {
                writer.WriteStartObject();
                // The five sealed cases are disjoint, so this type-test chain picks at most one
                // branch whatever its order.
                if(al is InventoryService.OutDispose.InventoryTransactionSuccess) {
                    writer.WritePropertyName("InventoryTransactionSuccess");
                    var value = ((InventoryService.OutDispose.InventoryTransactionSuccess)al).Value;
                    serializer.Serialize(writer, value);
                } else if(al is InventoryService.OutDispose.NotEnoughItemsFailure) {
                    writer.WritePropertyName("NotEnoughItemsFailure");
                    var value = ((InventoryService.OutDispose.NotEnoughItemsFailure)al).Value;
                    serializer.Serialize(writer, value);
                } else if(al is InventoryService.OutDispose.CommonFailure) {
                    writer.WritePropertyName("CommonFailure");
                    var value = ((InventoryService.OutDispose.CommonFailure)al).Value;
                    serializer.Serialize(writer, value);
                } else if(al is InventoryService.OutDispose.UnknownBucketFailure) {
                    writer.WritePropertyName("UnknownBucketFailure");
                    var value = ((InventoryService.OutDispose.UnknownBucketFailure)al).Value;
                    serializer.Serialize(writer, value);
                } else if(al is InventoryService.OutDispose.UnknownItemsFailure) {
                    writer.WritePropertyName("UnknownItemsFailure");
                    var value = ((InventoryService.OutDispose.UnknownItemsFailure)al).Value;
                    serializer.Serialize(writer, value);
                } else {
                    throw new Exception("Unknown OutDispose type: " + al);
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Dispatches on the first property name. For example, {"NotEnoughItemsFailure":{...}}
            /// deserializes the inner object as NotEnoughItemsFailure and wraps it in the matching
            /// case.
            /// </summary>
            public override OutDispose ReadJson(JsonReader reader, Type objectType, OutDispose existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var j = JObject.Load(reader);
                var fst = j.Properties().First();
                switch(fst.Name) {
                    case "InventoryTransactionSuccess":
                        var value = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.InventoryTransactionSuccess>(fst.Value.CreateReader());
                        return new OutDispose.InventoryTransactionSuccess(value);
                    case "NotEnoughItemsFailure":
                        var value2 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure>(fst.Value.CreateReader());
                        return new OutDispose.NotEnoughItemsFailure(value2);
                    case "CommonFailure":
                        var value3 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(fst.Value.CreateReader());
                        return new OutDispose.CommonFailure(value3);
                    case "UnknownBucketFailure":
                        var value4 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure>(fst.Value.CreateReader());
                        return new OutDispose.UnknownBucketFailure(value4);
                    case "UnknownItemsFailure":
                        var value5 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure>(fst.Value.CreateReader());
                        return new OutDispose.UnknownItemsFailure(value5);
                    // An unknown first property name, including a case added to WriteJson but not
                    // here, throws with that name in the message.
                    default:
                        throw new Exception("Unknown OutDispose type: " + fst.Name);
                }
            }
        }
        #endregion

        #region InDrop

        /// <summary>
        /// Drop request: a single bucket and no items. Unlike the other requests, its converter
        /// treats the bucket as required.
        /// </summary>
        [JsonConverter(typeof(InDrop_JsonNetConverter))]
        public class InDrop {
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.InventoryService";
            public static readonly string RTTI_CLASSNAME = "InDrop";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.InventoryService.InDrop";

            /// <summary>
            /// Leaves Bucket null. Bucket must be set before the request is written, since
            /// WriteJson calls ToString on it unconditionally.
            /// </summary>
            public InDrop() {
            }

            /// <summary>
            /// Stores the bucket without a null check; a null here only fails later, when WriteJson
            /// runs.
            /// </summary>
            public InDrop(BucketID bucket) {
                Bucket = bucket;
            }

            /// <summary>
            /// Same static name accessors as the other requests, returning this class's own
            /// strings.
            /// </summary>
            public string GetPackageName() {
                return RTTI_PACKAGE;
            }

            public string GetClassName() {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }

            public BucketID Bucket { get; set; }

        }

        /// <summary>
        /// JSON shape: {"bucket":"&lt;text&gt;"}. The property is always written, and no items
        /// array exists.
        /// </summary>
        public class InDrop_JsonNetConverter : JsonNetConverter<InDrop> {
            public override void WriteJson(JsonWriter writer, InDrop v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("bucket");
                // No null check: a null Bucket throws NullReferenceException here, after the
                // property name has been written.
                writer.WriteValue(v.Bucket.ToString());
                writer.WriteEndObject();
            }

            /// <summary>
            /// Reads "bucket" with no presence test. An absent key or a JSON null becomes a null
            /// string through the JToken string cast, and that null is handed to BucketID.From.
            /// Other properties are ignored.
            /// </summary>
            public override InDrop ReadJson(JsonReader reader, Type objectType, InDrop existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var j = JObject.Load(reader);
                var r = new InDrop(BucketID.From((string)j["bucket"]));
                return r;
            }
        }
        #endregion

        #region OutDrop
        /// <summary>
        /// Result of a drop: the shared CommonSuccess rather than a transaction payload, an
        /// unknown-bucket failure, or a shared failure.
        /// </summary>
        [JsonConverter(typeof(OutDrop_JsonNetConverter))]
        public abstract class OutDrop {
            private OutDrop() {}
            public abstract void Visit(IOutDropVisitor visitor);

            /// <summary>
            /// Success case wrapping the shared CommonSuccess payload.
            /// </summary>
            public sealed class CommonSuccess : OutDrop {
                public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }

                public override void Visit(IOutDropVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess(CommonSuccess m) {
                    return m.Value;
                }

                public static explicit operator CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m) {
                    return new CommonSuccess(m);
                }
            }

            /// <summary>
            /// Failure for a bucket that could not be resolved; the same payload type appears in
            /// OutDispose and OutTrade.
            /// </summary>
            public sealed class UnknownBucketFailure : OutDrop {
                public UnknownBucketFailure(Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure Value { get; private set; }

                public override void Visit(IOutDropVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure(UnknownBucketFailure m) {
                    return m.Value;
                }

                public static explicit operator UnknownBucketFailure(Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure m) {
                    return new UnknownBucketFailure(m);
                }
            }

            public sealed class CommonFailure : OutDrop {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(IOutDropVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
                    return m.Value;
                }

                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
                    return new CommonFailure(m);
                }
            }

            /// <summary>
            /// Three overloads in the order success, unknown bucket, common failure, matching the
            /// converter's branch order.
            /// </summary>
            public interface IOutDropVisitor {
                void Visit(CommonSuccess visitor);
                void Visit(UnknownBucketFailure visitor);
                void Visit(CommonFailure visitor);
            }
        }

        /// <summary>
        /// Encodes the drop result as {"&lt;CaseName&gt;": &lt;payload&gt;} with the names
        /// CommonSuccess, UnknownBucketFailure or CommonFailure.
        /// </summary>
        public class OutDrop_JsonNetConverter : JsonNetConverter<OutDrop> {
            public override void WriteJson(JsonWriter writer, OutDrop al, JsonSerializer serializer) {
                writer.WriteStartObject();
                if(al is InventoryService.OutDrop.CommonSuccess) {
                    writer.WritePropertyName("CommonSuccess");
                    var value = ((InventoryService.OutDrop.CommonSuccess)al).Value;
                    serializer.Serialize(writer, value);
                } else if(al is InventoryService.OutDrop.UnknownBucketFailure) {
                    writer.WritePropertyName("UnknownBucketFailure");
                    var value = ((InventoryService.OutDrop.UnknownBucketFailure)al).Value;
                    serializer.Serialize(writer, value);
                } else if(al is InventoryService.OutDrop.CommonFailure) {
                    writer.WritePropertyName("CommonFailure");
                    var value = ((InventoryService.OutDrop.CommonFailure)al).Value;
                    serializer.Serialize(writer, value);
                } else {
                    throw new Exception("Unknown OutDrop type: " + al);
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Same first-property dispatch as the other result converters. An empty object throws
            /// from First(), and an unlisted name throws from the default branch.
            /// </summary>
            public override OutDrop ReadJson(JsonReader reader, Type objectType, OutDrop existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var j = JObject.Load(reader);
                var fst = j.Properties().First();
                switch(fst.Name) {
                    case "CommonSuccess":
                        var value = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(fst.Value.CreateReader());
                        return new OutDrop.CommonSuccess(value);
                    case "UnknownBucketFailure":
                        var value2 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure>(fst.Value.CreateReader());
                        return new OutDrop.UnknownBucketFailure(value2);
                    case "CommonFailure":
                        var value3 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(fst.Value.CreateReader());
                        return new OutDrop.CommonFailure(value3);
                    default:
                        throw new Exception("Unknown OutDrop type: " + fst.Name);
                }
            }
        }
        #endregion

        #region InTrade

        /// <summary>
        /// Trade request: two item lists, GrantItems and ConsumeItems, and two optional buckets,
        /// GrantToBucket and ConsumeFromBucket. Each bucket is encoded independently of the other.
        /// </summary>
        [JsonConverter(typeof(InTrade_JsonNetConverter))]
        public class InTrade {
            public static readonly string RTTI_PACKAGE = "net.sylerex.services.bookkeeper.InventoryService";
            public static readonly string RTTI_CLASSNAME = "InTrade";
            public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.InventoryService.InTrade";

            /// <summary>
            /// Both lists start empty so WriteJson can iterate them; both buckets stay null and are
            /// omitted on write.
            /// </summary>
            public InTrade() {
                GrantItems = new List<ItemUnit>();
                ConsumeItems = new List<ItemUnit>();
            }

            /// <summary>
            /// The two lists share a type, and so do the two buckets, so swapping arguments
            /// compiles without error. The order is grant list, consume list, grant bucket, consume
            /// bucket.
            /// </summary>
            public InTrade(List<ItemUnit> grantItems, List<ItemUnit> consumeItems, BucketID grantToBucket, BucketID consumeFromBucket) {
                GrantItems = grantItems;
                ConsumeItems = consumeItems;
                GrantToBucket = grantToBucket;
                ConsumeFromBucket = consumeFromBucket;
            }

            /// <summary>
            /// Static name accessors, as on the other request types.
            /// </summary>
            public string GetPackageName() {
                return RTTI_PACKAGE;
            }

            public string GetClassName() {
                return RTTI_CLASSNAME;
            }

            public string GetFullClassName() {
                return RTTI_FULLCLASSNAME;
            }

            public List<ItemUnit> GrantItems { get; set; }
            public List<ItemUnit> ConsumeItems { get; set; }
            public BucketID GrantToBucket { get; set; }
            public BucketID ConsumeFromBucket { get; set; }

        }

        /// <summary>
        /// JSON shape, for example
        /// {"grantItems":[&lt;ItemUnit&gt;],"consumeItems":[],"grantToBucket":"&lt;text&gt;"}. Here
        /// consumeFromBucket is omitted because it is null, while both arrays are always present.
        /// </summary>
        public class InTrade_JsonNetConverter : JsonNetConverter<InTrade> {
            public override void WriteJson(JsonWriter writer, InTrade v, JsonSerializer serializer) {
                writer.WriteStartObject();
                writer.WritePropertyName("grantItems");
                writer.WriteStartArray();
                // Each list is written through the serializer element by element, keeping order; a
                // null list throws NullReferenceException at its foreach.
                foreach(var fld in v.GrantItems) {
                    serializer.Serialize(writer, fld);
                }
                writer.WriteEndArray();
                writer.WritePropertyName("consumeItems");
                writer.WriteStartArray();
                foreach(var fld in v.ConsumeItems) {
                    serializer.Serialize(writer, fld);
                }
                writer.WriteEndArray();
                // Each bucket is checked on its own, so either, both or neither may be present in
                // the output.
                if(v.GrantToBucket != null) {
                    writer.WritePropertyName("grantToBucket");
                    writer.WriteValue(v.GrantToBucket.ToString());
                }
                if(v.ConsumeFromBucket != null) {
                    writer.WritePropertyName("consumeFromBucket");
                    writer.WriteValue(v.ConsumeFromBucket.ToString());
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Both arrays are required: a missing "grantItems" or "consumeItems" key makes its
            /// foreach throw NullReferenceException, and a non-array value fails the JArray cast.
            /// </summary>
            public override InTrade ReadJson(JsonReader reader, Type objectType, InTrade existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var j = JObject.Load(reader);
                var grantItems = new List<ItemUnit>();

                foreach(var fv in (JArray)j["grantItems"]) {
                    var fv2 = serializer.Deserialize<ItemUnit>(fv.CreateReader());
                    grantItems.Add(fv2);
                }
                var consumeItems = new List<ItemUnit>();

                foreach(var fv in (JArray)j["consumeItems"]) {
                    var fv2 = serializer.Deserialize<ItemUnit>(fv.CreateReader());
                    consumeItems.Add(fv2);
                }
                BucketID grantToBucket = null;
                // Same absent-or-null test as the single-bucket requests, applied to each bucket
                // separately. Only a present string reaches BucketID.From.
                if(j["grantToBucket"] != null && j["grantToBucket"].Type != JTokenType.Null) {
                    grantToBucket = BucketID.From((string)j["grantToBucket"]);
                }
                BucketID consumeFromBucket = null;
                if(j["consumeFromBucket"] != null && j["consumeFromBucket"].Type != JTokenType.Null) {
                    consumeFromBucket = BucketID.From((string)j["consumeFromBucket"]);
                }
                // Arguments are passed in constructor order; see the note on argument order at the
                // two-list constructor.
                var r = new InTrade(grantItems, consumeItems, grantToBucket, consumeFromBucket);
                return r;
            }
        }
        #endregion

        #region OutTrade
        /// <summary>
        /// Result of a trade: a trade-specific success payload or one of four failures. The failure
        /// cases are the same ones as in OutDispose.
        /// </summary>
        [JsonConverter(typeof(OutTrade_JsonNetConverter))]
        public abstract class OutTrade {
            private OutTrade() {}
            public abstract void Visit(IOutTradeVisitor visitor);

            /// <summary>
            /// Success case wrapping TradeTransactionSuccess, a different payload type from the
            /// InventoryTransactionSuccess that grant and dispose return.
            /// </summary>
            public sealed class TradeTransactionSuccess : OutTrade {
                public TradeTransactionSuccess(Net.Sylerex.Services.Bookkeeper.TradeTransactionSuccess value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.TradeTransactionSuccess Value { get; private set; }

                public override void Visit(IOutTradeVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.TradeTransactionSuccess(TradeTransactionSuccess m) {
                    return m.Value;
                }

                public static explicit operator TradeTransactionSuccess(Net.Sylerex.Services.Bookkeeper.TradeTransactionSuccess m) {
                    return new TradeTransactionSuccess(m);
                }
            }

            /// <summary>
            /// Failure case wrapping NotEnoughItemsFailure, separate from the OutDispose case of
            /// the same name.
            /// </summary>
            public sealed class NotEnoughItemsFailure : OutTrade {
                public NotEnoughItemsFailure(Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure Value { get; private set; }

                public override void Visit(IOutTradeVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure(NotEnoughItemsFailure m) {
                    return m.Value;
                }

                public static explicit operator NotEnoughItemsFailure(Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure m) {
                    return new NotEnoughItemsFailure(m);
                }
            }

            public sealed class CommonFailure : OutTrade {
                public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }

                public override void Visit(IOutTradeVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
                    return m.Value;
                }

                public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
                    return new CommonFailure(m);
                }
            }

            /// <summary>
            /// Failure case for a bucket that could not be resolved, wrapping UnknownBucketFailure.
            /// </summary>
            public sealed class UnknownBucketFailure : OutTrade {
                public UnknownBucketFailure(Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure Value { get; private set; }

                public override void Visit(IOutTradeVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure(UnknownBucketFailure m) {
                    return m.Value;
                }

                public static explicit operator UnknownBucketFailure(Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure m) {
                    return new UnknownBucketFailure(m);
                }
            }

            /// <summary>
            /// Failure case wrapping UnknownItemsFailure.
            /// </summary>
            public sealed class UnknownItemsFailure : OutTrade {
                public UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure value) {
                    Value = value;
                }

                public Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure Value { get; private set; }

                public override void Visit(IOutTradeVisitor visitor) {
                    visitor.Visit(this);
                }

                public static explicit operator Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure(UnknownItemsFailure m) {
                    return m.Value;
                }

                public static explicit operator UnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure m) {
                    return new UnknownItemsFailure(m);
                }
            }

            /// <summary>
            /// Five overloads, one per trade outcome; the parameter named visitor holds the case,
            /// not a visitor.
            /// </summary>
            public interface IOutTradeVisitor {
                void Visit(TradeTransactionSuccess visitor);
                void Visit(NotEnoughItemsFailure visitor);
                void Visit(CommonFailure visitor);
                void Visit(UnknownBucketFailure visitor);
                void Visit(UnknownItemsFailure visitor);
            }
        }

        /// <summary>
        /// Encodes each trade result as a one-property object named after its case. The five names
        /// written here are the five labels ReadJson accepts.
        /// </summary>
        public class OutTrade_JsonNetConverter : JsonNetConverter<OutTrade> {
            public override void WriteJson(JsonWriter writer, OutTrade al, JsonSerializer serializer) {
                writer.WriteStartObject();
                // The sealed cases make the type tests mutually exclusive. A null al or an
                // unlisted type reaches the throw after the opening brace.
                if(al is InventoryService.OutTrade.TradeTransactionSuccess) {
                    writer.WritePropertyName("TradeTransactionSuccess");
                    var value = ((InventoryService.OutTrade.TradeTransactionSuccess)al).Value;
                    serializer.Serialize(writer, value);
                } else if(al is InventoryService.OutTrade.NotEnoughItemsFailure) {
                    writer.WritePropertyName("NotEnoughItemsFailure");
                    var value = ((InventoryService.OutTrade.NotEnoughItemsFailure)al).Value;
                    serializer.Serialize(writer, value);
                } else if(al is InventoryService.OutTrade.CommonFailure) {
                    writer.WritePropertyName("CommonFailure");
                    var value = ((InventoryService.OutTrade.CommonFailure)al).Value;
                    serializer.Serialize(writer, value);
                } else if(al is InventoryService.OutTrade.UnknownBucketFailure) {
                    writer.WritePropertyName("UnknownBucketFailure");
                    var value = ((InventoryService.OutTrade.UnknownBucketFailure)al).Value;
                    serializer.Serialize(writer, value);
                } else if(al is InventoryService.OutTrade.UnknownItemsFailure) {
                    writer.WritePropertyName("UnknownItemsFailure");
                    var value = ((InventoryService.OutTrade.UnknownItemsFailure)al).Value;
                    serializer.Serialize(writer, value);
                } else {
                    throw new Exception("Unknown OutTrade type: " + al);
                }
                writer.WriteEndObject();
            }

            /// <summary>
            /// Loads the object, takes its first property and deserializes that property's value as
            /// the payload type chosen by name. For example, {"TradeTransactionSuccess":{...}}
            /// yields a TradeTransactionSuccess case, and later properties are ignored.
            /// </summary>
            public override OutTrade ReadJson(JsonReader reader, Type objectType, OutTrade existingValue, bool hasExistingValue, JsonSerializer serializer) {
                var j = JObject.Load(reader);
                var fst = j.Properties().First();
                switch(fst.Name) {
                    case "TradeTransactionSuccess":
                        var value = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.TradeTransactionSuccess>(fst.Value.CreateReader());
                        return new OutTrade.TradeTransactionSuccess(value);
                    case "NotEnoughItemsFailure":
                        var value2 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.NotEnoughItemsFailure>(fst.Value.CreateReader());
                        return new OutTrade.NotEnoughItemsFailure(value2);
                    case "CommonFailure":
                        var value3 = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(fst.Value.CreateReader());
                        return new OutTrade.CommonFailure(value3);
                    case "UnknownBucketFailure":
                        var value4 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownBucketFailure>(fst.Value.CreateReader());
                        return new OutTrade.UnknownBucketFailure(value4);
                    case "UnknownItemsFailure":
                        var value5 = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.UnknownItemsFailure>(fst.Value.CreateReader());
                        return new OutTrade.UnknownItemsFailure(value5);
                    // Unknown first property names throw with that name in the message; an empty
                    // object has already thrown earlier, at First().
                    default:
                        throw new Exception("Unknown OutTrade type: " + fst.Name);
                }
            }
        }
        #endregion

    }
}
