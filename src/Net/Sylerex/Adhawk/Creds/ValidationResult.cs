/*
 * Outcome of a validation: an error text and a success flag, with JSON handled by
 * ValidationResult_JsonNetConverter.
 */
using System;
using IRT;
using Newtonsoft.Json;

namespace Net.Sylerex.Adhawk.Creds
{
    [JsonConverter(typeof(ValidationResult_JsonNetConverter))]
    public interface ValidationResult : IRTTI
    {
        string Error { get; set; }
        bool Success { get; set; }
    }
}
