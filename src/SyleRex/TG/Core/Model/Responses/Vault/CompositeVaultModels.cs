/*
 * Defines the JSON shapes of composite vault requests and responses. Merge names source vaults,
 * one destination and a CompositeUpdate. A CompositeUpdate holds a put of data and payments, a
 * delete of data and payment keys, and an expected version. CompositeGetData returns data,
 * payments and a version, and its WithVaultVersion implementation lets CredentialManager record
 * that version. Payment entries carry a provider name and a JSON meta object.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Extensions;
using SyleRex.TG.Mediator.Utils;

namespace SyleRex.TG.Core.Model.Responses.Vault
{
    public class Merge : ModelBase
    {
        [JsonProperty("sources")]
        public List<VaultId> Sources;

        [JsonProperty("destination")]
        public VaultId Destination;

        [JsonProperty("composite")]
        public CompositeUpdate Composite;

        public Merge()
        {
            Sources = new List<VaultId>();
            Composite = new CompositeUpdate();
        }
    }

    public class CompositeUpdate : ModelBase
    {
        [JsonProperty("put")]
        public PutRequest Put;

        [JsonProperty("delete")]
        public DeleteRequest Delete;

        [JsonProperty("expectedVersion")]
        public Guid ExpectedVersion = Guid.Empty;

        /// <summary>
        /// All four collections are created up front, so callers can add entries without null
        /// checks, and an unused part is sent as an empty collection.
        /// </summary>
        public CompositeUpdate()
        {
            Put = new PutRequest();
            Delete = new DeleteRequest();
            Put.Data = new Dictionary<string, JToken>();
            Put.Payments = new Dictionary<string, PaymentServerModel>();
            Delete.Data = new List<string>();
            Delete.Payments = new List<string>();
        }
    }

    public class PutRequest : ModelBase
    {
        [JsonProperty("data")]
        public Dictionary<string, JToken> Data;

        [JsonProperty("payments")]
        public Dictionary<string, PaymentServerModel> Payments;
    }

    public class DeleteRequest : ModelBase
    {
        [JsonProperty("data")]
        public List<string> Data;

        [JsonProperty("payments")]
        public List<string> Payments;
    }

    public class PaymentServerModel : ModelBase
    {
        [JsonProperty("provider")]
        public string Provider;

        [JsonProperty("meta")]
        public JObject Meta;

        public PaymentServerModel()
        {
            Meta = new JObject();
        }

        /// <summary>
        /// The provider's description becomes both the provider field and the key prefix for the
        /// data. For example, a description of "x" stores the data under "x.data".
        /// </summary>
        public PaymentServerModel(TGStoreName provider, JObject data)
        {
            Provider = provider.ToDescription();
            Meta = new JObject();
            Meta[Provider + ".data"] = data;
        }
    }

    public class Meta : ModelBase
    {
        /// <summary>
        /// Serialized under the JSON name "tpe", not "type" as MetaFilter uses.
        /// </summary>
        [JsonProperty("tpe")]
        public string Type;

        [JsonProperty("meta")]
        public object MetaData;

        public Meta()
        {
        }

        public Meta(string type, object data)
        {
            Type = type;
            MetaData = data;
        }
    }


    public class CompositeGetData : ModelBase, WithVaultVersion
    {
        [JsonProperty("data")]
        public JObject Data;

        [JsonProperty("payments")]
        public Dictionary<string, PaymentServerModel> Payments;

        [JsonProperty("version")]
        public Guid Version;

        /// <summary>
        /// Exposes Version through WithVaultVersion so that generic response handling can pick it
        /// up without knowing this type.
        /// </summary>
        public Guid GetVersion()
        {
            return Version;
        }
    }

    public class MetaFilter : ModelBase
    {
        [JsonProperty("type")]
        public string Type;

        [JsonProperty("from")]
        public DateTime? From;

        [JsonProperty("to")]
        public DateTime? To;

        public MetaFilter()
        {
        }

        public MetaFilter(string type)
        {
            Type = type;
        }

        /// <summary>
        /// Both bounds are nullable, so either side of the range can be left open.
        /// </summary>
        public MetaFilter(string type, DateTime? from, DateTime? to)
        {
            From = from;
            To = to;
            Type = type;
        }
    }
}
