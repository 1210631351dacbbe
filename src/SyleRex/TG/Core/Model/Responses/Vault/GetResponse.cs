/*
 * Maps vault GET responses as dictionaries keyed by vault id. Each value holds raw JSON, composite
 * data, per-key meta entries or per-key payment entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SyleRex.TG.Core.Model.Responses.Vault
{
    public class PlainGetResponse : Dictionary<VaultId, JObject>
    {
    }

    public class PublicGetResponse : Dictionary<VaultId, JObject>
    {
    }

    /// <summary>
    /// CredentialManager.CatchState matches this type through its base dictionary to read the
    /// primary vault's version.
    /// </summary>
    public class CompositeGetResponse : Dictionary<VaultId, CompositeGetData>
    {
    }

    public class GetMetaResponse : Dictionary<VaultId, GetSingleMetaResponse>
    {
    }

    public class GetSingleMetaResponse : Dictionary<string, Meta>
    {
    }

    public class GetPaymentsResponse : Dictionary<VaultId, GetSinglePaymentResponse>
    {
    }

    public class GetSinglePaymentResponse : Dictionary<string, PaymentServerModel>
    {
    }
}
