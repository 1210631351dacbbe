/*
 * Holds Unity-serialized configuration settings. These include the default config and manifest,
 * kept as compact JSON strings built by GetDefaultConfig and GetDefaultManifest. Those builders
 * run in field initializers, so every new instance starts from the same baseline documents.
 * ContextSettings pairs a context version with a JSON string.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core;
using UnityEngine;
using SyleRex.TG.Json;

namespace SyleRex.TG.General
{
    [Serializable]
    public class ConfigSettings
    {
        [SerializeField]
        public int DefaultConfigVersion = 0;

        [SerializeField]
        public List<FileArray> ConfigFiles;

        [SerializeField]
        public bool DontLoadRemoteBundles = false;

        [SerializeField]
        public HashingSettings Hashing = new HashingSettings();

        [SerializeField, HideInInspector]
        public string DefaultConfig = GetDefaultConfig().ToString(Newtonsoft.Json.Formatting.None);
        [SerializeField, HideInInspector]
        public string ConfigManifest = GetDefaultManifest().ToString(Newtonsoft.Json.Formatting.None);

        [SerializeField]
        public bool GameEventsAutoEnrolling = true;

        [Serializable]
        public class FileArray
        {
            public string Location;

            [SerializeField, HideInInspector]
            public byte[] ByteArray;

            public FileArray(byte[] byteArray, string location)
            {
                ByteArray = byteArray;
                Location = location;
            }
        }

        public static JObject GetDefaultConfig()
        {
            var json = new JObject();
            // The $formatVersion, $version and $updated keys match the JsonProperty names on
            // Context.
            json.Add("$formatVersion", JToken.FromObject("1.0"));
            json.Add("$updated", DateTime.MinValue);
            json.Add("$version", 0);
            json.Add("$mutations", new JArray());
            return json;
        }

        public static JObject GetDefaultManifest()
        {
            var manifest = new JObject();
            manifest.Add("RefVersion", 0);
            manifest.Add("FingerprintID", "00000000-0000-0000-0000-000000000000");
            // Kept equal to the number of entries in Files, which is one here.
            manifest.Add("FilesCount", 1);
            manifest.Add("Files", new JArray() {
                new JObject(){
                    { "Name", "config" },
                    { "Version", 0 },
                    { "Location", "config.json" }
                }
            });
            return manifest;
        }
    }

    [Serializable]
    public class ContextSettings
    {
        /// <summary>
        /// ContextController reads fields with these names from settings.GameContext: Version
        /// becomes its own Version, and Context is deserialized as the definition of the custom
        /// context groups.
        /// </summary>
        public int Version;
        public string Context;
    }
}
