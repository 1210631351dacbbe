/*
 * Base URIs of the backend services for an environment, one read-only property per service.
 */
using System;
using Newtonsoft.Json;

namespace SyleRex.TG.General
{
    public interface IEnvironmentEndpoints
    {
        Uri Portal { get; }
        Uri DataStorage { get; }
        Uri Fingerprint { get; }
        Uri Vault { get; }
        Uri Vortex { get; }
        Uri Sonar { get; }
        Uri Clerk { get; }
        Uri Bookkeeper { get; }
        Uri Rush { get; }
    }
}
