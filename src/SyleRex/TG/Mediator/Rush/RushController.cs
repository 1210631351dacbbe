/*
 * Entry point for multiplayer matchmaking. Each Join builds a fresh Matchmaking session from this
 * controller's endpoint, authenticator and transport factory, and hands that session to the caller
 * once joining succeeds.
 */
using System;
using System.Collections.Generic;
using IRT;
using Net.Sylerex.Services.Rush;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.UnifiedSdk;
using WebSocketSharp;

namespace SyleRex.TG.Mediator.Rush
{
	public class RushController : BaseController
	{
		private readonly Uri matchmakingEndpoint;
		private readonly TraitsGetter traitsGetter;
		private readonly IAuthenticator authenticator;
		private readonly BaseTransportFactory transportFactory = new TransportFactory();

		public RushController(Uri matchmakingEndpoint, IAuthenticator authenticator, ITraitsHolder traitsHolder)
			: base(new ClassDependency(typeof(TGMultiplayer)))
		{
			this.authenticator = authenticator;
			this.matchmakingEndpoint = matchmakingEndpoint;
            traitsGetter = new TraitsGetter(traitsHolder);
		}


		public void Join(Guid matchConfigId, string group, Dictionary<string, string> userMeta,
			Action<Matchmaking> onSuccess, Action<Exception> onFail)
		{
			// The match config id pairs the application id from settings with the caller's config
			// guid, and the socket timeouts also come from settings.
			var configId = new MatchConfigID(settings.AppId, matchConfigId);

			var session = new Matchmaking(matchmakingEndpoint, authenticator, configId, settings.General.SocketRequestTimeout,
                                          settings.General.SocketConnectionTimeout, transportFactory);


			// Traits are collected anew on each call, so changes in the holder show up at the next
			// Join.
			session.Join(group, userMeta, traitsGetter.GetUserTraits(), () => onSuccess?.Invoke(session),
				ex => onFail?.Invoke(ex));
		}
	}
}
