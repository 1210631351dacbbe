/*
 * Secondary identity key whose text form is "type:id", held in FullId and serialized as id next to
 * a data payload. One constructor parses that text into Type and Id, and another builds the text
 * from them. Type and Id are readonly and JsonIgnore, so an instance filled from JSON through the
 * parameterless constructor has only FullId and Data set.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Extensions;

namespace SyleRex.TG.Core.Model.Responses.Fingerprint
{
    [Serializable]
    [TypeConverter(typeof(SecondaryIdentifierConverter))]
    [JsonObject]
    public class SecondaryIdentifier : ModelBase
    {
        [JsonIgnore]
        public readonly SecondaryIdType Type;

        [JsonIgnore]
        public readonly string Id;

        [JsonProperty(PropertyName = "id")]
        public string FullId;

        [JsonProperty(PropertyName = "data")] 
        public SecondaryIdData Data;

        public SecondaryIdentifier()
        {
        }

        public SecondaryIdentifier(string fullId)
        {
            FullId = fullId;
            // fullId needs at least one colon, or content[1] is out of range. With more colons
            // only the second segment becomes Id, so "a:b:c" gives Id "b" while FullId keeps the
            // whole text.
            var content = fullId.Split(':');
            Type = content[0].FromDescription<SecondaryIdType>();
            Id = content[1];
        }

        public SecondaryIdentifier(SecondaryIdType type, string id, JObject idMeta = null)
        {
            Type = type;
            Id = id;
            // The type's description is lowercased but the id is not. A missing idMeta becomes an
            // empty JObject, so Data.Meta is never null after this constructor.
            FullId = $"{type.ToDescription().ToLower()}:{id}";
            Data = new SecondaryIdData {Meta = idMeta ?? new JObject()};
        }

        /// <summary>
        /// Reads a "type:id" text (a dictionary key in JSON) as the secondary id; JsonObject keeps
        /// the id itself an object in JSON.
        /// </summary>
        private class SecondaryIdentifierConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) => new SecondaryIdentifier((string)value);
        }
    }
}
