/*
 * Environment whose four service endpoints are plain HTTP on one caller-given host, each on its
 * own port: Fingerprint 8080, Vault 8070, Vortex 8060 and Sonar 8050. Salt and portal address are
 * stored as given.
 */
using System;

namespace SyleRex.TG.Core.Environment
{
    public class Custom : IEnvironment
    {
        /// <summary>
        /// Holds the host part only; each endpoint getter adds the scheme and port and builds a new
        /// Uri on every read.
        /// </summary>
        private readonly string servicesAdress;

        public Custom(string salt, string servicesAdress, string portalAdress)
        {
            this.servicesAdress = servicesAdress;
            this.PortalAdress = portalAdress;
            this.Salt = salt;
        }

        public string PortalAdress
        {
            get;
            private set;
        }

        public string Salt
        {
            get;
            private set;
        }

        public Uri Fingerprint
        {
            get { return new Uri("http://" + this.servicesAdress + ":8080"); }
        }

        public Uri Vault
        {
            get { return new Uri("http://" + this.servicesAdress + ":8070"); }
        }

        public Uri Vortex
        {
            get { return new Uri("http://" + this.servicesAdress + ":8060"); }
        }

        public Uri Sonar
        {
            get { return new Uri("http://" + this.servicesAdress + ":8050"); }
        }

        public EnvironmentEnum EnvironmentType
        {
            get { return EnvironmentEnum.Custom; }
        }
    }
}
