/*
 * Device and session fields that a client attaches to an event, serialized through
 * SystemClientProperties_JsonNetConverter. Timezone and EventID are Int16, so each holds at most
 * 32767, while the day and session counts are Int32.
 */
using System;
using IRT;
using Net.Sylerex.Services.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Net.Sylerex.Services.Vortex {
[JsonConverter(typeof(SystemClientProperties_JsonNetConverter))]
public interface SystemClientProperties: IRT.IRTTI
{
     string DeviceId {get; set; }
     string DeviceIdType {get; set; }
     Int16 Timezone {get; set; }
     bool Online {get; set; }
     string AppVersion {get; set; }
     Int32 DeviceDays {get; set; }
     Int32 DeviceSessions {get; set; }
     Int16 EventID {get; set; }
     DateTime EventAt {get; set; }
     DateTime EventDate {get; set; }
}
}
