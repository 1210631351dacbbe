/*
 * Ten provider names, implicitly numbered zero to nine in declaration order.
 */
namespace Net.Sylerex.Adhawk.Creds
{
    public enum CredsProvider
    {
        FACEBOOK,
        APPLOVIN,
        ADWORDS,
        IRONSOURCE,
        ADCOLONY,
        UNITY,
        VUNGLE,
        CHARTBOOST,
        APPLESEARCH,
        TAPJOY
    }
}
