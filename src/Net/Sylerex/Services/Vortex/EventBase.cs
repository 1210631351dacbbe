/*
 * Interface joining EventProperties and SystemClientProperties, serialized through
 * EventBase_JsonNetConverter.
 */
using System;
using IRT;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Vortex
{
    [JsonConverter(typeof(EventBase_JsonNetConverter))]
    public interface EventBase : EventProperties, SystemClientProperties, IRTTI
    {
    }
}
