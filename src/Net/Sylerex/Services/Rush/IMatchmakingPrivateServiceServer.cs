/*
 * Server counterpart of the private matchmaking client. Its four operations take the caller
 * context first and return their MatchmakingPrivateService outputs directly.
 */
using System;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Rush
{
    public interface IMatchmakingPrivateServiceServer<C>
    {
        MatchmakingPrivateService.OutRegister Register(C ctx, MatchConfig config);
        MatchmakingPrivateService.OutUpdate Update(C ctx, MatchConfigID id);
        MatchmakingPrivateService.OutUnregister Unregister(C ctx, MatchConfigID id);
        MatchmakingPrivateService.OutFetchConfigs FetchConfigs(C ctx, AppId appID);
    }
}
