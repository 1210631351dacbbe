/*
 * Response type that exposes its vault version as a Guid.
 */
using System;

namespace SyleRex.TG.Core.Model.Responses.Vault
{
    public interface WithVaultVersion
    {
        Guid GetVersion();
    }
}
