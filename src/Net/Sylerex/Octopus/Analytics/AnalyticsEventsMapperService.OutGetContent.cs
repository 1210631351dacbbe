/*
 * Result of the getContent call: either the AppEntityContent asked for or a BasicFailure from the
 * analytics service. It works like the other result types of this service. A closed set of nested
 * case classes each wrap one payload, and a visitor interface lets callers branch by case. The
 * converter encodes a result as a single-property JSON object. For example, a failure becomes an
 * object whose only key is AnalyticsServiceFailure and whose value is the serialized BasicFailure.
 * The reader picks the case by that key.
 */
namespace Net.Sylerex.Octopus.Analytics
{
    using System;
    using System.Linq;
    using IRT;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using IRT.Marshaller;

    public static partial class AnalyticsEventsMapperService
    {
        [JsonConverter(typeof(OutGetContent_JsonNetConverter))]
        public abstract class OutGetContent
        {
            
            public abstract void Visit(OutGetContent.IOutGetContentVisitor visitor);
            /// <summary>
            /// With a private constructor only the nested case classes can inherit, so the two
            /// cases below are the whole set.
            /// </summary>
            private OutGetContent() {}
            /// <summary>
            /// This case shares its simple name with the payload type, so inside OutGetContent the
            /// payload must be named with its full namespace to avoid resolving to the case class
            /// itself.
            /// </summary>
            public sealed class AppEntityContent: OutGetContent {
                public AppEntityContent(Net.Sylerex.Octopus.Apps.AppEntityContent value) { Value = value; }
                public Net.Sylerex.Octopus.Apps.AppEntityContent Value { get; private set; }
                /// <summary>
                /// Double dispatch: the override routes to the Visit overload for AppEntityContent,
                /// so a visitor needs no casts.
                /// </summary>
                public override void Visit(OutGetContent.IOutGetContentVisitor visitor) { visitor.Visit(this); }
                /// <summary>
                /// Casting a case to its payload returns the stored Value reference. Casting a
                /// payload the other way builds a new case wrapping it.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Apps.AppEntityContent(AppEntityContent m) { return m.Value; }
                public static explicit operator AppEntityContent(Net.Sylerex.Octopus.Apps.AppEntityContent m) { return new AppEntityContent(m); }
            }
            public sealed class AnalyticsServiceFailure: OutGetContent {
                public AnalyticsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
                public override void Visit(OutGetContent.IOutGetContentVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AnalyticsServiceFailure m) { return m.Value; }
                public static explicit operator AnalyticsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AnalyticsServiceFailure(m); }
            }
            /// <summary>
            /// One overload per case. Each Visit call on a result reaches exactly one of them.
            /// </summary>
            public interface IOutGetContentVisitor
            {
                 void Visit(AppEntityContent visitor);
                 void Visit(AnalyticsServiceFailure visitor);
            }
        }
        
        public class OutGetContent_JsonNetConverter : JsonNetConverter<OutGetContent>
        {
            public override void WriteJson(JsonWriter writer, OutGetContent al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // Cases are matched by runtime type in order. A null result or any value outside
                // the two cases hits the exception branch.
                if (al is OutGetContent.AppEntityContent) {
                    writer.WritePropertyName("AppEntityContent");
                    Net.Sylerex.Octopus.Apps.AppEntityContent val_ = (al as OutGetContent.AppEntityContent).Value;
                    // The payload goes through the caller's serializer, nested under the tag
                    // property, so settings and converters for AppEntityContent apply.
                    serializer.Serialize(writer, val_);
                } else if (al is OutGetContent.AnalyticsServiceFailure) {
                    writer.WritePropertyName("AnalyticsServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure val_ = (al as OutGetContent.AnalyticsServiceFailure).Value;
                    serializer.Serialize(writer, val_);
                } else {
                  throw new Exception("Unknown OutGetContent type: " + al);
                }
                writer.WriteEndObject();
            }
            
            public override OutGetContent ReadJson(JsonReader reader, Type objectType, OutGetContent existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject evObj = JObject.Load(reader);
                // The tag is taken from the first property only. Later properties are ignored, and
                // an object with none makes First throw InvalidOperationException.
                JProperty obj = evObj.Properties().First();
                switch (obj.Name) {
                  case "AppEntityContent": {
                      // A fresh reader over the property's value lets the serializer deserialize
                      // just the payload subtree.
                      Net.Sylerex.Octopus.Apps.AppEntityContent val_ = serializer.Deserialize<Net.Sylerex.Octopus.Apps.AppEntityContent>(obj.Value.CreateReader());
                      return new OutGetContent.AppEntityContent(val_);
                  }
                  case "AnalyticsServiceFailure": {
                      Net.Sylerex.Octopus.Common.BasicFailure val_ = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(obj.Value.CreateReader());
                      return new OutGetContent.AnalyticsServiceFailure(val_);
                  }
                  // Unknown tags throw with the tag in the message. Tags are compared
                  // case-sensitively against the names WriteJson emits.
                  default: throw new Exception("Unknown OutGetContent type: " + obj.Name);
                }
            }
        }
    }
}
