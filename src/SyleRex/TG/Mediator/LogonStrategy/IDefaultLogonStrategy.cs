/*
 * Produces an ID string and its DeviceIdType through a success callback.
 */
using System;

namespace SyleRex.TG.Mediator.LogonStrategy
{
    public interface IDefaultLogonStrategy
    {
        void GetId(Action<string, DeviceIdType> onSuccess);
    }
}
