/*
 * Converts wrapper types to and from a {"value": x} object. Writing reads a private instance field
 * named value by reflection. Reading builds T1 through its constructor that takes a T2.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace SyleRex.TG.Json
{
    /**
     * Types wrapping a single "value" field
     * {"value" : someValue}
     */
    public class ContextParser<T1, T2> : JsonConverter
	{
        public override bool CanRead { get { return true; } }

        public override bool CanConvert(Type objectType)
        {
            // Claims every type, so it suits attachment to specific members or types rather than a
            // global converter list.
            return true;
        }

        public ContextParser()
        {
            
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Type t = value.GetType();
            FieldInfo v = t.GetField("value", BindingFlags.NonPublic | BindingFlags.Instance);
            object obj_val = v.GetValue(value);
            JObject o = new JObject();
            o.Add("value", JToken.FromObject(obj_val));
            o.WriteTo(writer);
        }

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jo = JObject.Load(reader);
            // For example, with T2 as int, {"value": 5} becomes new T1(5).
            return (T1)Activator.CreateInstance(typeof(T1), jo["value"].Value<T2>());
        }
    }
}
