/*
 * Result of the get call, modelled as a closed choice between two cases: the requested
 * AppEntities, or a BasicFailure reported by the analytics service. Callers branch on it with the
 * visitor, whose Visit overload is chosen by the case, or with explicit casts that unwrap the
 * payload. On the wire a result is a JSON object with exactly one property. The property name is
 * the case name and its value is the serialized payload. The converter below writes that shape and
 * reads it back.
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
        [JsonConverter(typeof(OutGet_JsonNetConverter))]
        public abstract class OutGet
        {
            
            public abstract void Visit(OutGet.IOutGetVisitor visitor);
            /// <summary>
            /// The private constructor lets only the classes nested here derive from OutGet, so
            /// AppEntities and AnalyticsServiceFailure are the only cases the converter and the
            /// visitor have to handle.
            /// </summary>
            private OutGet() {}
            /// <summary>
            /// Inside OutGet the simple name AppEntities means this case class, which is why the
            /// wrapped payload type is always spelled with its full namespace.
            /// </summary>
            public sealed class AppEntities: OutGet {
                public AppEntities(Net.Sylerex.Octopus.Apps.AppEntities value) { Value = value; }
                public Net.Sylerex.Octopus.Apps.AppEntities Value { get; private set; }
                /// <summary>
                /// Each case calls the visitor overload for its own type, so callers branch without
                /// type tests or casts.
                /// </summary>
                public override void Visit(OutGet.IOutGetVisitor visitor) { visitor.Visit(this); }
                /// <summary>
                /// The explicit operators unwrap a case to its payload, which is the same Value
                /// reference, or wrap a payload in a new case object.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Apps.AppEntities(AppEntities m) { return m.Value; }
                public static explicit operator AppEntities(Net.Sylerex.Octopus.Apps.AppEntities m) { return new AppEntities(m); }
            }
            public sealed class AnalyticsServiceFailure: OutGet {
                public AnalyticsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
                public override void Visit(OutGet.IOutGetVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AnalyticsServiceFailure m) { return m.Value; }
                public static explicit operator AnalyticsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AnalyticsServiceFailure(m); }
            }
            /// <summary>
            /// An implementer gets exactly one call per Visit, to the overload that matches the
            /// case; adding a case means adding an overload here.
            /// </summary>
            public interface IOutGetVisitor
            {
                 void Visit(AppEntities visitor);
                 void Visit(AnalyticsServiceFailure visitor);
            }
        }
        
        public class OutGet_JsonNetConverter : JsonNetConverter<OutGet>
        {
            public override void WriteJson(JsonWriter writer, OutGet al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // The case is found by type test. Any other value, including null, falls through
                // to the exception, since null matches no is test.
                if (al is OutGet.AppEntities) {
                    writer.WritePropertyName("AppEntities");
                    Net.Sylerex.Octopus.Apps.AppEntities val_ = (al as OutGet.AppEntities).Value;
                    // The payload is written by the shared serializer as the value of the tag
                    // property, so its own converters apply.
                    serializer.Serialize(writer, val_);
                } else if (al is OutGet.AnalyticsServiceFailure) {
                    writer.WritePropertyName("AnalyticsServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure val_ = (al as OutGet.AnalyticsServiceFailure).Value;
                    serializer.Serialize(writer, val_);
                } else {
                  throw new Exception("Unknown OutGet type: " + al);
                }
                writer.WriteEndObject();
            }
            
            public override OutGet ReadJson(JsonReader reader, Type objectType, OutGet existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject evObj = JObject.Load(reader);
                // Only the first property is read. Extra properties are ignored, and an empty
                // object makes First throw InvalidOperationException before any tag is checked.
                JProperty obj = evObj.Properties().First();
                // The property name is the case tag and must equal, case included, the name
                // WriteJson writes; any other name reaches the default branch and throws.
                switch (obj.Name) {
                  case "AppEntities": {
                      Net.Sylerex.Octopus.Apps.AppEntities val_ = serializer.Deserialize<Net.Sylerex.Octopus.Apps.AppEntities>(obj.Value.CreateReader());
                      return new OutGet.AppEntities(val_);
                  }
                  case "AnalyticsServiceFailure": {
                      Net.Sylerex.Octopus.Common.BasicFailure val_ = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(obj.Value.CreateReader());
                      return new OutGet.AnalyticsServiceFailure(val_);
                  }
                  default: throw new Exception("Unknown OutGet type: " + obj.Name);
                }
            }
        }
    }
}
