/*
 * EventConfiguration pairs a topic name with an expiry duration and converts to and from the
 * TopicConfiguration form, copying only the topic in each direction.
 */
using System;
using Newtonsoft.Json;
using IRT;

namespace Net.Sylerex.Services.Vortex
{
    /// <summary>
    /// Json.NET reads and writes this type only through EventConfiguration_JsonNetConverter.
    /// </summary>
    [JsonConverter(typeof(EventConfiguration_JsonNetConverter))]
    
    public class EventConfiguration : TopicConfiguration, IRTTI
    {
        
        public static readonly string RTTI_PACKAGE = "net.sylerex.services.vortex";
        public static readonly string RTTI_CLASSNAME = "EventConfiguration";
        public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.vortex.EventConfiguration";
        
        public EventConfiguration() { }
        public EventConfiguration(System.String topic, Net.Sylerex.Services.Shared.TgDuration expireAfter)
        {
            Topic = topic;
            ExpireAfter = expireAfter;
        }
        public string GetPackageName()
        {
            return RTTI_PACKAGE;
        }
        
        public string GetClassName()
        {
            return RTTI_CLASSNAME;
        }
        
        public string GetFullClassName()
        {
            return RTTI_FULLCLASSNAME;
        }
        
        public System.String Topic {get;set;}
        public Net.Sylerex.Services.Shared.TgDuration ExpireAfter {get;set;}
        /// <summary>
        /// Only Topic goes into the new TopicConfigurationStruct, and ExpireAfter is dropped, so
        /// LoadTopicConfiguration on the result cannot restore it.
        /// </summary>
        public TopicConfiguration ToTopicConfiguration()
        {
            return new TopicConfigurationStruct()
            {
			    Topic = Topic
            };
        }
        
        /// <summary>
        /// Overwrites Topic only and leaves ExpireAfter as it was; a null value throws
        /// NullReferenceException.
        /// </summary>
        public void LoadTopicConfiguration(TopicConfiguration value)
        {
            this.Topic = value.Topic;
        }
        
    }
}
