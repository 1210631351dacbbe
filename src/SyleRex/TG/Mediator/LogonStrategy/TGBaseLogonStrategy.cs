
/*
 * A base for logon strategies that start with the CUSTOM device id type.
 */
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
