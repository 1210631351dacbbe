/*
 * Server counterpart of the room client; it takes the caller context first and returns
 * RoomPrivateService outputs directly.
 */
using System;

namespace Net.Sylerex.Services.Rush
{
    public interface IRoomPrivateServiceServer<C>
    {
        RoomPrivateService.OutConnect Connect(C ctx, string token);
        RoomPrivateService.OutRetrieveMessages RetrieveMessages(C ctx, string token, Net.Sylerex.Services.Shared.OffsetLimit messages);
    }
}
