/*
 * Builds requests for an identity service: mapping secondary identifiers, creating identities,
 * logging in by primary or secondary id, retrieving and binding identities, and reading or writing
 * vendor data by key under an identity's contexts. Most bodies wrap the application id and a
 * payload in AppRequest, which BaseRequest.UpdateBody serializes. Creation and mapping send no
 * Authorization header, the two login requests sign the serialized body through
 * BaseRequestWithSalts, and the rest carry a bearer token. Every request except MappingRequest
 * adds the same token_format query value.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using SyleRex.TG.Core.Net;
using static SyleRex.TG.Core.Net.Http;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using Debug = UnityEngine.Debug;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Json;

namespace SyleRex.TG.Core.Model.Requests.Fingerprint  
{

	/// <summary>
	/// Posts the application id and the secondaryIds list to identities/map with no Authorization
	/// header, because it derives from BaseRequest directly.
	/// </summary>
	public class MappingRequest : BaseRequest
    {
        public MappingRequest(List<SecondaryIdentifier> secondaryIds, Guid appId)
        {
            this.secondaryIds = secondaryIds;
            this.applicationId = appId;
        }

        public override HTTPMethod Method { get { return HTTPMethod.POST; } }

        public override string Path { get { return "identities/map"; } }

        protected override object RequestData
        {
            get
            {
                // A new AppRequest is built on every read; it is handed the caller's list itself,
                // so changes made before UpdateBody reach the body.
                return new AppRequest(this.applicationId, this.secondaryIds);
            }
        }
        private readonly List<SecondaryIdentifier> secondaryIds;
        private readonly Guid applicationId;

    }


    /// <summary>
    /// Posts the application id and a FullSecondaryIdentifier to identities without any
    /// Authorization header.
    /// </summary>
    public class CreateIdentityRequest : BaseRequest
    {
        public CreateIdentityRequest(FullSecondaryIdentifier fullSecondaryIdentifier, Guid appId)
        {
            this.fullSecondaryIdentifier = fullSecondaryIdentifier;
            this.applicationId = appId;
        }

        public override HTTPMethod Method { get { return HTTPMethod.POST; } }

        public override string Path { get { return "identities"; } }

        public override NameValueCollection Parameters
        {
            get
            {
                var query = new NameValueCollection();
                // The same token_format literal is repeated in the other identity requests below,
                // so changing the token shape means changing each copy.
                query.Add("token_format", "id,data{secondaryIds}");
                return query;
            }
        }

        protected override object RequestData
        {
            get
            {
                return new AppRequest(this.applicationId, this.fullSecondaryIdentifier);
            }
        }

        private readonly FullSecondaryIdentifier fullSecondaryIdentifier;

        private readonly Guid applicationId;
    }

    /// <summary>
    /// Logs in with a known primary id by posting to identities/{primaryId}; instead of a bearer
    /// token it sends a Signature Authorization header computed from the serialized body with the
    /// given salt and signature key.
    /// </summary>
    public class PrimaryIdLoginRequest : BaseRequestWithSalts<Identity>
    {
        public PrimaryIdLoginRequest(Guid appId, Guid primaryId, string salt, string signatureKey) : base(salt, signatureKey)

        {
            this.applicationId = appId;
            this.primaryId = primaryId;
        }

        public override HTTPMethod Method { get { return HTTPMethod.POST; } }

        public override string Path { get { return "identities/" + this.primaryId; } }

        protected override object RequestData
        {
            get
            {
                // The payload slot is null, so the body carries only the application id, and the
                // signature covers that serialized body.
                return new AppRequest(this.applicationId, null);
            }
        }
        
        public override NameValueCollection Parameters
        {
            get
            {
                var query = new NameValueCollection();
                query.Add("token_format", "id,data{secondaryIds}");
                return query;
            }
        }
        private readonly Guid primaryId;

        private readonly Guid applicationId;
    }


    /// <summary>
    /// Logs in by secondary identifier, posting SecondaryIdData to identities/secondary with a
    /// signed body; the identifier itself travels in the query as "id".
    /// </summary>
    public class SecondaryIdLoginRequest : BaseRequestWithSalts<Identity>
    {

        public SecondaryIdLoginRequest(Guid appId, SecondaryIdentifier secondaryId, SecondaryIdData data, string salt , string signatureKey) : base(salt, signatureKey)
        {
            this.data = data;
            this.secondaryId = secondaryId;
            this.applicationId = appId;
        }

        public override HTTPMethod Method { get { return HTTPMethod.POST; } }

        public override string Path { get { return "identities/secondary"; } }

        protected override object RequestData
        {
            get
            {
                return new AppRequest(this.applicationId, this.data);
            }
        }

        public override NameValueCollection Parameters
        {
            get
            {
                var query = new NameValueCollection();
                // The query value is whatever SecondaryIdentifier.ToString returns, and it is not
                // part of the signed body.
                query.Add("id", this.secondaryId.ToString());
                query.Add("token_format", "id,data{secondaryIds}");
                return query;
            }
        }
        private readonly SecondaryIdentifier secondaryId;
        private readonly SecondaryIdData data;

        private readonly Guid applicationId;
    }

    /// <summary>
    /// Fetches a full identity by posting to identities/{userId} with a bearer token; the body
    /// holds only the application id.
    /// </summary>
    public class RetrieveIdentityRequest : BaseRequestWithJWT<FullIdentity>
    {


        public RetrieveIdentityRequest(Guid appId, Guid userId, string JWT) : base(JWT)
        {
            this.applicationId = appId;
            this.userId = userId;
        }

        public override NameValueCollection Parameters
        {
            get
            {
                var query = new NameValueCollection();
                query.Add("token_format", "id,data{secondaryIds}");
                return query;
            }
        }

        public override HTTPMethod Method { get { return HTTPMethod.POST; } }

        public override string Path { get { return "identities/" + this.userId; } }

        protected override object RequestData
        {
            get
            {
                return new AppRequest(this.applicationId, null);
            }
        }


        private readonly Guid userId;
        private readonly Guid applicationId;

    }

    /// <summary>
    /// Attaches a FullSecondaryIdentifier to an existing identity by posting to
    /// identities/{primaryId}/bind with a bearer token.
    /// </summary>
    public class BindIdentityRequest : BaseRequestWithJWT<FullIdentity>
    {
        private readonly FullSecondaryIdentifier FullSecondaryIdentifier;
        private readonly Guid primaryId;
        private readonly Guid applicationId;

        public BindIdentityRequest(Guid applicationId, Guid primaryId, FullSecondaryIdentifier fullSecondaryIdentifier, string JWT) : base(JWT)
        {
            this.FullSecondaryIdentifier = fullSecondaryIdentifier;
            this.primaryId = primaryId;
            this.applicationId = applicationId;
        }

        protected override object RequestData
        {
            get
            {
                return new AppRequest(this.applicationId, this.FullSecondaryIdentifier);
            }
        }

        public override HTTPMethod Method { get { return HTTPMethod.POST; } }

        public override string Path { get { return "identities/" + this.primaryId + "/bind"; } }


        public override NameValueCollection Parameters
        {
            get
            {
                var query = new NameValueCollection();
                query.Add("token_format", "id,data{secondaryIds}");
                return query;
            }
        }

    }

    /// <summary>
    /// Reads the vendor data stored under key for an identity with GET on
    /// identities/{primaryId}/contexts, passing the key as "id"; no body and no application id are
    /// sent.
    /// </summary>
    public class GetVendorUserDataRequest: BaseRequestWithJWT<VendorUserData>
    {
        private readonly Guid primaryId;
        private readonly string key;

        public GetVendorUserDataRequest(string key, Guid primaryId, string jwt) : base(jwt)
        {
            this.key = key;
            this.primaryId = primaryId;
        }

        public override HTTPMethod Method { get { return HTTPMethod.GET; } }

        public override string Path { get { return "identities/" + this.primaryId + "/contexts"; } }

        public override NameValueCollection Parameters
        {
            get
            {
                var query = new NameValueCollection();
                query.Add("token_format", "id,data{secondaryIds}");
                query.Add("id", this.key);
                return query;
            }
        }



    }

    /// <summary>
    /// Writes vendorData under key with PUT to the same contexts path that GetVendorUserDataRequest
    /// reads, wrapped with the application id; the response model is Identity.
    /// </summary>
    public class SetVendorUserDataRequest : BaseRequestWithJWT<Identity>
    {
        private readonly JObject vendorData;
        private readonly string key;
        private readonly Guid primaryId;
        private readonly Guid applicationId;

        public SetVendorUserDataRequest(string key, JObject vendorData, Guid primaryId, Guid appId, string jwt) : base(jwt)
        {
            this.vendorData = vendorData;
            this.key = key;
            this.primaryId = primaryId;
            this.applicationId = appId;
        }


        public override HTTPMethod Method { get { return HTTPMethod.PUT; } }

        public override string Path { get { return "identities/" + this.primaryId + "/contexts"; } }


      



        public override NameValueCollection Parameters
        {
            get
            {
                var query = new NameValueCollection();
                query.Add("id", this.key);
                query.Add("token_format", "id,data{secondaryIds}");
                return query;
            }
        }

        protected override object RequestData
        {
            get
            {
                // The JObject is held by reference, so edits made to it before UpdateBody change
                // what is sent.
                return new AppRequest(this.applicationId , this.vendorData);
            }
        }


    }

}  
