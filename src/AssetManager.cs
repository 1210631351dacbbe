using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds by name the objects of the loaded scenes that effects are placed under (for example
/// "FlyingCollectible_parent"), and keeps each once found.
/// </summary>
public static class AssetManager
{
    private static readonly Dictionary<string, GameObject> _found = new Dictionary<string, GameObject>();

    /// <summary>
    /// Null while no active object has that name.
    /// </summary>
    public static GameObject Get(string name)
    {
        GameObject result;
        if (!_found.TryGetValue(name, out result) || result == null)
        {
            result = GameObject.Find(name);
            if (result != null)
            {
                _found[name] = result;
            }
        }
        return result;
    }
}
