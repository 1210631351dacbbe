/*
 * Marks flow filter types, which extend IRTTI and use FlowFilter_JsonNetConverter.
 */
using System;
using IRT;
using Newtonsoft.Json;

namespace Net.Sylerex.Octopus.Apps
{
    [JsonConverter(typeof(FlowFilter_JsonNetConverter))]
    public interface FlowFilter : IRTTI
    {
    }
}
