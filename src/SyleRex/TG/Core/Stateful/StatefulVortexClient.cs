/*
 * Sends analytics events and trait batches to Vortex through the base class's token handling. Each
 * public method wraps its payload in a SignedBody that holds the application id, the player id and
 * the data. Send builds a callback from the handlers and asks WithToken for a token. Only then
 * does it create a POST VortexRequest with the jwt, salt and key and pass it to the stateless
 * client.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SyleRex.TG.Core.Credentials;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Requests;
using SyleRex.TG.Core.Model.Requests.Vortex;
using SyleRex.TG.Core.Model.Responses.Vortex;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Core.Stateless;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.LogonStrategy;

namespace SyleRex.TG.Core.Stateful
{
    /// <summary>
    /// Analytics events and trait values for Vortex. Both carry the token and are signed with the
    /// application's salt and the player's key.
    /// </summary>
    public class StatefulVortexClient : StatefulClientBase
    {
        private readonly string salt;

        public StatefulVortexClient(Uri uri, string salt, ServiceClients clients, CredentialManager credentialManager, Guid applicationId)
            : base(clients, credentialManager, applicationId)
        {
            this.salt = salt;
            // Sets the inherited statelessClient to this service's address; Send relies on it.
            statelessClient = new StatelessTgClient(uri);
        }

        /// <summary>
        /// Posts to "events" under the service address. The data is the VortexEventValues, so it
        /// serializes as {"values": {...}} inside "data".
        /// </summary>
        public void SubmitEvent(VortexEventValues values, Action<TGResponse<VortexEventId>> onSuccess, Action<Exception> onFail) =>
            Send("events", new SignedBody(applicationId, credentialManager.PrimaryId, values), onSuccess, onFail);

        /// <summary>
        /// Trait values changed since the last submit, with the device they come from.
        /// </summary>
        public void SubmitContexts(List<TraitsInfo> traits, string deviceId, DeviceIdType deviceIdType,
            Action<TGResponse<VortexEventId>> onSuccess, Action<Exception> onFail) =>
            Send("traits", new SignedBody(applicationId, credentialManager.PrimaryId, new TraitsBody { DeviceId = deviceId, DeviceIdType = deviceIdType, Traits = traits }), onSuccess, onFail);

        private void Send<T>(string path, SignedBody body, Action<TGResponse<T>> onSuccess, Action<Exception> onFail)
        {
            // Built from the request type and both handlers; its ErrorHandler is also given to
            // WithToken, so a failure to get a token goes to the same callback as a failed
            // request.
            var callback = Catch(typeof(VortexRequest<T>), onSuccess, onFail);
            // The request is built inside the token continuation, so credentialManager.Key is read
            // at send time. The player id was already fixed when the body was made.
            WithToken(jwt => statelessClient.SendRequest(new VortexRequest<T>(path, body, jwt, salt, credentialManager.Key), callback), callback.ErrorHandler, true);
        }

        /// <summary>
        /// Serializes as "applicationId", "userId" and "data"; Data holds an event's values or a
        /// TraitsBody.
        /// </summary>
        private class SignedBody
        {
            [JsonProperty("applicationId")] public Guid ApplicationId;
            [JsonProperty("userId")] public Guid UserId;
            [JsonProperty("data")] public object Data;

            public SignedBody(Guid applicationId, Guid userId, object data)
            {
                ApplicationId = applicationId;
                UserId = userId;
                Data = data;
            }
        }

        /// <summary>
        /// The data of a traits submit: the device id, its kind and the traits.
        /// </summary>
        private class TraitsBody
        {
            [JsonProperty("deviceId")] public string DeviceId;
            [JsonProperty("deviceIdType")] public DeviceIdType DeviceIdType;
            [JsonProperty("traits")] public List<TraitsInfo> Traits;
        }

        /// <summary>
        /// Always POST, with a path relative to the service address; the body becomes the request
        /// data the base class sends with the jwt, salt and key.
        /// </summary>
        private class VortexRequest<T> : BaseRequestWithSaltsAndJWT<T>
        {
            private readonly string path;
            private readonly object body;

            public VortexRequest(string path, object body, string jwt, string salt, string key) : base(jwt, salt, key)
            {
                this.path = path;
                this.body = body;
            }

            public override HTTPMethod Method => HTTPMethod.POST;

            public override string Path => path;

            protected override object RequestData => body;
        }
    }
}

namespace SyleRex.TG.Core.Model.Requests.Vortex
{
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The columns of one analytics event.
    /// </summary>
    public class VortexEventValues : ModelBase
    {
        /// <summary>
        /// Maps each column name to its JSON value, sent as {"values": {...}}.
        /// </summary>
        [JsonProperty("values")] public Dictionary<string, JToken> Values;

        public VortexEventValues(Dictionary<string, JToken> values)
        {
            Values = values;
        }
    }
}

namespace SyleRex.TG.General.Traits
{
    using Newtonsoft.Json.Linq;
    using SyleRex.TG.General;

    /// <summary>
    /// One trait value as Vortex takes it.
    /// </summary>
    public class TraitsInfo
    {
        /// <summary>
        /// Serialized as name, type and value; the value is kept as JSON so a value of any
        /// VariableType fits.
        /// </summary>
        [JsonProperty("name")] public string Name;
        [JsonProperty("type")] public VariableType Type;
        [JsonProperty("value")] public JToken Value;

        public TraitsInfo(string name, VariableType type, JToken value)
        {
            Name = name;
            Type = type;
            Value = value;
        }
    }
}
