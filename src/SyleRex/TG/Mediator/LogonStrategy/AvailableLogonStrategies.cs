/*
 * Ways to derive a logon identity, including a custom one.
 */
namespace SyleRex.TG.Mediator.LogonStrategy
{
    public enum AvailableLogonStrategies
    {
        AdvertisingBinding,
        DeviceBinding,
        RandomSid,
        Custom
    }
}
