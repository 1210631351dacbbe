/*
 * Client-side stubs for the matchmaking service. Each call packs its arguments into the matching
 * input record and sends it through the current transport under the service name
 * MatchmakingService and a lower-case method name, which the server dispatcher switches on.
 * Results arrive through the success, failure and any callbacks rather than as return values.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Rush {
//Clients
public class MatchmakingServiceClientGeneric<C> : IMatchmakingServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext {
    public IRT.Transport.Client.IClientTransport<C> Transport { get; private set; }

    public MatchmakingServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t) {
        Transport = t;
    }

    /// <summary>
    /// Replaces the current transport: blocking selects the synchronous HTTP transport, otherwise
    /// the asynchronous one is used. Both get the same endpoint, marshaller and timeout, and calls
    /// made afterwards go through the new transport.
    /// </summary>
    public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
        if (blocking) {
            Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        } else {
            Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        }
    }

    public void Join(MatchConfigID match, UserTraits userTraits, string group, System.Collections.Generic.Dictionary<string, string> meta, Action<MatchmakingService.OutJoin> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
        var _i = new MatchmakingService.InJoin(match, userTraits, group, meta);
        // The method name "join" and the record type must match what MatchmakingServiceDispatcher
        // expects; ctx may stay null because C is constrained to a class.
        Transport.Send<MatchmakingService.InJoin, MatchmakingService.OutJoin>("MatchmakingService", "join", _i, new IRT.Transport.Client.ClientTransportCallback<MatchmakingService.OutJoin>(onSuccess, onFailure, onAny), ctx);
    }
    public void Check(MatchState state, Action<MatchmakingService.OutCheck> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
        var _i = new MatchmakingService.InCheck(state);
        Transport.Send<MatchmakingService.InCheck, MatchmakingService.OutCheck>("MatchmakingService", "check", _i, new IRT.Transport.Client.ClientTransportCallback<MatchmakingService.OutCheck>(onSuccess, onFailure, onAny), ctx);
    }
    public void Cancel(MatchConfigID id, Action<MatchmakingService.OutCancel> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
        var _i = new MatchmakingService.InCancel(id);
        Transport.Send<MatchmakingService.InCancel, MatchmakingService.OutCancel>("MatchmakingService", "cancel", _i, new IRT.Transport.Client.ClientTransportCallback<MatchmakingService.OutCancel>(onSuccess, onFailure, onAny), ctx);
    }
}

/// <summary>
/// Non-generic convenience form that fixes the context type to the base transport context
/// interface.
/// </summary>
public class MatchmakingServiceClient : MatchmakingServiceClientGeneric<IRT.Transport.Client.IClientTransportContext> {
    public MatchmakingServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t) : base(t) {
    }
}
}
