/*
 * Checks that setting a server time two hours ahead of the device marks the clock as tampered and
 * moves its reliable time along with the server.
 */
using System;
using TGClient.Core.Utils;
using Xunit;

namespace Game.Tests
{
    public class ClockTests
    {
        [Fact]
        public void ServerTimeFarFromDeviceTimeFlagsTampering()
        {
            var clock = new IndependentClock();
            Assert.False(clock.IsCheater);
            clock.SetServerTime(DateTime.UtcNow.AddHours(2));
            Assert.True(clock.IsCheater);
            Assert.True(clock.ReliableUtcNow > DateTime.UtcNow.AddMinutes(110));
        }
    }
}
