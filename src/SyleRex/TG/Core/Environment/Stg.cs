/*
 * Sandbox environment with fixed HTTPS endpoints for the Fingerprint, Vault, Vortex and Sonar
 * services; the salt and portal address are set once by the constructor.
 */
using System;

namespace SyleRex.TG.Core.Environment
{
    public class Stg : IEnvironment
    {
        public Stg(string salt, string portalAdress)
        {
            this.PortalAdress = portalAdress;
            this.Salt = salt;
        }

        public string PortalAdress
        {
            get;
            private set;
        }

        public Uri Fingerprint
        {
            get { return new Uri("https://stg-fingerprint.games-backend.example"); }
        }

        public Uri Vault
        {
            get { return new Uri("https://stg-vault.games-backend.example"); }
        }

        public Uri Vortex
        {
            get { return new Uri("https://stg-vortex.games-backend.example"); }
        }

        public Uri Sonar
        {
            get { return new Uri("https://stg-sonar.games-backend.example"); }
        }

        public string Salt
        {
            get;
            private set;
        }

        /// <summary>
        /// Reports Sandbox, as Dev does, so only the endpoint hosts set the two apart.
        /// </summary>
        public EnvironmentEnum EnvironmentType
        {
            get { return EnvironmentEnum.Sandbox; }
        }
    }
}
