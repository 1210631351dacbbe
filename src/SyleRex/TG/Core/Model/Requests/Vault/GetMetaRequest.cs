/*
 * Describes a GET on data/meta whose query comes from a MetaFilter. Each of type, from and to is
 * added only when set, and the two time bounds are formatted by TimeUtils.TsToString. The filter
 * is also a JSON property named "filter".
 */
using System;
using System.Collections.Specialized;
using Newtonsoft.Json;
using SyleRex.TG.Core.Model.Responses.Vault;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Core.Model.Requests.Vault
{
    [Serializable]
    public class GetMetaRequest : BaseRequest
    {
        [JsonProperty("filter")] public MetaFilter Filter;

        public GetMetaRequest()
        {
        }

        public GetMetaRequest(MetaFilter filter)
        {
            Filter = filter;
        }

        public override HTTPMethod Method
        {
            get { return HTTPMethod.GET; }
        }

        public override string Path
        {
            get { return "data/meta"; }
        }

        /// <summary>
        /// Filter must be set before this is read, because its fields are used without a null check
        /// and the parameterless constructor leaves it null. A filter with only Type set yields a
        /// single type parameter.
        /// </summary>
        public override NameValueCollection Parameters
        {
            get
            {
                var parameters = new NameValueCollection();

                if (Filter.Type != null)
                {
                    parameters.Add("type", Filter.Type);
                }

                if (Filter.From != null)
                {
                    parameters.Add("from", TimeUtils.TsToString(Filter.From.Value,"yyyy-MM-ddTHH:mm:ssZ"));
                }

                if (Filter.To != null)
                {
                    parameters.Add("to", TimeUtils.TsToString(Filter.To.Value,"yyyy-MM-ddTHH:mm:ssZ"));
                }

                return parameters;
            }
        }
    }
}
