/*
 * Callback-based client contract for private matchmaking operations on match configurations. It
 * registers a MatchConfig, updates or unregisters one by MatchConfigID, and fetches an app's
 * configurations. Each result arrives in onSuccess as the matching MatchmakingPrivateService
 * output type, and exceptions arrive in onFailure.
 */
using System;
using IRT.Transport.Client;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Rush
{
    public interface IMatchmakingPrivateServiceClient<C> where C : class, IClientTransportContext
    {
        void Register(Net.Sylerex.Services.Rush.MatchConfig config, Action<MatchmakingPrivateService.OutRegister> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
        void Update(Net.Sylerex.Services.Rush.MatchConfigID id, Action<MatchmakingPrivateService.OutUpdate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
        void Unregister(Net.Sylerex.Services.Rush.MatchConfigID id, Action<MatchmakingPrivateService.OutUnregister> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
        void FetchConfigs(Net.Sylerex.Services.Shared.AppId appID, Action<MatchmakingPrivateService.OutFetchConfigs> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
    }
}
