/*
 * Callback-based client contract for joining, checking and cancelling matchmaking. Join sends user
 * traits, a group string and a string-to-string meta map for a configuration, and Check sends a
 * polymorphic MatchState. Results and exceptions arrive through onSuccess and onFailure.
 */
using System;
using IRT.Transport.Client;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Rush
{
    public interface IMatchmakingServiceClient<C> where C : class, IClientTransportContext
    {
        void Join(MatchConfigID match, UserTraits userTraits, string group, System.Collections.Generic.Dictionary<string, string> meta, Action<MatchmakingService.OutJoin> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
        void Check(MatchState state, Action<MatchmakingService.OutCheck> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
        void Cancel(MatchConfigID id, Action<MatchmakingService.OutCancel> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
    }
}
