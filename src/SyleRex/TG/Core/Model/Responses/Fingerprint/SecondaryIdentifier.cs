using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Extensions;

namespace SyleRex.TG.Core.Model.Responses.Fingerprint
{
    /// <summary>
    /// A secondary id in the form "type:id". Type and Id are ignored by JSON, so after
    /// deserialisation only FullId and Data are filled.
    /// </summary>
    [Serializable]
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

        /// <summary>
        /// Splits FullId on ':'. Only the first two parts are used, so a colon inside the id cuts
        /// it short, and an input with no colon throws.
        /// </summary>
        public SecondaryIdentifier(string fullId)
        {
            FullId = fullId;
            var content = fullId.Split(':');
            Type = content[0].FromDescription<SecondaryIdType>();
            Id = content[1];
        }

        public SecondaryIdentifier(SecondaryIdType type, string id, JObject idMeta = null)
        {
            Type = type;
            Id = id;
            // The type description is lowercased. For example a type described as "Email" with id
            // "x" gives "email:x".
            FullId = $"{type.ToDescription().ToLower()}:{id}";
            // A null idMeta becomes an empty object, so Data.Meta is never null here.
            Data = new SecondaryIdData {Meta = idMeta ?? new JObject()};
        }
    }
}
