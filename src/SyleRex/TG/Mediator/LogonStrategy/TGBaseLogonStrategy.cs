using SyleRex.TG.Core.Logon.Requests;

namespace SyleRex.TG.Mediator.LogonStrategy
{
    public abstract class TGBaseLogonStrategy : BaseLogonStrategy
    {
        protected TGBaseLogonStrategy()
        {
            currentDeviceIdType = DeviceIdType.CUSTOM;
        }
    }
}
