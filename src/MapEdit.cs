/*
 * Holds edit-time settings for the map: tick-box toggles for loading and clearing backdrops,
 * cloning a region and moving the RT castle, plus resource paths and scene references.
 * ExecuteInEditMode lets the component run in the editor, but this class itself holds only these
 * fields.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MapEdit : MonoBehaviour
{
    [Tooltip("Shows all backdrops to help in editing levelNodes and splines (don't forget to clear them afterwards)")]
    public bool load_AllBackdrops;

    [Tooltip("un-loads all backdrops (after you are done editing nodes or splines)")]
    public bool clear_AllBackdrops;

    [Tooltip("takes the last region, clones it to make next region)")]
    public bool Clone_New_Region;

    [Tooltip("moves the RT region/castle to the next cloud layout node position")]
    public bool move_RT_castle;

    [Tooltip("nodes in the cloud regions, where the royal tournament region/castle can be moved to with button press")]
    public GameObject[] RT_Nodes;

    [Tooltip("reference to 'MapRegionAssistant' script on gameobject /Map")]
    public MapRegionAssistant MapRegions;

    public string RegionPrefabPath = "Assets/CharmKing/Prefabs/Map/Regions/";
    public bool AutoTidySceneOnSave = true;
    public string BackgroundResourcesPath = "MapBackgrounds/";
    public GameObject RTregion;
}
