/*
 * Base ScriptableObject for buff assets; each asset lists the reward types it serves.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BuffAssetData : ScriptableObject
{
    public List<RewardType> ApplicableBuffTypes = new List<RewardType>();
}

public struct BuffDataResponse
{
    public BuffBase Buff;
    public BuffAssetData Assets;

    public RewardType BuffType
    {
        get { return Buff.BuffType; }
    }
}
