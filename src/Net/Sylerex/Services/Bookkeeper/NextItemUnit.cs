/*
 * Pairs a point in time with an ItemUnit and maps that pair to and from a JSON object with the two
 * fields "when" and "unit". The RTTI constants supply the fixed names returned by the three
 * getters. The converter writes "when" as text and passes "unit" to the serializer, so the
 * ItemUnit takes whatever form its own converter produces. Reading reverses this by deserializing
 * the "unit" subtree through a reader made from it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Net.Sylerex.Services.Bookkeeper
{
    /// <summary>
    ///  NextItemUnit
    /// </summary>
    [JsonConverter(typeof(NextItemUnit_JsonNetConverter))]
    public class NextItemUnit
    {
        public static readonly System.String RTTI_PACKAGE = "net.sylerex.services.bookkeeper";
        public static readonly System.String RTTI_CLASSNAME = "NextItemUnit";
        public static readonly System.String RTTI_FULLCLASSNAME = "net.sylerex.services.bookkeeper.NextItemUnit";

        public NextItemUnit() : base()
        {

        }

        public System.String GetPackageName()
        {
            return RTTI_PACKAGE;
        }

        public System.String GetClassName()
        {
            return RTTI_CLASSNAME;
        }

        public System.String GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }

        /// <summary>
        /// The parameterless constructor leaves When at default(DateTime) and Unit null. This one
        /// sets both fields from the arguments.
        /// </summary>
        public NextItemUnit(System.DateTime when, Net.Sylerex.Services.Bookkeeper.ItemUnit unit)
        {
            When = when;
            Unit = unit;

        }

        public System.DateTime When
        {
            get;
            set;
        }

        public Net.Sylerex.Services.Bookkeeper.ItemUnit Unit
        {
            get;
            set;
        }
    }

    /// <summary>
    ///  NextItemUnit_JsonNetConverter
    /// </summary>
    public class NextItemUnit_JsonNetConverter : IRT.Marshaller.JsonNetConverter<NextItemUnit>
    {

        public NextItemUnit_JsonNetConverter() : base()
        {

        }

        public override void WriteJson(JsonWriter writer, NextItemUnit v, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("when");
            // A Utc value is formatted with TsuDefault. Any other Kind is formatted with
            // TszDefault.
            writer.WriteValue(v.When.ToString(v.When.Kind == DateTimeKind.Utc ? IRT.Marshaller.JsonNetTimeFormats.TsuDefault : IRT.Marshaller.JsonNetTimeFormats.TszDefault));
            writer.WritePropertyName("unit");
            serializer.Serialize(writer, v.Unit);
            writer.WriteEndObject();

        }

        public override NextItemUnit ReadJson(JsonReader reader, Type objectType, NextItemUnit existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jo = JObject.Load(reader);
            var __jo_unit = jo["unit"];
            // "unit" is read before "when" is parsed. If the key is absent, __jo_unit is null and
            // CreateReader throws a NullReferenceException.
            Net.Sylerex.Services.Bookkeeper.ItemUnit __var_unit = serializer.Deserialize<Net.Sylerex.Services.Bookkeeper.ItemUnit>(__jo_unit.CreateReader());

            // "when" is parsed with the single Tsz pattern under the invariant culture, regardless
            // of which pattern WriteJson chose.
            return new NextItemUnit(when: System.DateTime.ParseExact(jo["when"].Value<System.String>(), IRT.Marshaller.JsonNetTimeFormats.Tsz, System.Globalization.CultureInfo.InvariantCulture), unit: __var_unit);
        }
    }
}
