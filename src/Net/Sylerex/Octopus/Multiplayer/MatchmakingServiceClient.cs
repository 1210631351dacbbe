/*
 * Client-side proxy for the "MatchmakingService" RPC service. Each call packs its arguments into
 * the matching MatchmakingService.In* request object and passes it to Transport.Send, along with
 * the service name and a lowercase method name. The three caller callbacks are wrapped in a
 * ClientTransportCallback typed to the matching Out* response. Every call reads the Transport
 * property when it runs, so once SetHTTPTransport replaces the transport, later calls go through
 * the new one. The non-generic subclass fixes the context type to IClientTransportContext.
 */
using System;


using IRT;
using IRT.Marshaller;
using IRT.Transport.Client;

using Net.Sylerex.Octopus.Apps;
using Net.Sylerex.Octopus.Multiplayer;
using Net.Sylerex.Octopus.Common;
using Net.Sylerex.Services.Rush;



namespace Net.Sylerex.Octopus.Multiplayer {
    /// <summary>
    /// C must be a reference type so that the optional ctx parameter of every call can default to
    /// null.
    /// </summary>
    public class MatchmakingServiceClientGeneric<C> : IMatchmakingServiceClient<C> where C : class,IClientTransportContext {
        public MatchmakingServiceClientGeneric(IClientTransport<C> t) {
            this.Transport = t;
        }
        public IClientTransport<C> Transport { get; private set; }
        /// <summary>
        /// Replaces whatever transport the constructor set. With blocking true it builds the sync
        /// HTTP transport, otherwise the async one. The endpoint, marshaller and timeout (60 unless
        /// given) go to either one unchanged.
        /// </summary>
        public void SetHTTPTransport (string endpoint, IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
            if (blocking) {
                Transport = new SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            } else {
                Transport = new AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
            }
        }
        /** RPC |service MatchmakingService| Gets a list of Matchmaking Configs */
        public void All(AppID app, Action<MatchmakingService.OutAll> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) 
        {
            var _in = new MatchmakingService.InAll(app);
            // The strings "MatchmakingService" and "all" must equal what
            // MatchmakingServiceDispatcher reports and switches on. A method name it does not know
            // makes it throw DispatcherException.
            Transport.Send("MatchmakingService", "all", _in, new ClientTransportCallback<MatchmakingService.OutAll>(onSuccess, onFailure, onAny), ctx);
        }
        /** RPC |service MatchmakingService| Creates a new Matchmaking Config */
        public void Create(AppID app, MatchConfigData data, Action<MatchmakingService.OutCreate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) 
        {
            var _in = new MatchmakingService.InCreate(app, data);
            Transport.Send("MatchmakingService", "create", _in, new ClientTransportCallback<MatchmakingService.OutCreate>(onSuccess, onFailure, onAny), ctx);
        }
        /** RPC |service MatchmakingService| Update Matchmaking Config */
        public void Update(MatchConfig id, Action<MatchmakingService.OutUpdate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) 
        {
            // Unlike Delete, Register and Unregister, Update takes a whole MatchConfig rather than
            // a MatchConfigID. The dispatcher passes it on as the request's Id.
            var _in = new MatchmakingService.InUpdate(id);
            Transport.Send("MatchmakingService", "update", _in, new ClientTransportCallback<MatchmakingService.OutUpdate>(onSuccess, onFailure, onAny), ctx);
        }
        /// <summary>
        /// Delete has no doc comment but follows the same pattern, sending the id under the
        /// "delete" method.
        /// </summary>
        public void Delete(MatchConfigID id, Action<MatchmakingService.OutDelete> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) 
        {
            var _in = new MatchmakingService.InDelete(id);
            Transport.Send("MatchmakingService", "delete", _in, new ClientTransportCallback<MatchmakingService.OutDelete>(onSuccess, onFailure, onAny), ctx);
        }
        /** RPC |service MatchmakingService| Move one unregister matchmaking to registered */
        public void Register(MatchConfigID id, Net.Sylerex.Octopus.Common.Environment env, Action<MatchmakingService.OutRegister> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) 
        {
            var _in = new MatchmakingService.InRegister(id, env);
            Transport.Send("MatchmakingService", "register", _in, new ClientTransportCallback<MatchmakingService.OutRegister>(onSuccess, onFailure, onAny), ctx);
        }
        /// <summary>
        /// Mirrors Register with the same id and environment arguments, sent as "unregister".
        /// </summary>
        public void Unregister(MatchConfigID id, Net.Sylerex.Octopus.Common.Environment env, Action<MatchmakingService.OutUnregister> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) 
        {
            var _in = new MatchmakingService.InUnregister(id, env);
            Transport.Send("MatchmakingService", "unregister", _in, new ClientTransportCallback<MatchmakingService.OutUnregister>(onSuccess, onFailure, onAny), ctx);
        }
    }
    /// <summary>
    /// Lets callers use the client without naming a context type; the transport is passed straight
    /// to the generic base.
    /// </summary>
    public class MatchmakingServiceClient : MatchmakingServiceClientGeneric<IClientTransportContext> {
        public MatchmakingServiceClient(IClientTransport<IClientTransportContext> t) : base(t) {}
    }
}
