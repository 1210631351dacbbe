/*
 * Describes a GET on the same data/meta path as GetMetaRequest, selecting one record through a
 * single id query parameter that is built anew on each read of Parameters.
 */
using System;
using System.Collections.Specialized;
using SyleRex.TG.Core.Net;

namespace SyleRex.TG.Core.Model.Requests.Vault
{
    [Serializable]
    public class GetSingleMetaRequest : BaseRequest
    {
        /// <summary>
        /// Sent as the id parameter; nothing here checks it for null or empty.
        /// </summary>
        public string Id;

        public GetSingleMetaRequest()
        {
        }

        public GetSingleMetaRequest(string id)
        {
            Id = id;
        }

        public override HTTPMethod Method
        {
            get { return HTTPMethod.GET; }
        }

        public override NameValueCollection Parameters
        {
            get
            {
                var parameters = new NameValueCollection
                {
                    {"id", Id}
                };

                return parameters;
            }
        }

        public override string Path
        {
            get { return "data/meta"; }
        }
    }
}
