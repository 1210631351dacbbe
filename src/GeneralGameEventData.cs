/*
 * Holds bundle references for an event's region node icon and level-button indicator.
 */
using UnityEngine;

public class GeneralGameEventData : ScriptableObject {
    public AssetByGuidBundleReference RegionNodeIcon;
    public AssetByGuidBundleReference RegionLevelButtonIndicator;
}
