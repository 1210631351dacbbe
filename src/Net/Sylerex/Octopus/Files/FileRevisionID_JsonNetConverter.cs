/*
 * Stores a FileRevisionID in JSON as a single string in the form produced by ToString, not as an
 * object.
 */
using System;

using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using IRT;
using IRT.Marshaller;

using Net.Sylerex.Octopus.Files;

namespace Net.Sylerex.Octopus.Files
{
    public class FileRevisionID_JsonNetConverter : JsonNetConverter<FileRevisionID>
    {
        public FileRevisionID_JsonNetConverter()
        {
        }

        public override void WriteJson(JsonWriter writer, FileRevisionID value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override FileRevisionID ReadJson(JsonReader reader, Type objectType, FileRevisionID existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null makes From throw ArgumentNullException. A non-string token fails the
            // cast.
            return FileRevisionID.From((string)reader.Value);
        }
    }
}
