/*
 * Defines the wire records for the matchmaking service's join, check and cancel calls, together
 * with Json.NET converters that fix their JSON shape. Each input record is a plain class whose
 * attribute binds it to a converter that writes lower-case property names. Each output is a closed
 * union of one success case and one CommonFailure case. Union converters write a one-property
 * object whose name is the case tag, and they read it back by switching on the first property's
 * name. A result can be branched on with its visitor rather than type checks, since the private
 * base constructors keep the case list fixed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

namespace Net.Sylerex.Services.Rush {
//Data
public static class MatchmakingService {
    /// <summary>
    /// The attribute makes Json.NET use the custom converter whenever an InJoin is serialized or
    /// deserialized, so the JSON keys come from that converter rather than from these property
    /// names.
    /// </summary>
    [JsonConverter(typeof(InJoin_JsonNetConverter))]
    public class InJoin {
        /// <summary>
        /// Type-identity constants returned by the getters below; the full name is the package and
        /// the class name joined with a dot.
        /// </summary>
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush.MatchmakingService";
        public static readonly string RTTI_CLASSNAME = "InJoin";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchmakingService.InJoin";

        public InJoin() {
        }

        public InJoin(MatchConfigID match, UserTraits userTraits, string group, Dictionary<string, string> meta) {
            Match = match;
            UserTraits = userTraits;
            Group = group;
            Meta = meta;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public MatchConfigID Match { get; set; }
        public UserTraits UserTraits { get; set; }
        public string Group { get; set; }
        public System.Collections.Generic.Dictionary<string, string> Meta { get; set; }
    }

    public class InJoin_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InJoin> {
        /// <summary>
        /// Writes match and userTraits unconditionally, and group and meta only when they are
        /// non-null; for example, Group null with Meta {"k":"v"} gives the keys match, userTraits
        /// and meta, with meta as the nested object {"k":"v"}. A null Match makes the ToString call
        /// throw.
        /// </summary>
        public override void WriteJson(JsonWriter writer, InJoin v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("match");
            writer.WriteValue(v.Match.ToString());
            writer.WritePropertyName("userTraits");
            serializer.Serialize(writer, v.UserTraits);
            if (v.Group != null) {
                writer.WritePropertyName("group");
                writer.WriteValue(v.Group);
            }
            if (v.Meta != null) {
                writer.WritePropertyName("meta");
                writer.WriteStartObject();
                // Each dictionary entry becomes one string property of the nested meta object; an
                // empty dictionary still writes meta as {}.
                foreach (var h in v.Meta) {
                    writer.WritePropertyName(h.Key.ToString());
                    writer.WriteValue(h.Value);
                }
                writer.WriteEndObject();
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Rebuilds an InJoin from a loaded JObject: match is parsed with MatchConfigID.From, and
        /// userTraits is handed to the serializer. If match or userTraits is absent, indexing
        /// yields null and the read throws instead of producing a partial record.
        /// </summary>
        public override InJoin ReadJson(JsonReader reader, Type objectType, InJoin existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var root = JObject.Load(reader);
            var userTraits = serializer.Deserialize<UserTraits>(root["userTraits"].CreateReader());
            string group = null;
            // An absent group key and an explicit JSON null both leave group null, which matches
            // the writer omitting the key when Group is null.
            if (root["group"] != null && root["group"].Type != JTokenType.Null) {
            group = root["group"].Value<string>();
            }
            Dictionary<string, string> meta = null;
            if (root["meta"] != null && root["meta"].Type != JTokenType.Null) {
                meta = new Dictionary<string, string>();
                // The cast assumes meta is a JSON object; each property value is converted to a
                // string, so {"a":1} yields the entry a -> "1".
                foreach (var h in ((JObject)root["meta"]).Properties()) {
                    var hItem = h.Value.Value<string>();
                    meta.Add(h.Name, hItem);
                }
            }
            return new InJoin(MatchConfigID.From(root["match"].Value<string>()), userTraits, group, meta);
        }
    }
    /// <summary>
    /// Result of join: either a MatchState or a CommonFailure. The private constructor lets only
    /// the nested classes derive from OutJoin, so the visitor interface covers every case.
    /// </summary>
    [JsonConverter(typeof(OutJoin_JsonNetConverter))]
    public abstract class OutJoin {
        public sealed class MatchState : OutJoin {
            public MatchState(Net.Sylerex.Services.Rush.MatchState value) {
                Value = value;
            }
            public Net.Sylerex.Services.Rush.MatchState Value { get; private set; }
            public override void Visit(IOutJoinVisitor visitor) {
                visitor.Visit(this);
            }
        }

        public sealed class CommonFailure : OutJoin {
            public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) {
                Value = value;
            }
            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
            public override void Visit(IOutJoinVisitor visitor) {
                visitor.Visit(this);
            }
            /// <summary>
            /// Explicit conversions to and from the shared failure type: unwrapping returns Value,
            /// and wrapping allocates a new case instance.
            /// </summary>
            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
                return m.Value;
            }
            public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
                return new CommonFailure(m);
            }
        }

        /// <summary>
        /// Double dispatch: each case calls the visitor overload for its own type, so a handler
        /// receives the concrete case without casting.
        /// </summary>
        public abstract void Visit(IOutJoinVisitor visitor);
        private OutJoin() {}

        public interface IOutJoinVisitor {
            void Visit(MatchState visitor);
            void Visit(CommonFailure visitor);
        }
    }

    public class OutJoin_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutJoin> {
        /// <summary>
        /// Writes {"MatchState": {"&lt;full class name&gt;": state}} for the state case and
        /// {"CommonFailure": failure} for the failure case; any other value reaches the throwing
        /// branch.
        /// </summary>
        public override void WriteJson(JsonWriter writer, OutJoin al, JsonSerializer serializer) {
            writer.WriteStartObject();
            if (al is OutJoin.MatchState) {
                writer.WritePropertyName("MatchState");
                var h = (al as OutJoin.MatchState).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(h.GetFullClassName());
                serializer.Serialize(writer, h);
                writer.WriteEndObject();
            } else if (al is OutJoin.CommonFailure) {
                writer.WritePropertyName("CommonFailure");
                var h = (al as OutJoin.CommonFailure).Value;
                serializer.Serialize(writer, h);
            }
            else {
throw new Exception("Unknown OutJoin type: " + al);
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Only the first property of the object is read, and its name selects the case; for the
        /// state case the property's value is passed directly to the serializer as a MatchState. An
        /// empty object makes First throw, and an unrecognised name throws with that name in the
        /// message.
        /// </summary>
        public override OutJoin ReadJson(JsonReader reader, Type objectType, OutJoin existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var root = JObject.Load(reader);
            var item = root.Properties().First();

            switch(item.Name) {
            case "MatchState": {
                var h = serializer.Deserialize<Net.Sylerex.Services.Rush.MatchState>(item.Value.CreateReader());
                return new OutJoin.MatchState(h);
            }
            case "CommonFailure": {
                var h = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(item.Value.CreateReader());
                return new OutJoin.CommonFailure(h);
            }
            default:
                throw new Exception("Unknown OutJoin type: " + item.Name);
            }
        }
    }
    [JsonConverter(typeof(InCheck_JsonNetConverter))]
    public class InCheck {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush.MatchmakingService";
        public static readonly string RTTI_CLASSNAME = "InCheck";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchmakingService.InCheck";

        public InCheck() {
        }

        public InCheck(MatchState state) {
            State = state;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public MatchState State { get; set; }
    }

    public class InCheck_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InCheck> {
        /// <summary>
        /// Writes {"state": {"&lt;full class name&gt;": state}}, nesting the state under its type
        /// name; a null State makes GetFullClassName throw.
        /// </summary>
        public override void WriteJson(JsonWriter writer, InCheck v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("state");
            writer.WriteStartObject();
            writer.WritePropertyName(v.State.GetFullClassName());
            serializer.Serialize(writer, v.State);
            writer.WriteEndObject();
            writer.WriteEndObject();
        }

        /// <summary>
        /// Reads the value under state through the serializer as a MatchState; a missing state key
        /// means CreateReader is called on null, which throws.
        /// </summary>
        public override InCheck ReadJson(JsonReader reader, Type objectType, InCheck existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var root = JObject.Load(reader);
            return new InCheck(serializer.Deserialize<MatchState>(root["state"].CreateReader()));
        }
    }
    /// <summary>
    /// Result of check, with the same two cases and JSON layout as OutJoin; the private constructor
    /// again closes the set of cases.
    /// </summary>
    [JsonConverter(typeof(OutCheck_JsonNetConverter))]
    public abstract class OutCheck {
        public sealed class MatchState : OutCheck {
            public MatchState(Net.Sylerex.Services.Rush.MatchState value) {
                Value = value;
            }
            public Net.Sylerex.Services.Rush.MatchState Value { get; private set; }
            public override void Visit(IOutCheckVisitor visitor) {
                visitor.Visit(this);
            }
        }

        public sealed class CommonFailure : OutCheck {
            public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) {
                Value = value;
            }
            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
            public override void Visit(IOutCheckVisitor visitor) {
                visitor.Visit(this);
            }
            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
                return m.Value;
            }
            public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
                return new CommonFailure(m);
            }
        }

        public abstract void Visit(IOutCheckVisitor visitor);
        private OutCheck() {}

        public interface IOutCheckVisitor {
            void Visit(MatchState visitor);
            void Visit(CommonFailure visitor);
        }
    }

    public class OutCheck_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutCheck> {
        /// <summary>
        /// Same layout as the join result: one property named after the case, with the state case
        /// wrapped once more under its full class name.
        /// </summary>
        public override void WriteJson(JsonWriter writer, OutCheck al, JsonSerializer serializer) {
            writer.WriteStartObject();
            if (al is OutCheck.MatchState) {
                writer.WritePropertyName("MatchState");
                var h = (al as OutCheck.MatchState).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(h.GetFullClassName());
                serializer.Serialize(writer, h);
                writer.WriteEndObject();
            } else if (al is OutCheck.CommonFailure) {
                writer.WritePropertyName("CommonFailure");
                var h = (al as OutCheck.CommonFailure).Value;
                serializer.Serialize(writer, h);
            }
            else {
throw new Exception("Unknown OutCheck type: " + al);
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Selects the case from the first property's name; an empty object or an unknown name
        /// throws.
        /// </summary>
        public override OutCheck ReadJson(JsonReader reader, Type objectType, OutCheck existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var root = JObject.Load(reader);
            var item = root.Properties().First();

            switch(item.Name) {
            case "MatchState": {
                var h = serializer.Deserialize<Net.Sylerex.Services.Rush.MatchState>(item.Value.CreateReader());
                return new OutCheck.MatchState(h);
            }
            case "CommonFailure": {
                var h = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(item.Value.CreateReader());
                return new OutCheck.CommonFailure(h);
            }
            default:
                throw new Exception("Unknown OutCheck type: " + item.Name);
            }
        }
    }
    /// <summary>
    /// Input for cancel, carrying only a MatchConfigID.
    /// </summary>
    [JsonConverter(typeof(InCancel_JsonNetConverter))]
    public class InCancel {
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.rush.MatchmakingService";
        public static readonly string RTTI_CLASSNAME = "InCancel";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchmakingService.InCancel";

        public InCancel() {
        }

        public InCancel(MatchConfigID id) {
            Id = id;
        }

        public string GetPackageName() { return RTTI_PACKAGE; }
        public string GetClassName() { return RTTI_CLASSNAME; }
        public string GetFullClassName() { return RTTI_FULLCLASSNAME; }

        public MatchConfigID Id { get; set; }
    }

    public class InCancel_JsonNetConverter : IRT.Marshaller.JsonNetConverter<InCancel> {
        /// <summary>
        /// Writes {"id": "&lt;id string&gt;"} using the id's ToString form; ReadJson parses it back
        /// with MatchConfigID.From, so the two must round-trip.
        /// </summary>
        public override void WriteJson(JsonWriter writer, InCancel v, JsonSerializer serializer) {
            writer.WriteStartObject();
            writer.WritePropertyName("id");
            writer.WriteValue(v.Id.ToString());
            writer.WriteEndObject();
        }

        public override InCancel ReadJson(JsonReader reader, Type objectType, InCancel existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var root = JObject.Load(reader);
            return new InCancel(MatchConfigID.From(root["id"].Value<string>()));
        }
    }
    /// <summary>
    /// Result of cancel: CommonSuccess or CommonFailure, closed by the private constructor so the
    /// visitor covers both.
    /// </summary>
    [JsonConverter(typeof(OutCancel_JsonNetConverter))]
    public abstract class OutCancel {
        public sealed class CommonSuccess : OutCancel {
            public CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess value) {
                Value = value;
            }
            public Net.Sylerex.Services.Shared.CommonSuccess Value { get; private set; }
            public override void Visit(IOutCancelVisitor visitor) {
                visitor.Visit(this);
            }
            /// <summary>
            /// Explicit conversions let the shared success value be wrapped into this case and
            /// unwrapped from it.
            /// </summary>
            public static explicit operator Net.Sylerex.Services.Shared.CommonSuccess(CommonSuccess m) {
                return m.Value;
            }
            public static explicit operator CommonSuccess(Net.Sylerex.Services.Shared.CommonSuccess m) {
                return new CommonSuccess(m);
            }
        }

        public sealed class CommonFailure : OutCancel {
            public CommonFailure(Net.Sylerex.Services.Shared.CommonFailure value) {
                Value = value;
            }
            public Net.Sylerex.Services.Shared.CommonFailure Value { get; private set; }
            public override void Visit(IOutCancelVisitor visitor) {
                visitor.Visit(this);
            }
            public static explicit operator Net.Sylerex.Services.Shared.CommonFailure(CommonFailure m) {
                return m.Value;
            }
            public static explicit operator CommonFailure(Net.Sylerex.Services.Shared.CommonFailure m) {
                return new CommonFailure(m);
            }
        }

        public abstract void Visit(IOutCancelVisitor visitor);
        private OutCancel() {}

        public interface IOutCancelVisitor {
            void Visit(CommonSuccess visitor);
            void Visit(CommonFailure visitor);
        }
    }

    public class OutCancel_JsonNetConverter : IRT.Marshaller.JsonNetConverter<OutCancel> {
        /// <summary>
        /// Unlike the other two results, neither case here gets an extra type-name wrapper:
        /// CommonSuccess writes {"CommonSuccess": value} and CommonFailure writes {"CommonFailure":
        /// value}.
        /// </summary>
        public override void WriteJson(JsonWriter writer, OutCancel al, JsonSerializer serializer) {
            writer.WriteStartObject();
            if (al is OutCancel.CommonSuccess) {
                writer.WritePropertyName("CommonSuccess");
                var h = (al as OutCancel.CommonSuccess).Value;
                serializer.Serialize(writer, h);
            } else if (al is OutCancel.CommonFailure) {
                writer.WritePropertyName("CommonFailure");
                var h = (al as OutCancel.CommonFailure).Value;
                serializer.Serialize(writer, h);
            }
            else {
throw new Exception("Unknown OutCancel type: " + al);
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Switches on the first property name; both cases deserialize the property value directly,
        /// and an empty or unrecognised object throws.
        /// </summary>
        public override OutCancel ReadJson(JsonReader reader, Type objectType, OutCancel existingValue, bool hasExistingValue, JsonSerializer serializer) {
            var root = JObject.Load(reader);
            var item = root.Properties().First();

            switch(item.Name) {
            case "CommonSuccess": {
                var h = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonSuccess>(item.Value.CreateReader());
                return new OutCancel.CommonSuccess(h);
            }
            case "CommonFailure": {
                var h = serializer.Deserialize<Net.Sylerex.Services.Shared.CommonFailure>(item.Value.CreateReader());
                return new OutCancel.CommonFailure(h);
            }
            default:
                throw new Exception("Unknown OutCancel type: " + item.Name);
            }
        }
    }
}
}
