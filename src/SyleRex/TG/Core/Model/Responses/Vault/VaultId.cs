/*
 * Wraps a player's vault GUID as a value object. Two instances are equal when their Id matches,
 * and the hash and text both come from that GUID. The TypeConverter turns a string into a VaultId,
 * which lets the id act as a dictionary key in JSON. The Newtonsoft converter writes the GUID text
 * and reads it back, giving null for a null token.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace SyleRex.TG.Core.Model.Responses.Vault
{
    /// <summary>
    /// The vault of a player: their primary id. In JSON it is that id's text (also as a key).
    /// </summary>
    [TypeConverter(typeof(VaultIdConverter))]
    [Newtonsoft.Json.JsonConverter(typeof(VaultIdJsonConverter))]
    public sealed class VaultId : IEquatable<VaultId>
    {
        public readonly Guid Id;

        public VaultId(Guid id)
        {
            Id = id;
        }

        /// <summary>
        /// No == operator is overloaded, so other != null compares references; a null argument
        /// gives false instead of throwing.
        /// </summary>
        public bool Equals(VaultId other) => other != null && other.Id == Id;

        public override bool Equals(object obj) => Equals(obj as VaultId);

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Id.ToString();

        private class VaultIdConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);

            /// <summary>
            /// Guid.Parse throws FormatException on text that is not a GUID, and the cast throws if
            /// value is not a string.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) => new VaultId(Guid.Parse((string)value));
        }

        private class VaultIdJsonConverter : Newtonsoft.Json.JsonConverter<VaultId>
        {
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, VaultId value, Newtonsoft.Json.JsonSerializer serializer) => writer.WriteValue(value.ToString());

            public override VaultId ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, VaultId existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer) =>
                reader.Value == null ? null : new VaultId(Guid.Parse(reader.Value.ToString()));
        }
    }
}
