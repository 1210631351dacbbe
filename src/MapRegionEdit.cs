/*
 * Edit-mode toggles for loading and clearing this region's backdrop, linked to the map-wide
 * MapEdit settings.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MapRegionEdit : MonoBehaviour
{
    [Tooltip("loads backdrop to help in editing levelNodes and splines (don't forget to clear them afterwards)")]
    public bool load_My_Backdrop;

    [Tooltip("un-loads all backdrops (after you are done editing nodes or splines)")]
    public bool clear_My_Backdrop;

    public MapEdit mapEdit;
}
