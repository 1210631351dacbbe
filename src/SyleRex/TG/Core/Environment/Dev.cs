/*
 * Sandbox environment with fixed HTTPS endpoints for the Fingerprint, Vault, Vortex and Sonar
 * services; the salt and portal address come from the caller and can't change after construction.
 */
using System;

namespace SyleRex.TG.Core.Environment
{
    public class Dev : IEnvironment
    {
        public Dev(string salt, string portalAdress)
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
            get { return new Uri("https://dev-fingerprint.games-backend.example"); }
        }

        public Uri Vault
        {
            get { return new Uri("https://dev-vault.games-backend.example"); }
        }

        public Uri Vortex
        {
            get { return new Uri("https://dev-vortex.games-backend.example"); }
        }

        public Uri Sonar
        {
            get { return new Uri("https://dev-sonar.games-backend.example"); }
        }

        public string Salt
        {
            get;
            private set;
        }

        /// <summary>
        /// Reports Sandbox, the same type as Stg, so EnvironmentType alone doesn't tell these two
        /// apart.
        /// </summary>
        public EnvironmentEnum EnvironmentType
        {
            get { return EnvironmentEnum.Sandbox; }
        }
    }
}
