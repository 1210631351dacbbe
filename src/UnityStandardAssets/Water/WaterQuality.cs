/*
 * Ranks water quality so that higher numbers mean higher quality, with Low at zero.
 */
using UnityEngine;
 
namespace UnityStandardAssets.Water
{
    public enum WaterQuality
    {
        High = 2,
        Medium = 1,
        Low = 0,
    }
    
}
