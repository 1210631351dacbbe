/*
 * Reports Unity's SystemInfo.deviceUniqueIdentifier as a DID with no platform lookup.
 */
using System;
using UnityEngine;

namespace SyleRex.TG.Mediator.LogonStrategy
{
    public class DeviceBindingLogonStrategy : IDefaultLogonStrategy
    {
        public void GetId(Action<string, DeviceIdType> onSuccess)
        {
            onSuccess?.Invoke(SystemInfo.deviceUniqueIdentifier, DeviceIdType.DID);
        }
    }
}
