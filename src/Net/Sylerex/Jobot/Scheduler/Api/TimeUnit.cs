/*
 * Four time units, numbered zero to three in declaration order.
 */
namespace Net.Sylerex.Jobot.Scheduler.Api
{
    public enum TimeUnit
    {
        Millis,
        Second,
        Hour,
        Day
    } ;
}
