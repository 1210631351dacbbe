/*
 * Holds key/sprite and key/material arrays set in the inspector, and exposes each one as a
 * dictionary that is built on first access and then cached. Nothing here clears either cache, so
 * later changes to the arrays don't reach the dictionaries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelPassOfferDisplayClientData : OfferDisplayClientDataBase
{
    [Serializable]
    public struct KeySprite
    {
        public string key;
        public Sprite sprite;
    }
    /// <summary>
    /// Serializable so that Unity can save and edit arrays of these pairs.
    /// </summary>
    [Serializable]
    public struct KeyMaterial
    {
        public string key;
        public Material material;
    }

    private Dictionary<string, Sprite> cachedOfferCostTypeMap;
    /// <summary>
    /// Entries use RewardIconDataMap.KeySprite, not the KeySprite struct nested above.
    /// </summary>
    public RewardIconDataMap.KeySprite[] OfferCostTypeList;
    public Dictionary<string, Sprite> OfferCostTypeMap
    {
        get
        {
            if (cachedOfferCostTypeMap == null)
            {
                cachedOfferCostTypeMap = new Dictionary<string, Sprite>();
                for (int i = 0; i < OfferCostTypeList.Length; i++)
                {
                    RewardIconDataMap.KeySprite pair = OfferCostTypeList[i];
                    // The indexer overwrites and does not throw like Add, so a repeated key keeps
                    // the sprite of its last entry.
                    cachedOfferCostTypeMap[pair.key] = pair.sprite;
                }
            }
            return cachedOfferCostTypeMap;
        }
    }

    private Dictionary<string, Material> cachedMaterialMap;
    public KeyMaterial[] MaterialList;
    public Dictionary<string, Material> MaterialMap
    {
        get
        {
            if (cachedMaterialMap == null)
            {
                cachedMaterialMap = new Dictionary<string, Material>();
                for (int i = 0; i < MaterialList.Length; i++)
                {
                    KeyMaterial pair = MaterialList[i];
                    // As with sprites, a repeated key keeps its last material.
                    cachedMaterialMap[pair.key] = pair.material;
                }
            }
            return cachedMaterialMap;
        }
    }
}
