/*
 * Server-side routing for the matchmaking service: Dispatch unmarshals the input record named by
 * the method, spreads its fields over the server method's parameters and marshals the result. The
 * abstract server base makes the dispatcher call itself, so a subclass overrides Join, Check and
 * Cancel.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

namespace Net.Sylerex.Services.Rush {
//Dispatchers
public class MatchmakingServiceDispatcher<C, D> : IRT.IServiceDispatcher<C, D> {
    private static readonly string[] methods = new string[] {
        "join",
        "check",
        "cancel"
    };

    protected IRT.Marshaller.IMarshaller<D> marshaller;
    protected IMatchmakingServiceServer<C> server;

    public MatchmakingServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IMatchmakingServiceServer<C> server) {
        this.marshaller = marshaller;
        this.server = server;
    }

    public string GetSupportedService() {
        return "MatchmakingService";
    }
    public string[] GetSupportedMethods() {
        return methods;
    }
    public D Dispatch(C ctx, string method, D data) {
        switch(method) {
        case "join": {
            var i = marshaller.Unmarshal<MatchmakingService.InJoin>(data);
            // The four InJoin fields are passed by position, so their order must stay in step with
            // the Join parameters of the server interface.
            var o = server.Join(ctx, i.Match, i.UserTraits, i.Group, i.Meta);
            return marshaller.Marshal(o);
        }
        case "check": {
            var i = marshaller.Unmarshal<MatchmakingService.InCheck>(data);
            var o = server.Check(ctx, i.State);
            return marshaller.Marshal(o);
        }
        case "cancel": {
            var i = marshaller.Unmarshal<MatchmakingService.InCancel>(data);
            var o = server.Cancel(ctx, i.Id);
            return marshaller.Marshal(o);
        }
        default:
            // Method names are matched exactly, so any other name, including null, ends here with
            // a DispatcherException.
            throw new IRT.DispatcherException(string.Format("Method {0} is not supported by MatchmakingServiceDispatcher.", method));
        }
    }
}
//Servers
public abstract class MatchmakingServiceServer<C, D> : MatchmakingServiceDispatcher<C, D>, IMatchmakingServiceServer<C> {
    /// <summary>
    /// this cannot be passed to the base constructor, so null is passed and server is set to this
    /// afterwards.
    /// </summary>
    public MatchmakingServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null) {
        server = this;
    }

    /// <summary>
    /// Each default returns null, which the dispatcher then marshals as it is; a subclass overrides
    /// the calls it serves.
    /// </summary>
    public virtual MatchmakingService.OutJoin Join(C ctx, MatchConfigID match, UserTraits userTraits, string group, System.Collections.Generic.Dictionary<string, string> meta) {
        return null;
    }
    public virtual MatchmakingService.OutCheck Check(C ctx, MatchState state) {
        return null;
    }
    public virtual MatchmakingService.OutCancel Cancel(C ctx, MatchConfigID id) {
        return null;
    }
}
}
