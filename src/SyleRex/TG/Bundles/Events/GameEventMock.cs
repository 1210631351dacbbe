/*
 * Builds GameEvent test fixtures through a fluent chain of setter calls. GameEventMockData wraps
 * one GameEvent, and each setter passes a dotted key and a value to the inherited Data method,
 * then casts the result back so calls can keep chaining. Fixed fields go under "general." or
 * "tracking." keys. The five typed content setters accept a path with or without a leading
 * "content." and write under a single "content." prefix. Mock seeds a new GameEvent with a full
 * set of defaults plus the caller's id and name, and Get returns the config object once the chain
 * is finished.
 */
using SyleRex.TG.Bundles.Config;
using System;

namespace SyleRex.TG.Bundles.Events
{
    public class GameEventMock : ConfigMock
    {
        /// <summary>
        /// Each setter returns Data's result cast with as. That cast gives null rather than
        /// throwing when the result is not a GameEventMockData, so the next chained call would then
        /// fail with a NullReferenceException.
        /// </summary>
        public class GameEventMockData : MockData<GameEvent>
        {
           

            public GameEventMockData(GameEvent gameEvent) : base(gameEvent)
            {

            }

            /// <summary>
            /// The integer setters (AppId, CreatorId, Id) cast to double before calling Data, so
            /// these keys receive a double, the same type that Duration and Exposure pass.
            /// </summary>
            public GameEventMockData AppId(Int32 appid)
            {
                return Data($"general.appId", (double) appid) as GameEventMockData;
            }

            public GameEventMockData CreatorId(Int32 creatorId)
            {
                return Data($"general.creatorId", (double)creatorId) as GameEventMockData;
            }

            public GameEventMockData Duration(Double duration)
            {
                return Data($"general.duration", duration) as GameEventMockData;
            }

            public GameEventMockData UseFixedDuration(Boolean useFixedDuration)
            {
                return Data($"general.useFixedDuration", useFixedDuration) as GameEventMockData;
            }

            public GameEventMockData UseDeviceTime(Boolean useDeviceTime)
            {
                return Data($"general.useDeviceTime", useDeviceTime) as GameEventMockData;
            }

            public GameEventMockData Exclusive(Boolean exclusive)
            {
                return Data($"general.exclusive", exclusive) as GameEventMockData;
            }

            public GameEventMockData EndDate(DateTimeOffset dt)
            {
                return Data($"general.endDate", dt) as GameEventMockData;
            }

            public GameEventMockData Exposure(Double exposure)
            {
                return Data($"general.exposure", exposure) as GameEventMockData;
            }

            public GameEventMockData Id(Int32 id)
            {
                return Data($"general.id", (double)id) as GameEventMockData;
            }

            public GameEventMockData MinVersion(String minVersion)
            {
                return Data("general.minVersion", minVersion) as GameEventMockData;
            }

            public GameEventMockData Name(String name)
            {
                return Data("general.name", name) as GameEventMockData;
            }

            public GameEventMockData StartDate(DateTimeOffset dt)
            {
                return Data($"general.startDate", dt) as GameEventMockData;
            }

            public GameEventMockData Updated(DateTimeOffset dt)
            {
                return Data($"general.updatedAt", dt) as GameEventMockData;
            }

            public GameEventMockData TargetSegment(String ts)
            {
                return Data($"general.targetSegment", ts) as GameEventMockData;
            }

            public GameEventMockData TrackingKey(String key)
            {
                return Data($"tracking.key", key) as GameEventMockData;
            }

            public GameEventMockData TrackingValue(String value)
            {
                return Data($"tracking.value", value) as GameEventMockData;
            }

            /// <summary>
            /// Strips one leading "content." (8 characters) so callers can pass either a bare or a
            /// full path: "content.title" and "title" both come back as "title". Only one prefix is
            /// removed, so "content.content.x" becomes "content.x". The match is case-sensitive, so
            /// "Content.x" is left unchanged. A null path throws from StartsWith.
            /// </summary>
            private string CheckIfAlreadyWise(string path)
            {
                if (path.StartsWith("content."))
                {
                    path = path.Remove(0, 8);
                }
                return path;
            }

            /// <summary>
            /// Because the path is normalized before the prefix is added, Text("content.title", v)
            /// and Text("title", v) both write to "content.title". Number, DateTime, Binary and
            /// Boolean follow the same two steps and differ only in the value type.
            /// </summary>
            public GameEventMockData Text(string path, string value)
            {
                path = CheckIfAlreadyWise(path);
                return Data("content."+path, value) as GameEventMockData;
            }

            public GameEventMockData Number(string path, double value)
            {
                path = CheckIfAlreadyWise(path);
                return Data("content."+ path, value) as GameEventMockData;
            }

            public GameEventMockData DateTime(string path, DateTimeOffset value)
            {
                path = CheckIfAlreadyWise(path);
                return Data("content." + path, value) as GameEventMockData;
            }

            public GameEventMockData Binary(string path, TGBinaryInfo value)
            {
                path = CheckIfAlreadyWise(path);
                return Data("content." + path, value) as GameEventMockData;
            }

            public GameEventMockData Boolean(string path, bool value)
            {
                path = CheckIfAlreadyWise(path);
                return Data("content." + path, value) as GameEventMockData;
            }

            /// <summary>
            /// Ends the chain by returning the base's config object instead of the wrapper.
            /// </summary>
            public GameEvent Get()
            {
                return this.config;
            }

            
        }

        /// <summary>
        /// StartDate at DateTimeOffset.MinValue and EndDate at MaxValue give the widest possible
        /// date range, and TargetSegment and TrackingValue are passed as null. Updated receives
        /// DateTime.Now, implicitly converted to a DateTimeOffset with the local offset, so each
        /// call stamps a different time. FormatVersion and Node come from the base class. The
        /// closing as cast converts the chain's result to GameEventMockData and gives null if it is
        /// another type.
        /// </summary>
        public static GameEventMockData Mock(int id, string name)
        {
            GameEvent config = new GameEvent();

            return new GameEventMockData(config)
                .AppId(100)
                .CreatorId(1)
                .Duration(0.0)
                .EndDate(DateTimeOffset.MaxValue)
                .StartDate(DateTimeOffset.MinValue)
                .Exclusive(false)
                .Exposure(1.0)
                .Id(id)
                .MinVersion("0.0.0")
                .Name(name)
                .TargetSegment(null)
                .Updated(DateTime.Now)
                .UseDeviceTime(true)
                .UseFixedDuration(false)
                .TrackingKey("id")
                .TrackingValue(null)
                .FormatVersion("2.0")
                .Node("content") as GameEventMockData;
        }
    }
}
