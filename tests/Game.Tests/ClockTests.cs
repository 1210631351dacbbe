using System;
using TGClient.Core.Utils;
using Xunit;

// The Unity stand-in is one world per process: the tests that run frames must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
