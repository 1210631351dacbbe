using System.Linq;
using UnityEngine;

/// <summary>
/// Sits on the map object and knows the map's regions: the MapRegion objects under it (regions
/// come and go as their bundles load), in id order.
/// </summary>
public class MapRegionAssistant : MonoBehaviour
{
    private static MapRegionAssistant _instance;

    /// <summary>
    /// True while a map with its region assistant is loaded.
    /// </summary>
    public static bool IsExist
    {
        get { return _instance != null; }
    }

    public MapRegion[] Regions
    {
        get { return GetComponentsInChildren<MapRegion>(true).OrderBy(region => region.id).ToArray(); }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
