/*
 * Fields recorded on the server side for a received event, serialized via
 * SystemServerProperties_JsonNetConverter. IpAddress is a 32-bit integer, which is wide enough
 * only for an IPv4 address.
 */
using System;
using IRT;
using Net.Sylerex.Services.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Net.Sylerex.Services.Vortex {
[JsonConverter(typeof(SystemServerProperties_JsonNetConverter))]
public interface SystemServerProperties: IRT.IRTTI
{
     string VortexId {get; set; }
     string AppId {get; set; }
     string PqId {get; set; }
     Int32 IpAddress {get; set; }
     DateTime SubmittedAt {get; set; }
     DateTime ReceivedAt {get; set; }
}
}
