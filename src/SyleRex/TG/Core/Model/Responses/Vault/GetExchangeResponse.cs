/*
 * Maps an exchange query result as a plain list of entries.
 */
using System.Collections.Generic;
using SyleRex.TG.Extensions;

namespace SyleRex.TG.Core.Model.Responses.Vault
{
    public class GetExchangeResponse : List<ExchangeData>
    {
    }
}
