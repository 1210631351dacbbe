/*
 * Defines the Rush matchmaking and room protocol: the match states the matchmaking server pushes,
 * the room calls and their results, the dispatchers for incoming server messages, and the
 * game-facing wrappers. Calls go out through RoomServiceClient, which sends a typed request to
 * service "RoomService" and hands the decoded union result to a callback. Pushed messages arrive
 * as JSON text in the dispatchers, which route them by method name to the handler interfaces.
 * Union results such as OutConnect use UnionConverter, so each is a one-key object naming its
 * case. The TG classes wrap these types: matchmaking states map onto MatchmakingState, TGRoom
 * forwards to a Room, and TGMultiplayer starts a search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IRT;
using IRT.Marshaller;
using IRT.Transport.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.Sylerex.Services.Shared;

namespace Net.Sylerex.Services.Rush
{
    /// <summary>
    /// The reason a match failed, carried by MatchFailedState.Reason.
    /// </summary>
    public enum FailReason
    {
        Expired,
        Cancelled
    }

    /// <summary>
    /// A match was found: the room server to go to and the token that lets the player in.
    /// </summary>
    public class MatchFoundState : MatchState
    {
        /// <summary>
        /// Each state's full class name is its package and class name joined by a dot, matching
        /// what GetPackageName and GetClassName return.
        /// </summary>
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchFoundState";
        public string GetPackageName() => "net.sylerex.services.rush";
        public string GetClassName() => "MatchFoundState";
        public string GetFullClassName() => RTTI_FULLCLASSNAME;

        public MatchConfigID Match { get; set; }
        public string RoomHost { get; set; }
        public string RoomToken { get; set; }
        public List<Guid> Users { get; set; }
    }

    public class MatchFailedState : MatchState
    {
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchFailedState";
        public string GetPackageName() => "net.sylerex.services.rush";
        public string GetClassName() => "MatchFailedState";
        public string GetFullClassName() => RTTI_FULLCLASSNAME;

        public MatchConfigID Match { get; set; }
        public FailReason Reason { get; set; }
    }

    public class MatchPendingState : MatchState
    {
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchPendingState";
        public string GetPackageName() => "net.sylerex.services.rush";
        public string GetClassName() => "MatchPendingState";
        public string GetFullClassName() => RTTI_FULLCLASSNAME;

        public MatchConfigID Match { get; set; }
    }

    /// <summary>
    /// Players are being gathered: how many are there and how many the match needs.
    /// </summary>
    public class MatchPreparingState : MatchState
    {
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.rush.MatchPreparingState";
        public string GetPackageName() => "net.sylerex.services.rush";
        public string GetClassName() => "MatchPreparingState";
        public string GetFullClassName() => RTTI_FULLCLASSNAME;

        public MatchConfigID Match { get; set; }
        public int Joined { get; set; }
        /// <summary>
        /// Both counts are copied as they are into TGMatchmakingPreparingState.
        /// </summary>
        public int Required { get; set; }
    }

    /// <summary>
    /// The room as the player joined it: who is in it.
    /// </summary>
    public class Joined
    {
        /// <summary>
        /// Starts empty, so a Joined read without a users key still has a non-null list.
        /// </summary>
        public List<Guid> Users { get; set; } = new List<Guid>();
    }

    /// <summary>
    /// Reads and writes a union as {"CaseName": value}, the case being the union's nested class of
    /// that name (built from its single-value constructor).
    /// </summary>
    public class UnionConverter<T> : JsonConverter<T> where T : class
    {
        /// <summary>
        /// Writes the case's runtime class name as the only key and its Value property as the
        /// value, so OutSendText.CommonSuccess becomes {"CommonSuccess": ...}. The case class must
        /// have a public Value property.
        /// </summary>
        public override void WriteJson(JsonWriter writer, T value, JsonSerializer serializer)
        {
            var valueProperty = value.GetType().GetProperty("Value");
            new JObject { [value.GetType().Name] = JToken.FromObject(valueProperty.GetValue(value), serializer) }.WriteTo(writer);
        }

        public override T ReadJson(JsonReader reader, Type objectType, T existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var json = JObject.Load(reader);
            // Only the first property names the case; any others are ignored, and an empty object
            // makes First throw.
            var property = json.Properties().First();
            // The name is looked up among T's public nested types, so within OutConnect "Joined"
            // finds OutConnect.Joined, not Rush.Joined; an unknown name throws
            // JsonSerializationException.
            var caseType = typeof(T).GetNestedType(property.Name) ?? throw new JsonSerializationException("Unknown case " + property.Name + " of " + typeof(T).Name);
            // The case is built through its first constructor with exactly one parameter, and the
            // JSON value is converted to that parameter's type: for OutConnect.Joined, a
            // Rush.Joined.
            var constructor = caseType.GetConstructors().First(c => c.GetParameters().Length == 1);
            return (T)constructor.Invoke(new[] { property.Value.ToObject(constructor.GetParameters()[0].ParameterType, serializer) });
        }
    }

    public static class RoomService
    {
        /// <summary>
        /// Request of the connect call: the room token and an optional history size.
        /// </summary>
        public class InConnect
        {
            public string Token { get; set; }
            public int? HistorySize { get; set; }
        }

        public class InSendText
        {
            public string Text { get; set; }
            public List<Guid> Recipients { get; set; }
        }

        public class InSendBytes
        {
            /// <summary>
            /// Bytes travel as a list of byte values, the same type RoomBuzzerDispatcher reads for
            /// receiveBytes.
            /// </summary>
            public List<byte> Data { get; set; }
            public List<Guid> Recipients { get; set; }
        }

        /// <summary>
        /// Results are one-key objects read by UnionConverter: {"Joined": ...} when connecting
        /// succeeds, or {"CommonFailure": ...}.
        /// </summary>
        [JsonConverter(typeof(UnionConverter<OutConnect>))]
        public abstract class OutConnect
        {
            /// <summary>
            /// This case shares its name with Rush.Joined, so the constructor and property refer to
            /// the outer type as Rush.Joined; plain Joined would mean this case class.
            /// </summary>
            public sealed class Joined : OutConnect
            {
                public Joined(Rush.Joined value) { Value = value; }
                public Rush.Joined Value { get; }
            }

            public sealed class CommonFailure : OutConnect
            {
                public CommonFailure(Shared.CommonFailure value) { Value = value; }
                public Shared.CommonFailure Value { get; }
            }
        }

        /// <summary>
        /// Same shape for text sending: a CommonSuccess or a CommonFailure case.
        /// </summary>
        [JsonConverter(typeof(UnionConverter<OutSendText>))]
        public abstract class OutSendText
        {
            public sealed class CommonSuccess : OutSendText
            {
                public CommonSuccess(Shared.CommonSuccess value) { Value = value; }
                public Shared.CommonSuccess Value { get; }
            }

            public sealed class CommonFailure : OutSendText
            {
                public CommonFailure(Shared.CommonFailure value) { Value = value; }
                public Shared.CommonFailure Value { get; }
            }
        }

        [JsonConverter(typeof(UnionConverter<OutSendBytes>))]
        public abstract class OutSendBytes
        {
            public sealed class CommonSuccess : OutSendBytes
            {
                public CommonSuccess(Shared.CommonSuccess value) { Value = value; }
                public Shared.CommonSuccess Value { get; }
            }

            public sealed class CommonFailure : OutSendBytes
            {
                public CommonFailure(Shared.CommonFailure value) { Value = value; }
                public Shared.CommonFailure Value { get; }
            }
        }
    }

    /// <summary>
    /// The calls of a room: connect with the room token, send text or bytes to the room (or to
    /// some players in it).
    /// </summary>
    public class RoomServiceClient
    {
        private readonly IClientTransport<IClientTransportContext> transport;

        public RoomServiceClient(IClientTransport<IClientTransportContext> transport)
        {
            this.transport = transport;
        }

        /// <summary>
        /// Sends InConnect to method "connect" of service "RoomService"; the result arrives in
        /// onSuccess as one OutConnect case, and transport errors arrive in onFailure. sendText and
        /// sendBytes below follow the same pattern.
        /// </summary>
        public void Connect(string token, int? historySize, Action<RoomService.OutConnect> onSuccess, Action<Exception> onFailure) =>
            transport.Send<RoomService.InConnect, RoomService.OutConnect>("RoomService", "connect", new RoomService.InConnect { Token = token, HistorySize = historySize },
                new ClientTransportCallback<RoomService.OutConnect>(onSuccess, onFailure), null);

        /// <summary>
        /// Recipients is passed on as given, null included; TGRoom.SendText passes null by default.
        /// </summary>
        public void SendText(string text, List<Guid> recipients, Action<RoomService.OutSendText> onSuccess, Action<Exception> onFailure) =>
            transport.Send<RoomService.InSendText, RoomService.OutSendText>("RoomService", "sendText", new RoomService.InSendText { Text = text, Recipients = recipients },
                new ClientTransportCallback<RoomService.OutSendText>(onSuccess, onFailure), null);

        public void SendBytes(List<byte> data, List<Guid> recipients, Action<RoomService.OutSendBytes> onSuccess, Action<Exception> onFailure) =>
            transport.Send<RoomService.InSendBytes, RoomService.OutSendBytes>("RoomService", "sendBytes", new RoomService.InSendBytes { Data = data, Recipients = recipients },
                new ClientTransportCallback<RoomService.OutSendBytes>(onSuccess, onFailure), null);
    }

    public interface IMatchmakingBuzzerBuzzerHandlers<C>
    {
        void ReceiveState(C ctx, MatchState state);
    }

    public interface IRoomBuzzerBuzzerHandlers<C>
    {
        void ReceiveText(C ctx, string data, Guid? sender);
        void ReceiveBytes(C ctx, List<byte> data, Guid? sender);
        void ReceiveUserJoined(C ctx, Guid user);
        void RecieveUserLeaved(C ctx, Guid user);
    }

    /// <summary>
    /// The matchmaking server's messages: "receiveState" with {"state": ...}.
    /// </summary>
    public class MatchmakingBuzzerDispatcher<C, D> : IServiceDispatcher<C, D> where D : class
    {
        private readonly IJsonMarshaller marshaller;
        private readonly IMatchmakingBuzzerBuzzerHandlers<C> handlers;

        public MatchmakingBuzzerDispatcher(IJsonMarshaller marshaller, IMatchmakingBuzzerBuzzerHandlers<C> handlers)
        {
            this.marshaller = marshaller;
            this.handlers = handlers;
        }

        public string GetSupportedService() => "MatchmakingBuzzer";

        public string[] GetSupportedMethods() => new[] { "receiveState" };

        /// <summary>
        /// data must hold the JSON text of the message: it is cast to string, so any other D gives
        /// null and parsing throws. The "state" value is turned into a MatchState by the serializer
        /// and passed to the handler, and nothing is returned to the server.
        /// </summary>
        public D Dispatch(C ctx, string method, D data)
        {
            // Any other method name is refused before the data is parsed.
            if (method != "receiveState") throw new DispatcherException("Unknown method " + method + " of MatchmakingBuzzer.");
            handlers.ReceiveState(ctx, JObject.Parse(data as string)["state"].ToObject<MatchState>());
            return null;
        }
    }

    /// <summary>
    /// The room server's messages: text and bytes from players, players joining and leaving.
    /// </summary>
    public class RoomBuzzerDispatcher<C, D> : IServiceDispatcher<C, D> where D : class
    {
        private readonly IJsonMarshaller marshaller;
        private readonly IRoomBuzzerBuzzerHandlers<C> handlers;

        public RoomBuzzerDispatcher(IJsonMarshaller marshaller, IRoomBuzzerBuzzerHandlers<C> handlers)
        {
            this.marshaller = marshaller;
            this.handlers = handlers;
        }

        public string GetSupportedService() => "RoomBuzzer";

        public string[] GetSupportedMethods() => new[] { "receiveText", "receiveBytes", "receiveUserJoined", "receiveUserLeaved" };

        /// <summary>
        /// The message is parsed before the method is checked, so for an unknown method, invalid
        /// JSON fails in parsing rather than with DispatcherException.
        /// </summary>
        public D Dispatch(C ctx, string method, D data)
        {
            var json = JObject.Parse(data as string);
            // sender is optional in every message and is null when the key is absent.
            var sender = json["sender"]?.ToObject<Guid?>();
            switch (method)
            {
                case "receiveText": handlers.ReceiveText(ctx, json.Value<string>("data"), sender); break;
                // The bytes arrive as a JSON array of numbers, read into the same List<byte> shape
                // that InSendBytes sends.
                case "receiveBytes": handlers.ReceiveBytes(ctx, json["data"].ToObject<List<byte>>(), sender); break;
                // user is required in join and leave messages; a message without it makes the call
                // fail.
                case "receiveUserJoined": handlers.ReceiveUserJoined(ctx, json["user"].ToObject<Guid>()); break;
                // The method name "receiveUserLeaved" routes to the handler RecieveUserLeaved.
                case "receiveUserLeaved": handlers.RecieveUserLeaved(ctx, json["user"].ToObject<Guid>()); break;
                default: throw new DispatcherException("Unknown method " + method + " of RoomBuzzer.");
            }
            return null;
        }
    }
}

namespace SyleRex.TG
{
    using Net.Sylerex.Services.Rush;
    using SyleRex.TG.Mediator.Rush;

    /// <summary>
    /// Keeps the server's found state whole, so the room host and token stay reachable.
    /// </summary>
    public class TGMatchmakingFoundState : ITGMatchmakingState
    {
        public readonly MatchFoundState Match;

        public TGMatchmakingFoundState(MatchFoundState match)
        {
            Match = match;
        }

        public MatchmakingState State => MatchmakingState.Found;
    }

    public class TGMatchmakingFailedState : ITGMatchmakingState
    {
        public readonly MatchmakingFailReason Reason;

        public TGMatchmakingFailedState(MatchmakingFailReason reason)
        {
            Reason = reason;
        }

        public MatchmakingState State => MatchmakingState.Failed;
    }

    /// <summary>
    /// Pending and Preparing both report Finding; only Preparing carries how many players have
    /// joined and how many are needed.
    /// </summary>
    public class TGMatchmakingPendingState : ITGMatchmakingState
    {
        public MatchmakingState State => MatchmakingState.Finding;
    }

    public class TGMatchmakingPreparingState : ITGMatchmakingState
    {
        public readonly int Joined;
        public readonly int Required;

        public TGMatchmakingPreparingState(MatchPreparingState state)
        {
            Joined = state.Joined;
            Required = state.Required;
        }

        public MatchmakingState State => MatchmakingState.Finding;
    }

    /// <summary>
    /// The room of a found match.
    /// </summary>
    public class TGRoom
    {
        /// <summary>
        /// Every member forwards to this Room.
        /// </summary>
        private readonly Room room;

        public TGRoom(Room room)
        {
            this.room = room;
        }

        public RoomState State => room.State;

        public List<Guid> OnlineUsers => room.OnlineUsers;

        /// <summary>
        /// Handlers are added straight to the room's event, so they stay attached to the room
        /// rather than to this wrapper.
        /// </summary>
        public event Action<string, Guid?> OnTextReceived { add => room.OnTextReceived += value; remove => room.OnTextReceived -= value; }

        /// <summary>
        /// The Joined payload is dropped; onSuccess only learns that the connect succeeded.
        /// </summary>
        public void Connect(int? historySize, Action onSuccess, Action<Exception> onFail) => room.Connect(historySize, joined => onSuccess?.Invoke(), onFail);

        /// <summary>
        /// Recipients default to null, as do both callbacks.
        /// </summary>
        public void SendText(string text, List<Guid> recipients = null, Action onSuccess = null, Action<Exception> onFail = null) =>
            room.SendText(text, recipients, onSuccess, onFail);

        public void Close(Action onSuccess) => room.Close(onSuccess);
    }

    /// <summary>
    /// Matchmaking: join the search of a match config.
    /// </summary>
    public static class TGMultiplayer
    {
        private static RushController controller;

        /// <summary>
        /// When login has not completed, fails through onFail without calling the controller,
        /// giving the checker the action name "join matchmaking". On success, the controller's
        /// matchmaking is wrapped in a TGMatchmaking.
        /// </summary>
        public static void Join(Guid matchConfigId, string group, Dictionary<string, string> meta, Action<TGMatchmaking> onSuccess, Action<System.Exception> onFail)
        {
            if (!Mediator.Utils.SdkStateChecker.CheckLogInComplete("join matchmaking", onFail)) return;
            controller.Join(matchConfigId, group, meta, matchmaking => onSuccess?.Invoke(new TGMatchmaking(matchmaking)), onFail);
        }
    }
}
