using System;
using System.Collections.Generic;
using System.Linq;
using SyleRex.TG;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The player's services around the game (lives, notifications, settings, language, ads,
    /// Facebook, analytics, level pass offers), each through the game's own classes in the
    /// stand-in's frame loop.
    /// </summary>
    [Collection("Unity stand-in")]
    public class ServicesTests : IDisposable
    {
        public ServicesTests()
        {
            Player.Reset();
        }

        public void Dispose()
        {
            ApiManager.OnLivesUpdated = () => { };
            UTNotifications.Manager.Instance.CancelAllNotifications();
            ApiManager.IsInit = false;
            SdkSession.Settle();
            Player.Reset();
        }

        /// <summary>
        /// Analytics: a level the player finished is reported through the SDK's analytics
        /// (TGAnalytics, the level event) and reaches Vortex on the game server.
        /// </summary>
        [Fact]
        public void APlayedLevelIsReportedToTheGameServersAnalytics()
        {
            var session = EventsTests.Synced();
            Assert.True(SdkSession.RunUntil(SdkSession.Idle), "A request of the SDK is still in flight");
            var before = session.Server.AnalyticsEvents;

            TGAnalytics.SubmitLevel(new TGAnalytics.LevelData { Level = 12, LevelPassed = 1, TotalScore = 4200, MovesTaken = 17 });
            Assert.True(SdkSession.RunUntil(() => session.Server.AnalyticsEvents > before), "The level event did not reach the server");
            Assert.True(SdkSession.RunUntil(SdkSession.Idle), "The analytics sender did not finish");
            Assert.Equal(before + 1, session.Server.AnalyticsEvents);
        }
    }
}
