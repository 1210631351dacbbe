/*
 * Base for requests that carry a RequestId, which is a new GUID for each instance unless one is
 * passed in; JsonIgnore keeps it out of the JSON.
 */
using System;
using Newtonsoft.Json;

namespace SyleRex.TG.Core.Model.Requests
{
    [Serializable]
    public abstract class SerializableRequest
    {
        [JsonIgnore]
        public Guid RequestId;

        public SerializableRequest()
        {
            this.RequestId = Guid.NewGuid();
        }

        public SerializableRequest(Guid requestId)
        {
            this.RequestId = requestId;
        }
    }
}
