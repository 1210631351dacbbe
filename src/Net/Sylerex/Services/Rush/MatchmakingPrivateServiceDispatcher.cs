/*
 * Routes calls for the private matchmaking service to a server implementation. Dispatch takes a
 * method name and marshalled input, unmarshals it into that method's input record, passes its
 * single field to the matching server method, and marshals the result back in the same data format
 * D. The abstract server base class points the dispatcher at itself, so a subclass only overrides
 * the operations it handles.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Rush {
//Dispatchers
public class MatchmakingPrivateServiceDispatcher<C, D> : IRT.IServiceDispatcher<C, D> {
    /// <summary>
    /// Names accepted by Dispatch and reported through GetSupportedMethods; each entry has to match
    /// a case label in the switch below.
    /// </summary>
    private static readonly string[] methods = new string[] {
        "register",
        "update",
        "unregister",
        "fetchConfigs"
    };

    protected IRT.Marshaller.IMarshaller<D> marshaller;
    protected IMatchmakingPrivateServiceServer<C> server;

    public MatchmakingPrivateServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IMatchmakingPrivateServiceServer<C> server) {
        this.marshaller = marshaller;
        this.server = server;
    }

    public string GetSupportedService() {
        return "MatchmakingPrivateService";
    }
    public string[] GetSupportedMethods() {
        return methods;
    }
    public D Dispatch(C ctx, string method, D data) {
        switch(method) {
        case "register": {
            var i = marshaller.Unmarshal<MatchmakingPrivateService.InRegister>(data);
            var o = server.Register(ctx, i.Config);
            return marshaller.Marshal(o);
        }
        case "update": {
            var i = marshaller.Unmarshal<MatchmakingPrivateService.InUpdate>(data);
            var o = server.Update(ctx, i.Id);
            return marshaller.Marshal(o);
        }
        case "unregister": {
            var i = marshaller.Unmarshal<MatchmakingPrivateService.InUnregister>(data);
            var o = server.Unregister(ctx, i.Id);
            return marshaller.Marshal(o);
        }
        case "fetchConfigs": {
            var i = marshaller.Unmarshal<MatchmakingPrivateService.InFetchConfigs>(data);
            var o = server.FetchConfigs(ctx, i.AppID);
            return marshaller.Marshal(o);
        }
        default:
            // Any name outside the four cases ends here, including null or a differently cased
            // name such as "Register", because the switch compares strings exactly.
            throw new IRT.DispatcherException(string.Format("Method {0} is not supported by MatchmakingPrivateServiceDispatcher.", method));
        }
    }
}
//Servers
public abstract class MatchmakingPrivateServiceServer<C, D> : MatchmakingPrivateServiceDispatcher<C, D>, IMatchmakingPrivateServiceServer<C> {
    /// <summary>
    /// The instance cannot be passed to its own base constructor, so null goes to the base and
    /// server is set to this afterwards; from then on Dispatch calls this object's overrides.
    /// </summary>
    public MatchmakingPrivateServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null) {
        server = this;
    }

    public virtual MatchmakingPrivateService.OutRegister Register(C ctx, MatchConfig config) {
        return null;
    }
    public virtual MatchmakingPrivateService.OutUpdate Update(C ctx, MatchConfigID id) {
        return null;
    }
    public virtual MatchmakingPrivateService.OutUnregister Unregister(C ctx, MatchConfigID id) {
        return null;
    }
    public virtual MatchmakingPrivateService.OutFetchConfigs FetchConfigs(C ctx, AppId appID) {
        return null;
    }
}
}
