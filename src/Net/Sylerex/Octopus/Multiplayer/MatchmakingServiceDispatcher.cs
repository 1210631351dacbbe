/*
 * Server side of the "MatchmakingService" RPC. Dispatch gets a method name and a payload of the
 * wire type D. It unmarshals the In* type for that method, calls the IMatchmakingServiceServer
 * method with ctx and the unpacked fields, and marshals the Out* result back to D.
 * MatchmakingServiceServer is a base for implementations. It dispatches to itself, so a subclass
 * only overrides the virtual methods it supports; the rest return null, and that null is what gets
 * marshalled.
 */
using System;


using IRT;
using IRT.Marshaller;

using Net.Sylerex.Octopus.Apps;
using Net.Sylerex.Services.Rush;



namespace Net.Sylerex.Octopus.Multiplayer {
    public class MatchmakingServiceDispatcher<C, D> : IServiceDispatcher<C, D> {
        /// <summary>
        /// Turns D payloads into In* objects and Out* results back into D; one instance serves
        /// every method.
        /// </summary>
        protected IMarshaller<D> marshaller;
        /// <summary>
        /// The target of every call. MatchmakingServiceServer sets it to itself after the base
        /// constructor has stored null.
        /// </summary>
        protected IMatchmakingServiceServer<C> server;
        public MatchmakingServiceDispatcher (IMarshaller<D> marshaller, IMatchmakingServiceServer<C> server) {
            this.marshaller = marshaller;
            this.server = server;
        }
        public string GetSupportedService () { return "MatchmakingService"; }
        public string[] GetSupportedMethods () { return methods; }
        /// <summary>
        /// Must list exactly the case labels in Dispatch and the method strings the client sends.
        /// Adding a method means changing all three.
        /// </summary>
        private static readonly string[] methods = { "all", "create", "update", "delete", "register", "unregister" };
        /// <summary>
        /// Each case unmarshals, calls the server and marshals in that order, so an unmarshal
        /// failure stops the call before the server runs. An unknown method, e.g. "rename", throws
        /// DispatcherException with that name in the message.
        /// </summary>
        public D Dispatch (C ctx, string method, D data) {
            switch (method) {
                case "all": {
                    var _in = marshaller.Unmarshal<MatchmakingService.InAll>(data);
                    return marshaller.Marshal<MatchmakingService.OutAll>(server.All(ctx, _in.App));
                }
                case "create": {
                    var _in = marshaller.Unmarshal<MatchmakingService.InCreate>(data);
                    return marshaller.Marshal<MatchmakingService.OutCreate>(server.Create(ctx, _in.App, _in.Data));
                }
                case "update": {
                    var _in = marshaller.Unmarshal<MatchmakingService.InUpdate>(data);
                    return marshaller.Marshal<MatchmakingService.OutUpdate>(server.Update(ctx, _in.Id));
                }
                case "delete": {
                    var _in = marshaller.Unmarshal<MatchmakingService.InDelete>(data);
                    return marshaller.Marshal<MatchmakingService.OutDelete>(server.Delete(ctx, _in.Id));
                }
                case "register": {
                    var _in = marshaller.Unmarshal<MatchmakingService.InRegister>(data);
                    return marshaller.Marshal<MatchmakingService.OutRegister>(server.Register(ctx, _in.Id, _in.Env));
                }
                case "unregister": {
                    var _in = marshaller.Unmarshal<MatchmakingService.InUnregister>(data);
                    return marshaller.Marshal<MatchmakingService.OutUnregister>(server.Unregister(ctx, _in.Id, _in.Env));
                }
                default: throw new DispatcherException(String.Format("Method {0} is not supported by MatchmakingServiceDispatcher.", method));
            }
        }
    }
    public abstract class MatchmakingServiceServer<C, D> : MatchmakingServiceDispatcher<C, D>, IMatchmakingServiceServer<C> {
        /// <summary>
        /// C# does not allow `this` in a constructor initializer, so the base gets null and the
        /// body sets server before any Dispatch can use it.
        /// </summary>
        public MatchmakingServiceServer(IMarshaller<D> marshaller): base(marshaller, null) { server = this; }
        /** RPC |service MatchmakingService| Gets a list of Matchmaking Configs */
        public virtual MatchmakingService.OutAll All (C ctx, AppID app) { return null; }
        /** RPC |service MatchmakingService| Creates a new Matchmaking Config */
        public virtual MatchmakingService.OutCreate Create (C ctx, AppID app, MatchConfigData data) { return null; }
        /** RPC |service MatchmakingService| Update Matchmaking Config */
        public virtual MatchmakingService.OutUpdate Update (C ctx, MatchConfig id) { return null; }
        /// <summary>
        /// Like every default here, returns null unless overridden. Dispatch then hands that null
        /// to the marshaller as the response.
        /// </summary>
        public virtual MatchmakingService.OutDelete Delete (C ctx, MatchConfigID id) { return null; }
        /** RPC |service MatchmakingService| Move one unregister matchmaking to registered */
        public virtual MatchmakingService.OutRegister Register (C ctx, MatchConfigID id, Net.Sylerex.Octopus.Common.Environment env) { return null; }
        /// <summary>
        /// Default for "unregister"; a subclass must override it, as with Register, for the call to
        /// do anything.
        /// </summary>
        public virtual MatchmakingService.OutUnregister Unregister (C ctx, MatchConfigID id, Net.Sylerex.Octopus.Common.Environment env) { return null; }
    }
}
