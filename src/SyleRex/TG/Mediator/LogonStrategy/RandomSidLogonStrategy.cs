/*
 * Reports a new random Guid string as RUID on each call, so repeated calls never return the same
 * id.
 */
using System;

namespace SyleRex.TG.Mediator.LogonStrategy
{
    public class RandomSidLogonStrategy : IDefaultLogonStrategy
    {
        public void GetId(Action<string, DeviceIdType> onSuccess)
        {
            onSuccess?.Invoke(Guid.NewGuid().ToString(), DeviceIdType.RUID);
        }
    }
}
