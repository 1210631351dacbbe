/*
 * Typed property bags for an event, with one string-keyed dictionary per value kind: text, double,
 * date-time and 16-, 32- and 64-bit integers. The bags serialize through
 * EventProperties_JsonNetConverter and carry IRT runtime type info.
 */
using System;
using System.Collections.Generic;
using IRT;
using Net.Sylerex.Services.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Net.Sylerex.Services.Vortex {
[JsonConverter(typeof(EventProperties_JsonNetConverter))]
public interface EventProperties: IRT.IRTTI
{
     Dictionary<string, string> Varchars {get; set; }
     Dictionary<string, double> Doubles {get; set; }
     Dictionary<string, DateTime> Datetimes {get; set; }
     Dictionary<string, Int16> Int2s {get; set; }
     Dictionary<string, Int32> Int4s {get; set; }
     Dictionary<string, Int64> Int8s {get; set; }
}
}
