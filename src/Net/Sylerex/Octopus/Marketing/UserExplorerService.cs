/*
 * Declares three reply unions, OutEstimate, OutExplore and OutDownload, each with a single case
 * that wraps Common.BasicFailure and each with its own converter. Every union base has only a
 * private constructor, so no class outside it can derive and the case list stays closed. Each
 * converter writes the case as a one-property object keyed by the case name, and when reading it
 * switches on that key to rebuild the case. A new case must be added to the union and to both
 * methods of its converter.
 */
using System;
using IRT.Marshaller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Net.Sylerex.Octopus.Marketing
{
    /// <summary>
    /// Replies of UserExplorerService. Each is a union keyed by case name; the only case these
    /// callers know is BasicFailure.
    /// </summary>
    public static class UserExplorerService
    {
        [JsonConverter(typeof(OutEstimate_JsonNetConverter))]
        public abstract class OutEstimate
        {
            /// <summary>
            /// Nested case classes may call this private constructor; nothing outside the union
            /// can.
            /// </summary>
            private OutEstimate() {}

            /// <summary>
            /// The case shares its name with Common.BasicFailure, which is why the wrapped type is
            /// written with global::.
            /// </summary>
            public sealed class BasicFailure : OutEstimate
            {
                public BasicFailure(global::Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                /// <summary>
                /// The constructor sets this once, and the private setter keeps outside code from
                /// replacing it.
                /// </summary>
                public global::Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
            }
        }

        /// <summary>
        /// Writes a one-property object keyed by the case name, e.g. {"BasicFailure": {...}}, and reads it back.
        /// </summary>
        public class OutEstimate_JsonNetConverter : JsonNetConverter<OutEstimate>
        {
            public override void WriteJson(JsonWriter writer, OutEstimate al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // The throw comes after WriteStartObject, so a failed write leaves an open object
                // in the writer.
                if (al is OutEstimate.BasicFailure) { writer.WritePropertyName("BasicFailure"); serializer.Serialize(writer, ((OutEstimate.BasicFailure)al).Value); }
                else throw new Exception("Unknown OutEstimate type: " + al);
                writer.WriteEndObject();
            }

            public override OutEstimate ReadJson(JsonReader reader, Type objectType, OutEstimate existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // Only the first property is read. Further properties are ignored, and an empty
                // object makes First throw.
                var property = JObject.Load(reader).Properties().First();
                switch (property.Name)
                {
                    // The key comparison is case-sensitive, so "basicFailure" falls to the default
                    // and throws.
                    case "BasicFailure": return new OutEstimate.BasicFailure(property.Value.ToObject<global::Net.Sylerex.Octopus.Common.BasicFailure>(serializer));
                    default: throw new Exception("Unknown OutEstimate type: " + property.Name);
                }
            }
        }

        [JsonConverter(typeof(OutExplore_JsonNetConverter))]
        public abstract class OutExplore
        {
            /// <summary>
            /// As with OutEstimate, the private constructor closes the case list.
            /// </summary>
            private OutExplore() {}

            public sealed class BasicFailure : OutExplore
            {
                public BasicFailure(global::Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                public global::Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
            }
        }

        /// <summary>
        /// Writes a one-property object keyed by the case name, e.g. {"BasicFailure": {...}}, and reads it back.
        /// </summary>
        public class OutExplore_JsonNetConverter : JsonNetConverter<OutExplore>
        {
            public override void WriteJson(JsonWriter writer, OutExplore al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // This uses the same single-case type test as OutEstimate: anything that isn't
                // BasicFailure throws after the object has been opened.
                if (al is OutExplore.BasicFailure) { writer.WritePropertyName("BasicFailure"); serializer.Serialize(writer, ((OutExplore.BasicFailure)al).Value); }
                else throw new Exception("Unknown OutExplore type: " + al);
                writer.WriteEndObject();
            }

            public override OutExplore ReadJson(JsonReader reader, Type objectType, OutExplore existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // Reads only the first property, like the other union converters.
                var property = JObject.Load(reader).Properties().First();
                switch (property.Name)
                {
                    // The inner object is converted with the same serializer, so
                    // Common.BasicFailure uses its own converter.
                    case "BasicFailure": return new OutExplore.BasicFailure(property.Value.ToObject<global::Net.Sylerex.Octopus.Common.BasicFailure>(serializer));
                    default: throw new Exception("Unknown OutExplore type: " + property.Name);
                }
            }
        }

        [JsonConverter(typeof(OutDownload_JsonNetConverter))]
        public abstract class OutDownload
        {
            /// <summary>
            /// Closed the same way: only nested cases can derive.
            /// </summary>
            private OutDownload() {}

            public sealed class BasicFailure : OutDownload
            {
                public BasicFailure(global::Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                public global::Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
            }
        }

        /// <summary>
        /// Writes a one-property object keyed by the case name, e.g. {"BasicFailure": {...}}, and reads it back.
        /// </summary>
        public class OutDownload_JsonNetConverter : JsonNetConverter<OutDownload>
        {
            public override void WriteJson(JsonWriter writer, OutDownload al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // The case's Value, not the case object itself, is what lands under the key.
                if (al is OutDownload.BasicFailure) { writer.WritePropertyName("BasicFailure"); serializer.Serialize(writer, ((OutDownload.BasicFailure)al).Value); }
                else throw new Exception("Unknown OutDownload type: " + al);
                writer.WriteEndObject();
            }

            public override OutDownload ReadJson(JsonReader reader, Type objectType, OutDownload existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var property = JObject.Load(reader).Properties().First();
                switch (property.Name)
                {
                    // Any key other than exactly "BasicFailure" throws, with the key in the
                    // message.
                    case "BasicFailure": return new OutDownload.BasicFailure(property.Value.ToObject<global::Net.Sylerex.Octopus.Common.BasicFailure>(serializer));
                    default: throw new Exception("Unknown OutDownload type: " + property.Name);
                }
            }
        }
    }
}
