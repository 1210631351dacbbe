/*
 * Asset holding a region's prefab and gameplay background text, both marked Required, plus
 * optional skinned top and button UI prefabs.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class RegionDisplayData: ScriptableObject
{
    [Required]
    public GameObject
        RegionPrefab;

    [Required]
    public TextAsset
        GameplayBackground;

    public GameObject
        SkinnedRegionTopUI;

    public GameObject
        SkinnedRegionButtonUI;
}
