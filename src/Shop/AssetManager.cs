using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
    /// <summary>
    /// Finds the scene's shared objects by name (for example the parent of flying collectibles),
    /// remembering them while they live.
    /// </summary>
    public static class AssetManager
    {
        private static readonly Dictionary<string, GameObject> _found = new Dictionary<string, GameObject>();

        public static GameObject Get(string name)
        {
            if (!_found.TryGetValue(name, out GameObject found) || found == null)
            {
                found = GameObject.Find(name);
                _found[name] = found;
            }
            return found;
        }
    }
}
