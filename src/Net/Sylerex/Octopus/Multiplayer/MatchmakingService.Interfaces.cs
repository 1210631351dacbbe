/*
 * Declares the matchmaking configuration contracts as a callback client interface and a
 * synchronous server interface. They list an app's match configs, create one from data, update or
 * delete one, and register or unregister it per Environment. Each server method mirrors its client
 * twin, with ctx moved to the front and the Out value returned instead of passed to onSuccess.
 */
using System;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Octopus.Apps;
using Net.Sylerex.Services.Rush;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Multiplayer {
	
	/*
	 * 	namespace Multiplayer
	 */
	public interface IMatchmakingServiceClient<C> where C : class, IClientTransportContext {
		void All(AppID app, Action<MatchmakingService.OutAll> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Create(AppID app, MatchConfigData data, Action<MatchmakingService.OutCreate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// The parameter named id takes a whole MatchConfig, not the MatchConfigID that Delete,
		/// Register and Unregister take.
		/// </summary>
		void Update(MatchConfig id, Action<MatchmakingService.OutUpdate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Delete(MatchConfigID id, Action<MatchmakingService.OutDelete> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Register and Unregister act on one Environment per call.
		/// </summary>
		void Register(MatchConfigID id, Common.Environment env, Action<MatchmakingService.OutRegister> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Unregister(MatchConfigID id, Common.Environment env, Action<MatchmakingService.OutUnregister> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}
	
	public interface IMatchmakingServiceServer<C> {
		MatchmakingService.OutAll All(C ctx, AppID app);
		MatchmakingService.OutCreate Create(C ctx, AppID app, MatchConfigData data);
		/// <summary>
		/// Like the client, Update here receives the full MatchConfig.
		/// </summary>
		MatchmakingService.OutUpdate Update(C ctx, MatchConfig id);
		MatchmakingService.OutDelete Delete(C ctx, MatchConfigID id);
		MatchmakingService.OutRegister Register(C ctx, MatchConfigID id, Common.Environment env);
		MatchmakingService.OutUnregister Unregister(C ctx, MatchConfigID id, Common.Environment env);
	}
	

}
