/*
 * Client for a found match's room. It opens an authenticated socket to the room host named in the
 * match info and relays room traffic. The state field moves from Stopped to Connecting to
 * Connected, and to Stopping on close or connect failure. A socket close returns it to Stopped and
 * clears the online users. Server pushes come through the Receive methods and are re-raised as
 * events. Sending is allowed only while Connected.
 */
using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Rush;
using SyleRex.TG.Core;
using SyleRex.TG.General;
using SyleRex.TG.UnifiedSdk;
using IRT;
using IRT.Transport.Client;
using WebSocketSharp;

namespace SyleRex.TG.Mediator.Rush
{
	public class Room : IRoomBuzzerBuzzerHandlers<IClientTransportContext>
	{
		private readonly RoomServiceClient service;
		private readonly AuthorizedSocketConnection socketConnection;
		private readonly MatchFoundState matchInfo;


		private RoomState state = RoomState.Stopped;
		/// <summary>
		/// Replaced by the server's list on join, then kept current by join and leave pushes.
		/// </summary>
		private List<Guid> onlineUsers = new List<Guid>();


		public Room(MatchFoundState matchInfo, IAuthenticator auth, int socketTimeout, int connectionTimeout,
			BaseTransportFactory transportFactory)
		{
			this.matchInfo = matchInfo;

			var dispatcher = new RoomBuzzerDispatcher<IClientTransportContext, string>(
				BaseTransportFactory.JsonNet, this);

			socketConnection = transportFactory.CreateAuthorizedSocketConnection(new Uri(matchInfo.RoomHost), auth,
				socketTimeout, connectionTimeout);
			socketConnection.Transport.RegisterBuzzer(dispatcher);
			socketConnection.Transport.OnClose += OnSocketClose;
			service = new RoomServiceClient(socketConnection.Transport);
		}


		public event Action<string, Guid?> OnTextReceived;
		public event Action<byte[], Guid?> OnBytesReceived;
		public event Action<Guid> OnUserJoined;
		public event Action<Guid> OnUserLeaved;
		/// <summary>
		/// Users are cleared and Stopped is set before OnConnectionClosed fires, so handlers
		/// already see a stopped room.
		/// </summary>
		public event Action<CloseEventArgs> OnConnectionClosed;


		public RoomState State => state;
		public MatchFoundState MatchInfo => matchInfo;


		public List<Guid> OnlineUsers => onlineUsers;


		private void OnSocketClose(CloseEventArgs obj)
		{
			onlineUsers.Clear();
			state = RoomState.Stopped;
			OnConnectionClosed?.Invoke(obj);
		}


		/// <summary>
		/// Only a Stopped room may connect. Otherwise onFail gets a RushException and the state is
		/// left unchanged.
		/// </summary>
		public void Connect(int? historySize, Action<Joined> onSuccess, Action<Exception> onFail)
		{
			if (state != RoomState.Stopped)
			{
				onFail?.Invoke(new RushException("Can't connect because current state is: " + state));
				return;
			}

			state = RoomState.Connecting;

			socketConnection.Connect(() => { InternalConnect(historySize, onSuccess, onFail); }, ex =>
			{
				ExceptionDuringConnecting(onFail, ex);
			});
		}

		/// <summary>
		/// Closing a Stopped room succeeds at once without touching the socket.
		/// </summary>
		public void Close(Action onSuccess)
		{
			if (state == RoomState.Stopped)
			{
				onSuccess?.Invoke();
				return;
			}

			state = RoomState.Stopping;

			socketConnection.Close(() => onSuccess?.Invoke());
		}

		/// <summary>
		/// Shared by every connect failure path. State is Stopping while the socket closes, and
		/// onFail receives the exception only after the close completes.
		/// </summary>
		private void ExceptionDuringConnecting(Action<Exception> onFail, Exception ex)
		{
			state = RoomState.Stopping;
			socketConnection.Close(() => onFail?.Invoke(ex));
		}

		private void InternalConnect(int? historySize, Action<Joined> onSuccess, Action<Exception> onFail)
		{
			// The room token from the match info identifies this user to the room, and
			// historySize, which may be null, is passed through unchanged.
			service.Connect(matchInfo.RoomToken, historySize, outConnect =>
			{
				if (outConnect is RoomService.OutConnect.CommonFailure fail)
				{
					ExceptionDuringConnecting(onFail, new CommonFailureRushException(fail.Value.Message, fail.Value.Code));
				}
				else
				{
					var joined = (RoomService.OutConnect.Joined) outConnect;
					onlineUsers = joined.Value.Users;
					state = RoomState.Connected;
					onSuccess?.Invoke(joined.Value);
				}
            }, ex => ExceptionDuringConnecting(onFail, ex));
        }

		public void SendText(string text, List<Guid> recipients = null, Action onSuccess = null,
			Action<Exception> onFail = null)
		{
			if (text == null) throw new ArgumentNullException(nameof(text));

			// Not being connected is reported only through onFail, never thrown, so with no onFail
			// the call does nothing. A null text, by contrast, throws.
			if (state != RoomState.Connected)
			{
				if (onFail != null)
					onFail.Invoke(new RushException("Can't send text because current state is: " + state));
				return;
			}


			service.SendText(text, recipients, response =>
			{
				if (response is RoomService.OutSendText.CommonFailure fail)
				{
					onFail?.Invoke(new CommonFailureRushException(fail.Value.Message, fail.Value.Code));
				}
				else
				{
					onSuccess?.Invoke();
				}
			}, onFail);
		}

		public void SendBytes(byte[] bytes, List<Guid> recipients = null, Action onSuccess = null,
			Action<Exception> onFail = null)
		{
			if (bytes == null) throw new ArgumentNullException(nameof(bytes));

			if (state != RoomState.Connected)
			{
				if (onFail != null)
					onFail.Invoke(new RushException("Can't send textbytes because current state is: " + state));
				return;
			}

			// The array is copied into a List<byte> because the service takes a byte list.
			// ReceiveBytes turns incoming lists back into arrays.
			service.SendBytes(new List<byte>(bytes), recipients, response =>
			{
				if (response is RoomService.OutSendBytes.CommonFailure fail)
				{
					onFail?.Invoke(new CommonFailureRushException(fail.Value.Message, fail.Value.Code));
				}
				else
				{
					onSuccess?.Invoke();
				}
			}, onFail);
		}


		public void ReceiveText(IClientTransportContext ctx, string data, Guid? sender)
		{
			OnTextReceived?.Invoke(data, sender);
		}

		public void ReceiveBytes(IClientTransportContext ctx, List<byte> data, Guid? sender)
		{
			OnBytesReceived?.Invoke(data.ToArray(), sender);
		}

		public void ReceiveUserJoined(IClientTransportContext ctx, Guid user)
		{
			// Adds without a duplicate check. Remove on leave drops only the first matching entry.
			onlineUsers.Add(user);
			OnUserJoined?.Invoke(user);
		}

		public void RecieveUserLeaved(IClientTransportContext ctx, Guid user)
		{
			onlineUsers.Remove(user);
			OnUserLeaved?.Invoke(user);
		}
	}
}
