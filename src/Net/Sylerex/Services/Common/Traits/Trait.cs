/*
 * Models a trait as a closed choice among six cases, each wrapping one typed trait value: int,
 * long, double, string, boolean or datetime. Callers branch on the case in one of two ways: by
 * passing an ITraitVisitor to Visit, which hands the case back to the matching overload, or by
 * type tests as the converter does. The converter nests two wrappers, a case tag such as "Ti"
 * outside and the wrapped value's full class name inside, so the JSON reads {"Ti": {"<full class
 * name>": {...}}}. Reading removes the tag here and leaves the class-name layer to the value
 * interface's own converter.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
namespace Net.Sylerex.Services.Common.Traits
{
    // JuntionType of all available traits
    [JsonConverter(typeof(Trait_JsonNetConverter))]
    public abstract class Trait
    {
        /// <summary>
        /// The private constructor lets only the nested case classes derive from Trait, so the six
        /// cases below are the complete set that the converter and the visitor must handle.
        /// </summary>
        private Trait() { }
        /// <summary>
        /// Each case implements this as visitor.Visit(this). Because this has the sealed case's
        /// static type there, the compiler binds the matching ITraitVisitor overload, and the
        /// visitor learns the case without any runtime type test.
        /// </summary>
        public abstract void Visit(ITraitVisitor visitor);

        public sealed class Ti : Trait
        {
            /// <summary>
            /// The wrapped value is set only here; the private setter keeps it fixed afterwards.
            /// The constructor does not check for null, so a null value is stored and only fails
            /// later, when WriteJson calls GetFullClassName on it.
            /// </summary>
            public Ti(TraitInt value) { Value = value; }
            public TraitInt Value { get; private set; }
            public override void Visit(ITraitVisitor visitor) { visitor.Visit(this); }
        }
        public sealed class Tl : Trait
        {
            public Tl(TraitLong value) { Value = value; }
            public TraitLong Value { get; private set; }
            public override void Visit(ITraitVisitor visitor) { visitor.Visit(this); }
        }
        public sealed class Td : Trait
        {
            public Td(TraitDouble value) { Value = value; }
            public TraitDouble Value { get; private set; }
            public override void Visit(ITraitVisitor visitor) { visitor.Visit(this); }
        }
        public sealed class Ts : Trait
        {
            public Ts(TraitString value) { Value = value; }
            public TraitString Value { get; private set; }
            public override void Visit(ITraitVisitor visitor) { visitor.Visit(this); }
        }
        public sealed class Tb : Trait
        {
            public Tb(TraitBoolean value) { Value = value; }
            public TraitBoolean Value { get; private set; }
            public override void Visit(ITraitVisitor visitor) { visitor.Visit(this); }
        }
        public sealed class Tt : Trait
        {
            public Tt(TraitDatetime value) { Value = value; }
            public TraitDatetime Value { get; private set; }
            public override void Visit(ITraitVisitor visitor) { visitor.Visit(this); }
        }


        /// <summary>
        /// Adding a case means adding an overload here, and every implementer then has to handle it
        /// before the code compiles.
        /// </summary>
        public interface ITraitVisitor
        {
            void Visit(Ti visitor);
            void Visit(Tl visitor);
            void Visit(Td visitor);
            void Visit(Ts visitor);
            void Visit(Tb visitor);
            void Visit(Tt visitor);
        }
    }
    public class Trait_JsonNetConverter : IRT.Marshaller.JsonNetConverter<Trait>
    {

        /// <summary>
        /// Writes the case tag as the outer property, then opens a second object keyed by the
        /// value's GetFullClassName before serializing the value. This is the same class-name layer
        /// the value interfaces' converters produce, so ReadJson can hand the tag's content
        /// straight to them.
        /// </summary>
        public override void WriteJson(JsonWriter writer, Trait v, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            // The case classes are sealed, so each is test matches exactly one case and the order
            // of the branches does not matter. A null v fails every test and reaches the throw at
            // the end.
            if (v is Trait.Ti)
            {
                writer.WritePropertyName("Ti");
                var value = ((Trait.Ti)v).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(value.GetFullClassName());
                // Serializing by the value's runtime type lets that type's own converter write the
                // fields inside the class-name object, such as the value and name fields of the
                // struct classes.
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else if (v is Trait.Tl)
            {
                writer.WritePropertyName("Tl");
                var value = ((Trait.Tl)v).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(value.GetFullClassName());
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else if (v is Trait.Td)
            {
                writer.WritePropertyName("Td");
                var value = ((Trait.Td)v).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(value.GetFullClassName());
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else if (v is Trait.Ts)
            {
                writer.WritePropertyName("Ts");
                var value = ((Trait.Ts)v).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(value.GetFullClassName());
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else if (v is Trait.Tb)
            {
                writer.WritePropertyName("Tb");
                var value = ((Trait.Tb)v).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(value.GetFullClassName());
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else if (v is Trait.Tt)
            {
                writer.WritePropertyName("Tt");
                var value = ((Trait.Tt)v).Value;
                writer.WriteStartObject();
                writer.WritePropertyName(value.GetFullClassName());
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }
            else { throw new Exception("Unknown Trait type: " + v); }
            // Closes the outer object opened before the case tag. It is reached only after one
            // branch has written both its tag and its wrapped value.
            writer.WriteEndObject();
        }
        public override Trait ReadJson(JsonReader reader, Type objectType, Trait existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // Only the first property is read as the case tag, and any later properties are
            // ignored. An empty object makes First throw.
            var jp = jo.Properties().First();
            switch (jp.Name)
            {
                case "Ti":
                    {
                        // Deserializing with the TraitInt interface as the target type routes
                        // through that interface's converter. That converter reads the class-name
                        // layer and picks the concrete class from its registry; the other cases
                        // work the same way with their own interfaces.
                        var value = serializer.Deserialize<TraitInt>(jp.Value.CreateReader());
                        return new Trait.Ti(value);
                    }
                case "Tl":
                    {
                        var value = serializer.Deserialize<TraitLong>(jp.Value.CreateReader());
                        return new Trait.Tl(value);
                    }
                case "Td":
                    {
                        var value = serializer.Deserialize<TraitDouble>(jp.Value.CreateReader());
                        return new Trait.Td(value);
                    }
                case "Ts":
                    {
                        var value = serializer.Deserialize<TraitString>(jp.Value.CreateReader());
                        return new Trait.Ts(value);
                    }
                case "Tb":
                    {
                        var value = serializer.Deserialize<TraitBoolean>(jp.Value.CreateReader());
                        return new Trait.Tb(value);
                    }
                case "Tt":
                    {
                        var value = serializer.Deserialize<TraitDatetime>(jp.Value.CreateReader());
                        return new Trait.Tt(value);
                    }
                // An unrecognised tag throws rather than returning null, so a caller never
                // receives a Trait outside the six cases.
                default: throw new Exception("Unknown Trait type: " + jp.Name);
            }
        }
    }


}
