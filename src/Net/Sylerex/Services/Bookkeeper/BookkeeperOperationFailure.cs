/*
 * Models a closed set of thirteen failure cases as an abstract base with one sealed nested wrapper
 * per case, each holding a payload of the namespace-level type with the same name. Code branches
 * on a case through the visitor, where each wrapper's Visit calls the overload for its own type,
 * or unwraps it with the explicit conversions. The converter writes a failure as a JSON object
 * with one property named after the case whose value is the payload, and reads it back by
 * switching on that name. A new case needs a wrapper, a visitor overload and a branch in each
 * converter method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using IRT.Marshaller;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Bookkeeper
{

    /// <summary>
    /// Attaches the converter below to this base type, which gives every case the single-key JSON
    /// shape; the nested wrappers carry no serialization attribute of their own.
    /// </summary>
    [JsonConverter(typeof(BookkeeperOperationFailure_JsonNetConverter))]
    public abstract class BookkeeperOperationFailure
    {
        /// <summary>
        /// The private constructor lets only the nested classes derive, so the thirteen sealed
        /// wrappers below are the complete set of cases and the converter's if-chain and switch can
        /// cover all of them.
        /// </summary>
        private BookkeeperOperationFailure() {}
        
        /// <summary>
        /// Double dispatch entry point: each wrapper overrides this to pass itself to the visitor,
        /// so the visitor receives the concrete case without the caller doing any type test.
        /// </summary>
        public abstract void Visit(IBookkeeperOperationFailureVisitor visitor);
        
        /// <summary>
        /// Every wrapper has the same shape: a constructor that stores the payload, a Value getter,
        /// a Visit override and two explicit conversions. The payload type is written fully
        /// qualified because inside this class the bare name would resolve to the nested wrapper
        /// itself rather than the namespace-level type.
        /// </summary>
        public sealed class GrantCommonFailure : BookkeeperOperationFailure
        {
            /// <summary>
            /// Stores the payload as given, with no null check, so a wrapper around null can be
            /// built and then serialized.
            /// </summary>
            public GrantCommonFailure(Net.Sylerex.Services.Bookkeeper.GrantCommonFailure value)
            {
                Value = value;
            }
            
            /// <summary>
            /// The private setter means Value is fixed once the constructor has run, but the
            /// payload object itself can still be changed through this reference.
            /// </summary>
            public Net.Sylerex.Services.Bookkeeper.GrantCommonFailure Value {get; private set;}
            
            /// <summary>
            /// Here this has the static type GrantCommonFailure, so compile-time overload
            /// resolution picks visitor.Visit(GrantCommonFailure); the same line in every other
            /// wrapper selects that wrapper's own overload.
            /// </summary>
            public override void Visit(IBookkeeperOperationFailureVisitor visitor) => visitor.Visit(this);
            
            /// <summary>
            /// Unwraps to the payload; converting a null wrapper throws NullReferenceException
            /// because m.Value is read.
            /// </summary>
            public static explicit operator Net.Sylerex.Services.Bookkeeper.GrantCommonFailure(GrantCommonFailure m) => m.Value;
            /// <summary>
            /// Wraps a payload by calling the constructor, so each conversion creates a new wrapper
            /// instance.
            /// </summary>
            public static explicit operator GrantCommonFailure(Net.Sylerex.Services.Bookkeeper.GrantCommonFailure m) => new GrantCommonFailure(m);
        }
        /// <summary>
        /// The remaining wrappers repeat the GrantCommonFailure pattern exactly and differ only in
        /// payload type; their declaration order matches the order of the visitor overloads and of
        /// the converter branches.
        /// </summary>
        public sealed class GrantUnknownItemsFailure : BookkeeperOperationFailure
        {
            public GrantUnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.GrantUnknownItemsFailure value)
            {
                Value = value;
            }
            
            public Net.Sylerex.Services.Bookkeeper.GrantUnknownItemsFailure Value {get; private set;}
            
            public override void Visit(IBookkeeperOperationFailureVisitor visitor) => visitor.Visit(this);
            
            public static explicit operator Net.Sylerex.Services.Bookkeeper.GrantUnknownItemsFailure(GrantUnknownItemsFailure m) => m.Value;
            public static explicit operator GrantUnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.GrantUnknownItemsFailure m) => new GrantUnknownItemsFailure(m);
        }
        /// <summary>
        /// Dispose group: four cases, each mapped one to one to its own payload type and its own
        /// JSON tag.
        /// </summary>
        public sealed class DisposeCommonFailure : BookkeeperOperationFailure
        {
            public DisposeCommonFailure(Net.Sylerex.Services.Bookkeeper.DisposeCommonFailure value)
            {
                Value = value;
            }
            
            public Net.Sylerex.Services.Bookkeeper.DisposeCommonFailure Value {get; private set;}
            
            public override void Visit(IBookkeeperOperationFailureVisitor visitor) => visitor.Visit(this);
            
            public static explicit operator Net.Sylerex.Services.Bookkeeper.DisposeCommonFailure(DisposeCommonFailure m) => m.Value;
            public static explicit operator DisposeCommonFailure(Net.Sylerex.Services.Bookkeeper.DisposeCommonFailure m) => new DisposeCommonFailure(m);
        }
        public sealed class DisposeNotEnoughItemsFailure : BookkeeperOperationFailure
        {
            public DisposeNotEnoughItemsFailure(Net.Sylerex.Services.Bookkeeper.DisposeNotEnoughItemsFailure value)
            {
                Value = value;
            }
            
            public Net.Sylerex.Services.Bookkeeper.DisposeNotEnoughItemsFailure Value {get; private set;}
            
            public override void Visit(IBookkeeperOperationFailureVisitor visitor) => visitor.Visit(this);
            
            public static explicit operator Net.Sylerex.Services.Bookkeeper.DisposeNotEnoughItemsFailure(DisposeNotEnoughItemsFailure m) => m.Value;
            public static explicit operator DisposeNotEnoughItemsFailure(Net.Sylerex.Services.Bookkeeper.DisposeNotEnoughItemsFailure m) => new DisposeNotEnoughItemsFailure(m);
        }
        public sealed class DisposeUnknownBucketFailure : BookkeeperOperationFailure
        {
            public DisposeUnknownBucketFailure(Net.Sylerex.Services.Bookkeeper.DisposeUnknownBucketFailure value)
            {
                Value = value;
            }
            
            public Net.Sylerex.Services.Bookkeeper.DisposeUnknownBucketFailure Value {get; private set;}
            
            public override void Visit(IBookkeeperOperationFailureVisitor visitor) => visitor.Visit(this);
            
            public static explicit operator Net.Sylerex.Services.Bookkeeper.DisposeUnknownBucketFailure(DisposeUnknownBucketFailure m) => m.Value;
            public static explicit operator DisposeUnknownBucketFailure(Net.Sylerex.Services.Bookkeeper.DisposeUnknownBucketFailure m) => new DisposeUnknownBucketFailure(m);
        }
        public sealed class DisposeUnknownItemsFailure : BookkeeperOperationFailure
        {
            public DisposeUnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.DisposeUnknownItemsFailure value)
            {
                Value = value;
            }
            
            public Net.Sylerex.Services.Bookkeeper.DisposeUnknownItemsFailure Value {get; private set;}
            
            public override void Visit(IBookkeeperOperationFailureVisitor visitor) => visitor.Visit(this);
            
            public static explicit operator Net.Sylerex.Services.Bookkeeper.DisposeUnknownItemsFailure(DisposeUnknownItemsFailure m) => m.Value;
            public static explicit operator DisposeUnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.DisposeUnknownItemsFailure m) => new DisposeUnknownItemsFailure(m);
        }
        /// <summary>
        /// The trade group has the same four kinds as the dispose group (common, not enough items,
        /// unknown bucket, unknown items), each with a distinct payload type.
        /// </summary>
        public sealed class TradeCommonFailure : BookkeeperOperationFailure
        {
            public TradeCommonFailure(Net.Sylerex.Services.Bookkeeper.TradeCommonFailure value)
            {
                Value = value;
            }
            
            public Net.Sylerex.Services.Bookkeeper.TradeCommonFailure Value {get; private set;}
            
            public override void Visit(IBookkeeperOperationFailureVisitor visitor) => visitor.Visit(this);
            
            public static explicit operator Net.Sylerex.Services.Bookkeeper.TradeCommonFailure(TradeCommonFailure m) => m.Value;
            public static explicit operator TradeCommonFailure(Net.Sylerex.Services.Bookkeeper.TradeCommonFailure m) => new TradeCommonFailure(m);
        }
        public sealed class TradeNotEnoughItemsFailure : BookkeeperOperationFailure
        {
            public TradeNotEnoughItemsFailure(Net.Sylerex.Services.Bookkeeper.TradeNotEnoughItemsFailure value)
            {
                Value = value;
            }
            
            public Net.Sylerex.Services.Bookkeeper.TradeNotEnoughItemsFailure Value {get; private set;}
            
            public override void Visit(IBookkeeperOperationFailureVisitor visitor) => visitor.Visit(this);
            
            public static explicit operator Net.Sylerex.Services.Bookkeeper.TradeNotEnoughItemsFailure(TradeNotEnoughItemsFailure m) => m.Value;
            public static explicit operator TradeNotEnoughItemsFailure(Net.Sylerex.Services.Bookkeeper.TradeNotEnoughItemsFailure m) => new TradeNotEnoughItemsFailure(m);
        }
        public sealed class TradeUnknownBucketFailure : BookkeeperOperationFailure
        {
            public TradeUnknownBucketFailure(Net.Sylerex.Services.Bookkeeper.TradeUnknownBucketFailure value)
            {
                Value = value;
            }
            
            public Net.Sylerex.Services.Bookkeeper.TradeUnknownBucketFailure Value {get; private set;}
            
            public override void Visit(IBookkeeperOperationFailureVisitor visitor) => visitor.Visit(this);
            
            public static explicit operator Net.Sylerex.Services.Bookkeeper.TradeUnknownBucketFailure(TradeUnknownBucketFailure m) => m.Value;
            public static explicit operator TradeUnknownBucketFailure(Net.Sylerex.Services.Bookkeeper.TradeUnknownBucketFailure m) => new TradeUnknownBucketFailure(m);
        }
        public sealed class TradeUnknownItemsFailure : BookkeeperOperationFailure
        {
            public TradeUnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.TradeUnknownItemsFailure value)
            {
                Value = value;
            }
            
            public Net.Sylerex.Services.Bookkeeper.TradeUnknownItemsFailure Value {get; private set;}
            
            public override void Visit(IBookkeeperOperationFailureVisitor visitor) => visitor.Visit(this);
            
            public static explicit operator Net.Sylerex.Services.Bookkeeper.TradeUnknownItemsFailure(TradeUnknownItemsFailure m) => m.Value;
            public static explicit operator TradeUnknownItemsFailure(Net.Sylerex.Services.Bookkeeper.TradeUnknownItemsFailure m) => new TradeUnknownItemsFailure(m);
        }
        /// <summary>
        /// The drop group has only the common and unknown-bucket cases, and the migrate group below
        /// only the common one, so the visitor has no overloads for other combinations.
        /// </summary>
        public sealed class DropCommonFailure : BookkeeperOperationFailure
        {
            public DropCommonFailure(Net.Sylerex.Services.Bookkeeper.DropCommonFailure value)
            {
                Value = value;
            }
            
            public Net.Sylerex.Services.Bookkeeper.DropCommonFailure Value {get; private set;}
            
            public override void Visit(IBookkeeperOperationFailureVisitor visitor) => visitor.Visit(this);
            
            public static explicit operator Net.Sylerex.Services.Bookkeeper.DropCommonFailure(DropCommonFailure m) => m.Value;
            public static explicit operator DropCommonFailure(Net.Sylerex.Services.Bookkeeper.DropCommonFailure m) => new DropCommonFailure(m);
        }
        public sealed class DropUnknownBucketFailure : BookkeeperOperationFailure
        {
            public DropUnknownBucketFailure(Net.Sylerex.Services.Bookkeeper.DropUnknownBucketFailure value)
            {
                Value = value;
            }
            
            public Net.Sylerex.Services.Bookkeeper.DropUnknownBucketFailure Value {get; private set;}
            
            public override void Visit(IBookkeeperOperationFailureVisitor visitor) => visitor.Visit(this);
            
            public static explicit operator Net.Sylerex.Services.Bookkeeper.DropUnknownBucketFailure(DropUnknownBucketFailure m) => m.Value;
            public static explicit operator DropUnknownBucketFailure(Net.Sylerex.Services.Bookkeeper.DropUnknownBucketFailure m) => new DropUnknownBucketFailure(m);
        }
        /// <summary>
        /// Last case in the closed set; it is also the last branch in WriteJson and the last label
        /// in ReadJson.
        /// </summary>
        public sealed class MigrateCommonFailure : BookkeeperOperationFailure
        {
            public MigrateCommonFailure(Net.Sylerex.Services.Bookkeeper.MigrateCommonFailure value)
            {
                Value = value;
            }
            
            public Net.Sylerex.Services.Bookkeeper.MigrateCommonFailure Value {get; private set;}
            
            public override void Visit(IBookkeeperOperationFailureVisitor visitor) => visitor.Visit(this);
            
            public static explicit operator Net.Sylerex.Services.Bookkeeper.MigrateCommonFailure(MigrateCommonFailure m) => m.Value;
            public static explicit operator MigrateCommonFailure(Net.Sylerex.Services.Bookkeeper.MigrateCommonFailure m) => new MigrateCommonFailure(m);
        }
            
        /// <summary>
        /// An implementation must supply all thirteen overloads, so adding a case here forces every
        /// visitor to be updated at compile time, whereas the converter's if-chain and switch
        /// compile unchanged and only fail at run time.
        /// </summary>
        public interface IBookkeeperOperationFailureVisitor
        {
            void Visit(GrantCommonFailure visitor);
            void Visit(GrantUnknownItemsFailure visitor);
            void Visit(DisposeCommonFailure visitor);
            void Visit(DisposeNotEnoughItemsFailure visitor);
            void Visit(DisposeUnknownBucketFailure visitor);
            void Visit(DisposeUnknownItemsFailure visitor);
            void Visit(TradeCommonFailure visitor);
            void Visit(TradeNotEnoughItemsFailure visitor);
            void Visit(TradeUnknownBucketFailure visitor);
            void Visit(TradeUnknownItemsFailure visitor);
            void Visit(DropCommonFailure visitor);
            void Visit(DropUnknownBucketFailure visitor);
            void Visit(MigrateCommonFailure visitor);
        }
    }

    /// <summary>
    /// Converts between a BookkeeperOperationFailure and a JSON object holding exactly one property
    /// keyed by case name. Payloads are handed to the supplied serializer in both directions, so
    /// their own converters and the serializer's settings apply inside the property value.
    /// </summary>
    public class BookkeeperOperationFailure_JsonNetConverter : JsonNetConverter<BookkeeperOperationFailure>
    {
        public BookkeeperOperationFailure_JsonNetConverter() {}

        private static Dictionary<string, int> dmr;

        /// <summary>
        /// For example, a GrantUnknownItemsFailure wrapper is written as
        /// {"GrantUnknownItemsFailure": &lt;payload JSON&gt;}: start object, property name,
        /// payload, end object.
        /// </summary>
        public override void WriteJson(JsonWriter writer, BookkeeperOperationFailure al, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            
            // Each branch tests with is and then casts with as; the branch order does not affect
            // which one matches, because the wrappers are sealed siblings and a value can match at
            // most one.
            if (al is BookkeeperOperationFailure.GrantCommonFailure) {
                // The tags are string literals equal to the class names rather than nameof
                // expressions, so renaming a wrapper leaves the wire format unchanged unless the
                // literals here and in ReadJson are edited too.
                writer.WritePropertyName("GrantCommonFailure");
                var value = (al as BookkeeperOperationFailure.GrantCommonFailure).Value;
                // The unwrapped payload is serialized, not the wrapper, so the JSON contains no
                // Value property.
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperationFailure.GrantUnknownItemsFailure) {
                writer.WritePropertyName("GrantUnknownItemsFailure");
                var value = (al as BookkeeperOperationFailure.GrantUnknownItemsFailure).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperationFailure.DisposeCommonFailure) {
                writer.WritePropertyName("DisposeCommonFailure");
                var value = (al as BookkeeperOperationFailure.DisposeCommonFailure).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperationFailure.DisposeNotEnoughItemsFailure) {
                writer.WritePropertyName("DisposeNotEnoughItemsFailure");
                var value = (al as BookkeeperOperationFailure.DisposeNotEnoughItemsFailure).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperationFailure.DisposeUnknownBucketFailure) {
                writer.WritePropertyName("DisposeUnknownBucketFailure");
                var value = (al as BookkeeperOperationFailure.DisposeUnknownBucketFailure).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperationFailure.DisposeUnknownItemsFailure) {
                writer.WritePropertyName("DisposeUnknownItemsFailure");
                var value = (al as BookkeeperOperationFailure.DisposeUnknownItemsFailure).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperationFailure.TradeCommonFailure) {
                writer.WritePropertyName("TradeCommonFailure");
                var value = (al as BookkeeperOperationFailure.TradeCommonFailure).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperationFailure.TradeNotEnoughItemsFailure) {
                writer.WritePropertyName("TradeNotEnoughItemsFailure");
                var value = (al as BookkeeperOperationFailure.TradeNotEnoughItemsFailure).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperationFailure.TradeUnknownBucketFailure) {
                writer.WritePropertyName("TradeUnknownBucketFailure");
                var value = (al as BookkeeperOperationFailure.TradeUnknownBucketFailure).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperationFailure.TradeUnknownItemsFailure) {
                writer.WritePropertyName("TradeUnknownItemsFailure");
                var value = (al as BookkeeperOperationFailure.TradeUnknownItemsFailure).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperationFailure.DropCommonFailure) {
                writer.WritePropertyName("DropCommonFailure");
                var value = (al as BookkeeperOperationFailure.DropCommonFailure).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperationFailure.DropUnknownBucketFailure) {
                writer.WritePropertyName("DropUnknownBucketFailure");
                var value = (al as BookkeeperOperationFailure.DropUnknownBucketFailure).Value;
                serializer.Serialize(writer, value);
            } else if (al is BookkeeperOperationFailure.MigrateCommonFailure) {
                writer.WritePropertyName("MigrateCommonFailure");
                var value = (al as BookkeeperOperationFailure.MigrateCommonFailure).Value;
                serializer.Serialize(writer, value);
            } else {
                // A null argument fails every is test and lands here just as an unrecognised
                // subclass does; by this point WriteStartObject has already been written to the
                // writer.
                throw new System.Exception("Unknown BookkeeperOperationFailure type: " + al);
            }
            // Closes the object opened at the start; it is reached only after exactly one branch
            // has written its property and payload.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Reads the inverse shape: loads the whole object, takes its first property's name as the
        /// case tag and deserializes that property's value as the matching payload type.
        /// existingValue and hasExistingValue are ignored, so each call returns a new wrapper.
        /// </summary>
        public override BookkeeperOperationFailure ReadJson(JsonReader reader, System.Type objectType, BookkeeperOperationFailure existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // JObject.Load buffers the entire object and needs the current token to start an
            // object; a JSON null or an array here makes it throw.
            JObject jsonObject = JObject.Load(reader);
            // Only the first property is used. An empty object makes First throw
            // InvalidOperationException, and properties after the first are ignored, so
            // {"DropCommonFailure": {...}, "X": 1} reads as a DropCommonFailure.
            JProperty singleProp = jsonObject.Properties().First();
            // A C# string switch compares ordinally, so the tag must match exactly and
            // case-sensitively; "grantcommonfailure" falls to the default branch.
            switch (singleProp.Name)
            {
                case "GrantCommonFailure": {
                    // CreateReader gives a fresh reader over just the property value, so the
                    // payload is deserialized in isolation with the same serializer and settings.
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.GrantCommonFailure>(singleProp.Value.CreateReader());
                    return new BookkeeperOperationFailure.GrantCommonFailure(tval);
                }
                case "GrantUnknownItemsFailure": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.GrantUnknownItemsFailure>(singleProp.Value.CreateReader());
                    return new BookkeeperOperationFailure.GrantUnknownItemsFailure(tval);
                }
                case "DisposeCommonFailure": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.DisposeCommonFailure>(singleProp.Value.CreateReader());
                    return new BookkeeperOperationFailure.DisposeCommonFailure(tval);
                }
                case "DisposeNotEnoughItemsFailure": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.DisposeNotEnoughItemsFailure>(singleProp.Value.CreateReader());
                    return new BookkeeperOperationFailure.DisposeNotEnoughItemsFailure(tval);
                }
                case "DisposeUnknownBucketFailure": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.DisposeUnknownBucketFailure>(singleProp.Value.CreateReader());
                    return new BookkeeperOperationFailure.DisposeUnknownBucketFailure(tval);
                }
                case "DisposeUnknownItemsFailure": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.DisposeUnknownItemsFailure>(singleProp.Value.CreateReader());
                    return new BookkeeperOperationFailure.DisposeUnknownItemsFailure(tval);
                }
                case "TradeCommonFailure": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.TradeCommonFailure>(singleProp.Value.CreateReader());
                    return new BookkeeperOperationFailure.TradeCommonFailure(tval);
                }
                case "TradeNotEnoughItemsFailure": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.TradeNotEnoughItemsFailure>(singleProp.Value.CreateReader());
                    return new BookkeeperOperationFailure.TradeNotEnoughItemsFailure(tval);
                }
                case "TradeUnknownBucketFailure": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.TradeUnknownBucketFailure>(singleProp.Value.CreateReader());
                    return new BookkeeperOperationFailure.TradeUnknownBucketFailure(tval);
                }
                case "TradeUnknownItemsFailure": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.TradeUnknownItemsFailure>(singleProp.Value.CreateReader());
                    return new BookkeeperOperationFailure.TradeUnknownItemsFailure(tval);
                }
                case "DropCommonFailure": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.DropCommonFailure>(singleProp.Value.CreateReader());
                    return new BookkeeperOperationFailure.DropCommonFailure(tval);
                }
                case "DropUnknownBucketFailure": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.DropUnknownBucketFailure>(singleProp.Value.CreateReader());
                    return new BookkeeperOperationFailure.DropUnknownBucketFailure(tval);
                }
                case "MigrateCommonFailure": {
                    var tval = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.MigrateCommonFailure>(singleProp.Value.CreateReader());
                    return new BookkeeperOperationFailure.MigrateCommonFailure(tval);
                }
                default:
                    // An unrecognised tag throws with the tag in the message; no partial wrapper
                    // is returned.
                    throw new System.Exception("Unknown BookkeeperOperationFailure type: " + singleProp.Name);
            }
        }
    }
}
