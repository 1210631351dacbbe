/*
 * Duration is a marker interface serialized through its own declared converter.
 */
using System;
using IRT;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Clerk
{
    [JsonConverter(typeof(Duration_JsonNetConverter))]
    public interface Duration : IRTTI
    {
    }
}
