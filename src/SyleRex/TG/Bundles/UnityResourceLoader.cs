/*
 * Serves bytes from an in-memory map keyed by path. The map is seeded from the configured bundle
 * files, and lookups fall back to Resources.Load<TextAsset>, whose results are then cached;
 * TryLoad always invokes the callback.
 */
using SyleRex.TG.General;
using System;
using System.Collections.Generic;

namespace SyleRex.TG.Bundles
{
    using UnityEngine;


    public class UnityResourceLoader : IFileSystemLoader
    {
        private readonly Settings settings;

        private Dictionary<string, byte[]> files;

        public UnityResourceLoader(Settings settings)
        {
            this.settings = settings;
            this.files = new Dictionary<string, byte[]>(this.settings.Bundles.ConfigFiles.Count);
            // Dictionary.Add throws ArgumentException if two config files share a Location.
            this.settings.Bundles.ConfigFiles.ForEach(fa => files.Add(fa.Location, fa.ByteArray));
        }

        public void Load(string path, Action<byte[]> callback)
        {
            this.TryLoad(path, callback);
        }

        public bool TryLoad(string path, Action<byte[]> callback, byte[] defval = null)
        {
            if (files.ContainsKey(path))
            {
                callback(files[path]);
                return true;
            }

            // On a map miss the path goes to Resources, and a found asset's bytes are stored so
            // later calls for the same path skip Resources.
            var res = Resources.Load<TextAsset>(path);
            if (res == null)
            {
                callback(defval);
                return false;
            }

            var data = res.bytes;
            files[path] = data;
            callback(data);

            return true;
        }
    }
}
