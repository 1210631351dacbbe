/*
 * Models a KPI result that is either a single number or a per-dimension breakdown, as a closed
 * union with a visitor. Each case wraps the top-level KPISingle or KPIBreakdown type of the same
 * name, so code inside the union must use full namespace names to reach the wrapped types. The
 * converter writes a one-property object named after the case, e.g. {"KPISingle":{"data":1.5}}. It
 * reads by switching on the first property's name and lets the serializer handle the inner value.
 */
using System;
using System.Linq;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Crawler {
[JsonConverter(typeof(KPIBreakdownResult_JsonNetConverter))]
public abstract class KPIBreakdownResult {
    /// <summary>
    /// This is double dispatch: each case calls the visitor overload for its own type, so callers
    /// handle both cases without type tests.
    /// </summary>
    public abstract void Visit(IKPIBreakdownResultVisitor visitor);

    public interface IKPIBreakdownResultVisitor {
        void Visit(KPISingle visitor); void Visit(KPIBreakdown visitor); 

    }

    /// <summary>
    /// The private constructor lets only the nested cases derive, which keeps the set at two cases
    /// and lets the converter's if/else and switch cover every one.
    /// </summary>
    private KPIBreakdownResult() {}

    public sealed class KPISingle : KPIBreakdownResult {
        public KPISingle(Net.Sylerex.Services.Crawler.KPISingle value) { Value = value; }
        public Net.Sylerex.Services.Crawler.KPISingle Value { get; private set; }

        public override void Visit(IKPIBreakdownResultVisitor visitor) { visitor.Visit(this); }

        /// <summary>
        /// Unwraps a case to the value it wraps; the operator below does the reverse by wrapping a
        /// value in a new case.
        /// </summary>
        public static explicit operator Net.Sylerex.Services.Crawler.KPISingle(KPISingle m) { return m.Value; }
        public static explicit operator KPISingle(Net.Sylerex.Services.Crawler.KPISingle m) { return new KPISingle(m); }
    }

    public sealed class KPIBreakdown : KPIBreakdownResult {
        public KPIBreakdown(Net.Sylerex.Services.Crawler.KPIBreakdown value) { Value = value; }
        public Net.Sylerex.Services.Crawler.KPIBreakdown Value { get; private set; }

        public override void Visit(IKPIBreakdownResultVisitor visitor) { visitor.Visit(this); }

        public static explicit operator Net.Sylerex.Services.Crawler.KPIBreakdown(KPIBreakdown m) { return m.Value; }
        public static explicit operator KPIBreakdown(Net.Sylerex.Services.Crawler.KPIBreakdown m) { return new KPIBreakdown(m); }
    }

}

public class KPIBreakdownResult_JsonNetConverter : JsonNetConverter<KPIBreakdownResult> {
    public KPIBreakdownResult_JsonNetConverter() { }

    public override void WriteJson(JsonWriter writer, KPIBreakdownResult al, JsonSerializer serializer) {
        writer.WriteStartObject();
        // A null al fails both type tests and ends in the exception below.
        if (al is KPIBreakdownResult.KPISingle) {
            writer.WritePropertyName("KPISingle"); Net.Sylerex.Services.Crawler.KPISingle cur_v = (al as KPIBreakdownResult.KPISingle).Value; serializer.Serialize(writer, cur_v);
        } else if (al is KPIBreakdownResult.KPIBreakdown) {
            writer.WritePropertyName("KPIBreakdown"); Net.Sylerex.Services.Crawler.KPIBreakdown cur_v = (al as KPIBreakdownResult.KPIBreakdown).Value; serializer.Serialize(writer, cur_v);
        } else { throw new Exception("Unknown KPIBreakdownResult type: " + al); }
        writer.WriteEndObject();
    }

    public override KPIBreakdownResult ReadJson(JsonReader reader, Type objectType, KPIBreakdownResult existingValue, bool hasExistingValue, JsonSerializer serializer) {
        var jsonObject = Newtonsoft.Json.Linq.JObject.Load(reader);
        // Only the first property counts: any extra properties are ignored, and an empty object
        // makes First throw.
        var jprop = jsonObject.Properties( ).First( );
        switch (jprop.Name) {
        case "KPISingle": Net.Sylerex.Services.Crawler.KPISingle obj_kpisingle = serializer.Deserialize<KPISingle>(jprop.Value.CreateReader()); return new KPIBreakdownResult.KPISingle(obj_kpisingle);
        case "KPIBreakdown": Net.Sylerex.Services.Crawler.KPIBreakdown obj_kpibreakdown = serializer.Deserialize<KPIBreakdown>(jprop.Value.CreateReader()); return new KPIBreakdownResult.KPIBreakdown(obj_kpibreakdown);
        default: throw new Exception("Unknown KPIBreakdownResult type: " + jprop.Name);
        }
    }
} // KPIBreakdownResult_JsonNetConverter

} // Net.Sylerex.Services.Crawler
