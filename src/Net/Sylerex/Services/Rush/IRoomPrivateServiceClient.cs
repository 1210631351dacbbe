/*
 * Callback-based client contract for room access by token. It offers Connect and RetrieveMessages,
 * the latter taking an OffsetLimit page of messages, and each reports through onSuccess or
 * onFailure.
 */
using System;
using IRT.Transport.Client;

namespace Net.Sylerex.Services.Rush
{
    public interface IRoomPrivateServiceClient<C> where C : class, IClientTransportContext
    {
        void Connect(string token, Action<RoomPrivateService.OutConnect> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void RetrieveMessages(string token, Net.Sylerex.Services.Shared.OffsetLimit messages, Action<RoomPrivateService.OutRetrieveMessages> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
    }
}
