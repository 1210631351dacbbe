/*
 * Result of the put call: either the AppEntityVersion produced by storing the upload or a
 * BasicFailure from the analytics service. The nested case classes are the only possible values.
 * Each wraps one payload and offers Visit and explicit casts for getting at it. The converter maps
 * a result to a JSON object with one property named after the case, and reads the case back from
 * that name. This lets the dispatcher marshal a Put result and the client rebuild it.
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
        [JsonConverter(typeof(OutPut_JsonNetConverter))]
        public abstract class OutPut
        {
            
            public abstract void Visit(OutPut.IOutPutVisitor visitor);
            /// <summary>
            /// Because the constructor is private, no type outside OutPut can extend it, keeping
            /// the visitor and converter complete with two cases.
            /// </summary>
            private OutPut() {}
            /// <summary>
            /// The simple name AppEntityVersion refers to this case class inside OutPut, so the
            /// wrapped payload type is written with its full namespace.
            /// </summary>
            public sealed class AppEntityVersion: OutPut {
                public AppEntityVersion(Net.Sylerex.Octopus.Apps.AppEntityVersion value) { Value = value; }
                public Net.Sylerex.Octopus.Apps.AppEntityVersion Value { get; private set; }
                /// <summary>
                /// Calls the visitor overload for AppEntityVersion, so handling a result needs no
                /// type test.
                /// </summary>
                public override void Visit(OutPut.IOutPutVisitor visitor) { visitor.Visit(this); }
                /// <summary>
                /// Unwrapping returns the stored Value reference; wrapping creates a new case
                /// object around the payload.
                /// </summary>
                public static explicit operator Net.Sylerex.Octopus.Apps.AppEntityVersion(AppEntityVersion m) { return m.Value; }
                public static explicit operator AppEntityVersion(Net.Sylerex.Octopus.Apps.AppEntityVersion m) { return new AppEntityVersion(m); }
            }
            public sealed class AnalyticsServiceFailure: OutPut {
                public AnalyticsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure value) { Value = value; }
                public Net.Sylerex.Octopus.Common.BasicFailure Value { get; private set; }
                public override void Visit(OutPut.IOutPutVisitor visitor) { visitor.Visit(this); }
                public static explicit operator Net.Sylerex.Octopus.Common.BasicFailure(AnalyticsServiceFailure m) { return m.Value; }
                public static explicit operator AnalyticsServiceFailure(Net.Sylerex.Octopus.Common.BasicFailure m) { return new AnalyticsServiceFailure(m); }
            }
            /// <summary>
            /// Adding a case to OutPut requires a matching overload here and a branch in both
            /// converter methods.
            /// </summary>
            public interface IOutPutVisitor
            {
                 void Visit(AppEntityVersion visitor);
                 void Visit(AnalyticsServiceFailure visitor);
            }
        }
        
        public class OutPut_JsonNetConverter : JsonNetConverter<OutPut>
        {
            public override void WriteJson(JsonWriter writer, OutPut al, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                // Type tests pick the tag. Any other value, including null, reaches the exception.
                if (al is OutPut.AppEntityVersion) {
                    writer.WritePropertyName("AppEntityVersion");
                    Net.Sylerex.Octopus.Apps.AppEntityVersion val_ = (al as OutPut.AppEntityVersion).Value;
                    // The payload becomes the value of the tag property and is written by the
                    // shared serializer with its registered converters.
                    serializer.Serialize(writer, val_);
                } else if (al is OutPut.AnalyticsServiceFailure) {
                    writer.WritePropertyName("AnalyticsServiceFailure");
                    Net.Sylerex.Octopus.Common.BasicFailure val_ = (al as OutPut.AnalyticsServiceFailure).Value;
                    serializer.Serialize(writer, val_);
                } else {
                  throw new Exception("Unknown OutPut type: " + al);
                }
                writer.WriteEndObject();
            }
            
            public override OutPut ReadJson(JsonReader reader, Type objectType, OutPut existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject evObj = JObject.Load(reader);
                // Only the first property is used as the case tag. An empty object makes First
                // throw, and extra properties are skipped.
                JProperty obj = evObj.Properties().First();
                switch (obj.Name) {
                  case "AppEntityVersion": {
                      // The payload subtree is deserialized through its own reader by the same
                      // serializer that WriteJson used.
                      Net.Sylerex.Octopus.Apps.AppEntityVersion val_ = serializer.Deserialize<Net.Sylerex.Octopus.Apps.AppEntityVersion>(obj.Value.CreateReader());
                      return new OutPut.AppEntityVersion(val_);
                  }
                  case "AnalyticsServiceFailure": {
                      Net.Sylerex.Octopus.Common.BasicFailure val_ = serializer.Deserialize<Net.Sylerex.Octopus.Common.BasicFailure>(obj.Value.CreateReader());
                      return new OutPut.AnalyticsServiceFailure(val_);
                  }
                  // Any tag other than the two written above, compared case-sensitively, throws
                  // with the offending name.
                  default: throw new Exception("Unknown OutPut type: " + obj.Name);
                }
            }
        }
    }
}
