/*
 * Holds serialized key-to-sprite and key-to-prefab arrays and exposes each as a dictionary. Each
 * dictionary is built on first access and then cached, so changes to the arrays after that point
 * are not reflected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mapping each item in a different rewards, to some icon/s reward consists of.
/// </summary>
public class RewardIconDataMap : ScriptableObject
{

    private Dictionary<string, Sprite> cachedRewardIconsMap = null;

    private Dictionary<string, GameObject> cachedRewardPrefabsMap = null;

    public KeySprite[] RewardIconsList;

    public KeyPrefab[] RewardPrefabsList;

    /// <summary>
    /// Map dictionary of RewardIcon 
    /// </summary>
    public Dictionary<string, Sprite> Map
    {
        get
        {
            // Built once. With duplicate keys the later array entry overwrites the earlier one, so
            // the last one wins.
            if (cachedRewardIconsMap == null)
            {
                cachedRewardIconsMap = new Dictionary<string, Sprite>();
                for (int i = 0; i < RewardIconsList.Length; i++)
                {
                    KeySprite item = RewardIconsList[i];
                    cachedRewardIconsMap[ item.key] = item.sprite;
                }
            }

            return cachedRewardIconsMap;
        }
    }

    /// <summary>
    /// Works like Map, but over RewardPrefabsList.
    /// </summary>
    public Dictionary<string, GameObject> MapPrefab
    {
        get
        {
            if (cachedRewardPrefabsMap == null)
            {
                cachedRewardPrefabsMap = new Dictionary<string, GameObject>();
                for (int i = 0; i < RewardPrefabsList.Length; i++)
                {
                    KeyPrefab item = RewardPrefabsList[i];
                    cachedRewardPrefabsMap[item.key] = item.prefab;
                }
            }

            return cachedRewardPrefabsMap;
        }
    }


    /// <summary>
    /// Serializable, so the arrays appear in the inspector as key and value pairs.
    /// </summary>
    [Serializable]
    public struct KeySprite
    {
        public string key;
        public Sprite sprite;
    }


    [Serializable]
    public struct KeyPrefab
    {
        public string key;
        public GameObject prefab;
    }
}
