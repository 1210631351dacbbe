/*
 * Drives one matchmaking session for a single match config over its own authenticated socket. Join
 * connects, authenticates and sends the join request. The join reply and later server pushes,
 * which arrive through ReceiveState, both flow into UpdateState. The state field records the
 * current phase, and changes are announced through OnMatchmakingStateUpdated. Found, Canceled and
 * Failed are terminal, and reaching Found builds the Room the caller connects to next.
 */
using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Rush;
using SyleRex.TG.Core;
using SyleRex.TG.UnifiedSdk;
using IRT;
using IRT.Transport.Client;
using WebSocketSharp;

namespace SyleRex.TG.Mediator.Rush
{
	public sealed class Matchmaking : IMatchmakingBuzzerBuzzerHandlers<IClientTransportContext>
	{
		private readonly AuthorizedSocketConnection socketConnection;
		private readonly MatchmakingServiceClient service;

		private readonly MatchConfigID matchConfigId;
		private readonly IAuthenticator authenticator;
		private readonly int socketTimeout;
		private readonly int connectionTimeout;

		private readonly BaseTransportFactory transportFactory;

		private MatchmakingState state;
		private Room room;



		public Matchmaking(Uri endpoint, IAuthenticator authenticator, MatchConfigID matchConfigId, int socketTimeout,
			int connectionTimeout, BaseTransportFactory transportFactory)
		{
			this.matchConfigId = matchConfigId;
			this.authenticator = authenticator;
			this.socketTimeout = socketTimeout;
			this.connectionTimeout = connectionTimeout;
			this.transportFactory = transportFactory;

			// Registering this dispatcher on the transport routes server-pushed match states to
			// ReceiveState. The close handler lets an unexpected disconnect mark the session
			// failed.
			var dispatcher = new MatchmakingBuzzerDispatcher<IClientTransportContext, string>(
				BaseTransportFactory.JsonNet, this);

			socketConnection = transportFactory.CreateAuthorizedSocketConnection(endpoint, authenticator,
				socketTimeout, connectionTimeout);
			service = new MatchmakingServiceClient(socketConnection.Transport);

			socketConnection.Transport.RegisterBuzzer(dispatcher);
			socketConnection.Transport.OnClose += OnSocketClose;
		}

		public event Action<ITGMatchmakingState> OnMatchmakingStateUpdated;


		public Room Room => room;


		private void OnSocketClose(CloseEventArgs closeEventArgs)
		{
			// A close in any non-terminal state counts as a socket error, and no second close is
			// requested because the socket is already gone. After Found, Canceled or Failed the
			// close was expected, so it is only logged.
			if (state != MatchmakingState.Found && state != MatchmakingState.Canceled &&
				state != MatchmakingState.Failed)
				UpdateToFailedState(MatchmakingFailReason.SocketError, false);
			else
				RushDebug.Log("Matchmaking:: Socket for match config \"{0}\" was closed. ",
					matchConfigId.Id.ToString());
		}

		public void Join(string group, Dictionary<string, string> meta, UserTraits traits, Action onSuccess,
			Action<Exception> onFail)
		{
			// The join request is sent only after the socket connects and authenticates. A
			// connection failure marks the session failed and reports the exception once the
			// socket closes.
			socketConnection.Connect(() => { InternalJoin(group, meta, traits, onSuccess, onFail); }, ex =>
			{
				RushDebug.LogWarning("Matchmaking:: Opening socket and auth failed with exception: \"{0}\" ",
					ex.Message);
				UpdateToFailedState(MatchmakingFailReason.SocketError, true, () => onFail?.Invoke(ex));
			});
		}


		private void InternalJoin(string group, Dictionary<string, string> meta, UserTraits traits, Action onSuccess,
			Action<Exception> onFail)
		{
			service.Join(matchConfigId, traits, group, meta, response =>
			{
				if (response is MatchmakingService.OutJoin.CommonFailure fail)
				{
					RushDebug.LogWarning("Matchmaking:: Joining to matchmaking failed with exception: \"{0}\" ",
						fail.Value.Message);
					UpdateToFailedState(MatchmakingFailReason.ServiceError, true, () =>
					{
						onFail?.Invoke(new CommonFailureRushException(fail.Value.Message, fail.Value.Code));
					});
				}

				else
				{
					RushDebug.Log("Matchmaking:: Joining to matchmaking with config id \"{0}\" succeeded.",
						matchConfigId.Id.ToString());
					// Any reply that is not a CommonFailure is cast to MatchState. The caller's
					// onSuccess runs before that first state is applied, so it precedes the first
					// state event.
					var success = (MatchmakingService.OutJoin.MatchState) response;
					onSuccess?.Invoke();
					UpdateState(success.Value);
				}
			}, ex =>
			{
				// local fail
				socketConnection.Close(() => onFail?.Invoke(ex));
			});
		}

		public void Cancel(Action onSuccess)
		{
			// Cancel is refused with a RushException once the session is terminal, and any other
			// state proceeds.
			switch (state)
			{
				case MatchmakingState.Canceled:
					throw new RushException("Can't cancel already canceled matchmaking.");
					break;
				case MatchmakingState.Found:
					throw new RushException("Can't cancel ready matchmaking.");
					break;
				case MatchmakingState.Failed:
					throw new RushException("Can't cancel failed matchmaking.");
					break;
			}

			RushDebug.Log("Matchmaking:: Match with config id \"{0}\" was canceled.", matchConfigId.Id.ToString());
			// State becomes Canceled before the service call, so a Found push arriving meanwhile
			// is ignored. onSuccess runs after the socket closes, whether the service accepted or
			// failed the cancel.
			state = MatchmakingState.Canceled;


			OnMatchmakingStateUpdated?.Invoke(new TGMatchmakingCanceledState());
			service.Cancel(matchConfigId, response => socketConnection.Close(() => onSuccess?.Invoke()),
				ex => socketConnection.Close(() => onSuccess?.Invoke()));
		}


		public void ReceiveState(IClientTransportContext ctx, MatchState state)
		{
			UpdateState(state);
		}

		private void UpdateState(MatchState updatedState)
		{
			if (updatedState is MatchFoundState foundState)
			{
				// A match found after a local cancel is dropped, so no Room is created.
				if (state == MatchmakingState.Canceled)
					return;

				state = MatchmakingState.Found;
				RushDebug.Log("Matchmaking:: Match with config id \"{0}\" was found.", matchConfigId.Id.ToString());
				// The socket closes first, and the Room is built before the Found event fires, so
				// handlers can already read Room.
				socketConnection.Close(() =>
				{
					room = new Room(foundState, authenticator, socketTimeout, connectionTimeout, transportFactory);
					OnMatchmakingStateUpdated?.Invoke(new TGMatchmakingFoundState(foundState));
				});
			}
			else if (updatedState is MatchFailedState failedState)
			{
				RushDebug.LogWarning(
					"Matchmaking:: Finding match with config id \"{0}\" failed with error: \"{1}\".",
					matchConfigId.Id.ToString(), failedState.Reason.ToString());
				// Only Expired keeps its meaning, and every other server fail reason is reported
				// as Cancelled.
				UpdateToFailedState(failedState.Reason == FailReason.Expired
					? MatchmakingFailReason.Expired
					: MatchmakingFailReason.Cancelled, true);
			}
			else if (updatedState is MatchPendingState pendingState)
			{
				// Pending and preparing both map to Finding, which still allows Cancel.
				state = MatchmakingState.Finding;
				RushDebug.Log("Matchmaking:: Match with config id \"{0}\" updated to pending state",
					matchConfigId.Id.ToString());
				OnMatchmakingStateUpdated?.Invoke(new TGMatchmakingPendingState());
			}
			else if (updatedState is MatchPreparingState preparingState)
			{
				state = MatchmakingState.Finding;
				RushDebug.Log("Matchmaking:: Match with config id \"{0}\" updated to preparing state",
					matchConfigId.Id.ToString());
				OnMatchmakingStateUpdated?.Invoke(new TGMatchmakingPreparingState(preparingState));
			}
		}

		/// <summary>
		/// Sets Failed before closing, so OnSocketClose sees a terminal state for this close. With
		/// closeSocket the event and onClose wait for the close to finish; without it they run at
		/// once.
		/// </summary>
		private void UpdateToFailedState(MatchmakingFailReason reason, bool closeSocket,
			Action onClose = null)
		{
			state = MatchmakingState.Failed;
			if (closeSocket)
			{
				socketConnection.Close(() =>
				{
					OnMatchmakingStateUpdated?.Invoke(new TGMatchmakingFailedState(reason));
					onClose?.Invoke();
				});
			}
			else
			{
				OnMatchmakingStateUpdated?.Invoke(new TGMatchmakingFailedState(reason));
				onClose?.Invoke();
			}
		}
	}
}
