/*
 * Live environment with fixed HTTPS endpoints for the Fingerprint, Vault, Vortex and Sonar
 * services; the salt and portal address are set once by the constructor.
 */
using System;

namespace SyleRex.TG.Core.Environment
{
    public class Prod : IEnvironment
    {
        public Prod(string salt, string portalAdress)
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
            get { return new Uri("https://fingerprint.games-backend.example"); }
        }

        public Uri Vault
        {
            get { return new Uri("https://vault.games-backend.example"); }
        }

        public Uri Vortex
        {
            get { return new Uri("https://vortex.games-backend.example"); }
        }

        public Uri Sonar
        {
            get { return new Uri("https://sonar.games-backend.example"); }
        }

        public string Salt
        {
            get;
            private set;
        }

        /// <summary>
        /// Of the environments here, only Prod reports Live; Dev and Stg report Sandbox and Custom
        /// reports Custom.
        /// </summary>
        public EnvironmentEnum EnvironmentType
        {
            get { return EnvironmentEnum.Live; }
        }
    }
}
