/*
 * Chooses the Amazon or the Google advertising-id strategy once, in the constructor, from the
 * isAmazon flag, and forwards every GetId call to it unchanged.
 */
using System;

namespace SyleRex.TG.Mediator.LogonStrategy
{
    public class AdvertisingIdLogonStrategy : IDefaultLogonStrategy
    {
        private readonly IDefaultLogonStrategy platformLogonStrategy;

        public AdvertisingIdLogonStrategy(bool isAmazon)
        {
            platformLogonStrategy = GetAdStrategy(isAmazon);
        }

        private IDefaultLogonStrategy GetAdStrategy(bool isAmazon)
        {
            if(isAmazon)
            {
                return new AmazonAdIdLogonStrategy();
            }
            return new GoogleAdIdLogonStrategy();
        }

        public void GetId(Action<string, DeviceIdType> onSuccess)
        {
            platformLogonStrategy.GetId(onSuccess);
        }
    }
}
