/*
 * Event property value kinds with explicit numbers; Int2, Int4 and Int8 correspond to the Int16,
 * Int32 and Int64 dictionaries.
 */
using System;
using IRT;
using Net.Sylerex.Services.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Net.Sylerex.Services.Vortex {
public enum EventType
{
    Int2 = 0,
    Int4 = 1,
    Int8 = 2,
    Double = 3,
    Datetime = 4,
    Boolean = 5,
    Varchar = 6
}
}
