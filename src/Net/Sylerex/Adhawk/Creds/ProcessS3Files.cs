/*
 * An IRTTI type with a settable list of file names, serialized through the converter named in its
 * attribute.
 */
using System;
using System.Collections.Generic;
using IRT;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Common.Digger
{
    [JsonConverter(typeof(ProcessS3Files_JsonNetConverter))]
    public interface ProcessS3Files : IRTTI
    {
        List<string> Files { get; set; }
    }
}
