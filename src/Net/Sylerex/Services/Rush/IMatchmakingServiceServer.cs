/*
 * Server counterpart of the matchmaking client. Join, Check and Cancel take the caller context
 * first and return their MatchmakingService outputs directly.
 */
using System;

namespace Net.Sylerex.Services.Rush
{
    public interface IMatchmakingServiceServer<C>
    {
        MatchmakingService.OutJoin Join(C ctx, MatchConfigID match, UserTraits userTraits, string group, System.Collections.Generic.Dictionary<string, string> meta);
        MatchmakingService.OutCheck Check(C ctx, MatchState state);
        MatchmakingService.OutCancel Cancel(C ctx, MatchConfigID id);
    }
}
