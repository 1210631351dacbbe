/*
 * Read-only environment settings: seven service Uris, data storage and salt strings, a Guid space
 * and the environment kind.
 */
using System;

namespace SyleRex.TG.Core.Environment
{
    public interface IEnvironment
    {
        Uri Fingerprint { get; }
        Uri Vault { get; }
        Uri Vortex { get; }
        Uri Sonar { get; }
        Uri Clerk { get; }
        Uri Bookkeeper { get; }
        Uri Rush { get; }
        string DataStorage { get; }
        string Salt { get; }
        Guid Space { get; }
        EnvironmentEnum EnvironmentType { get; }
    }
}
