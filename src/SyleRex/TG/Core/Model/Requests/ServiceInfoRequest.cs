/*
 * Defines the base request types that the service requests derive from, plus the request for the
 * service's info endpoint. A subclass supplies Method and Path, and optionally Parameters, Headers
 * and RequestData; UpdateBody serializes RequestData into ComputedBody. The JWT base adds a bearer
 * Authorization header, and the salted base signs ComputedBody into a Signature Authorization
 * header. The combined base keeps the bearer header and puts the signature under X-Authorization.
 * The signed variants call UpdateBody themselves when ComputedBody is still null, so the first
 * read of Headers fixes the signed content.
 */
using System;
using System.Collections.Specialized;
using SyleRex.TG.Core.Net;
using Newtonsoft.Json;
using SyleRex.TG.Json;
using Debug = UnityEngine.Debug;
using static SyleRex.TG.Core.Net.Http;

namespace SyleRex.TG.Core.Model.Requests {
    public abstract class BaseRequest

    {
     

        /// <summary>
        /// This is handled by Restizer automatically as long as it is used up-front,
        /// and is the only way to set timeouts not globally, but per request
        /// </summary>
        public int Timeout;

        /// <summary>
        /// Get String representation of http method for current operation
        /// </summary>
        public abstract HTTPMethod Method { get; }

        /// <summary>
        /// Get server relative path for current operation
        /// </summary>
        public abstract string Path { get; }
        
        /// <summary>
        /// Get serialized string that has to be added to the body of http request
        /// </summary>
        protected virtual object RequestData { get {return null;} }

        /// <summary>
        /// Null until UpdateBody runs, and still null afterwards when RequestData is null.
        /// </summary>
        public string ComputedBody { get; private set; }
        
        public void UpdateBody()
        {
            // Each call serializes the current RequestData and replaces the cached body, so a
            // later change to the data is picked up only after another call.
            ComputedBody = RequestData != null ?  Serializer.Serialize(RequestData) : null;
        }
        
        /// <summary>
        /// Null means the request has no query string parameters.
        /// </summary>
        public virtual NameValueCollection Parameters { get { return null; } }

        /// <summary>
        /// Returns a new, empty dictionary per call, so overrides can add to base.Headers without
        /// affecting other reads.
        /// </summary>
        public virtual System.Collections.Generic.Dictionary<string, string> Headers { get { return new System.Collections.Generic.Dictionary<string, string>(); } }
    }

    

    /// <summary>
    /// Subclasses supply their response model as T.
    /// </summary>
    public abstract class BaseRequestWithJWT<T> : BaseRequest

    {
        private const string AUTHORIZATION_KEY = "Authorization";

        private string jwt;

        protected BaseRequestWithJWT(string jwt) : base()
        {
            this.jwt = jwt;
        }
    

        public override System.Collections.Generic.Dictionary<string, string> Headers {
            get {
                // string.Format writes a null jwt as an empty string, giving "Bearer " rather than
                // throwing.
                var headers = new System.Collections.Generic.Dictionary<string,string>
                    { {AUTHORIZATION_KEY , string.Format("Bearer {0}" , jwt ) } };

                return headers;
            }
        }        

    }

    public abstract class BaseRequestWithSalts<T> : BaseRequest

    {
        private const string AUTHORIZATION_KEY = "Authorization";

        private string salt;
        private string signatureKey;

        protected BaseRequestWithSalts(string salt, string signatureKey) : base()
        {
            this.salt = salt;
            this.signatureKey = signatureKey;
        }


        public override System.Collections.Generic.Dictionary<string, string> Headers {
            get {
                // Serializing here ensures a body exists before signing, but once ComputedBody is
                // set, later changes to RequestData are not signed until UpdateBody is called
                // again.
                if(this.ComputedBody == null)
                {
                    this.UpdateBody();
                }
                var headers = new System.Collections.Generic.Dictionary<string,string>();
                var signature = Tools.Signature.ComputeSignature(this.ComputedBody, this.salt, this.signatureKey);

                headers.Add(AUTHORIZATION_KEY , string.Format("Signature {0}" , signature ) );

                return headers;
            }
        }        

    }
    public abstract class BaseRequestWithSaltsAndJWT<T> : BaseRequestWithJWT<T>

    {
        private const string X_AUTHORIZATION_KEY = "X-Authorization";

        private string salt;
        private string signatureKey;

        protected BaseRequestWithSaltsAndJWT(string JWT , string salt, string signatureKey) : base(JWT)
        {
            this.salt = salt;
            this.signatureKey = signatureKey;
        }


        public override System.Collections.Generic.Dictionary<string, string> Headers {
            get {
                if(this.ComputedBody == null)
                {
                    this.UpdateBody();
                }
                // base.Headers is a fresh dictionary holding the bearer entry, so both
                // Authorization and X-Authorization are sent.
                var headers = base.Headers;
                var signature = Tools.Signature.ComputeSignature(this.ComputedBody, this.salt, this.signatureKey);
                headers.Add(X_AUTHORIZATION_KEY , string.Format("Signature {0}" , signature ) );
                return headers;
            }
        }        

    }


    /// <summary>
    /// Requests the service's info path with GET; ignoreHealthChecks is always sent, as "True" or
    /// "False".
    /// </summary>
    public sealed class ServiceInfoRequest : BaseRequest

    {
        private bool ignoreHealthCheck;
        public ServiceInfoRequest(bool ignoreHealthCheck)
        {
            this.ignoreHealthCheck = ignoreHealthCheck;
        }

        public override HTTPMethod Method { get { return HTTPMethod.GET; } }

        public override string Path { get { return "info"; } }

        public override NameValueCollection Parameters { get {

            var query = new NameValueCollection();

            query.Add("ignoreHealthChecks", this.ignoreHealthCheck.ToString());
            return query;
        }
        }

    }


}  
