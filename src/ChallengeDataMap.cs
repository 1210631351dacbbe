/*
 * Holds inspector-filled arrays that pair string keys with sprites and with locKey strings. It
 * exposes each array as a dictionary that is built lazily on first read, so later lookups by key
 * use the cached dictionary instead of scanning the array.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDataMap : ScriptableObject
{
    [System.Serializable]
    public struct KeyLoc
    {
        public string key;
        public string locKey; // this global name for key
    }

    [System.Serializable]
    public struct KeySprite
    {
        public string key;
        public Sprite sprite;
    }

    private Dictionary<string, Sprite> cachedChallengeIconsMap;
    private Dictionary<string, string> cachedChallengeKeyLocMap;    

    public KeySprite[] ChallengeIconsList;
    public KeyLoc[] ChallengeKeyLocList;

    public Dictionary<string, Sprite> Map
    {
        get
        {
            // The map is built once and never rebuilt, so later edits to ChallengeIconsList are
            // not reflected. With duplicate keys the last array entry wins, because the indexer
            // overwrites instead of throwing.
            if (cachedChallengeIconsMap == null)
            {
                cachedChallengeIconsMap = new Dictionary<string, Sprite>();
                for (int i = 0; i < ChallengeIconsList.Length; i++)
                {
                    KeySprite pair = ChallengeIconsList[i];
                    cachedChallengeIconsMap[pair.key] = pair.sprite;
                }
            }
            return cachedChallengeIconsMap;
        }
    }

    public Dictionary<string, string> MapKeyLoc
    {
        get
        {
            // The same one-time caching and last-entry-wins rule as Map applies to
            // ChallengeKeyLocList.
            if (cachedChallengeKeyLocMap == null)
            {
                cachedChallengeKeyLocMap = new Dictionary<string, string>();
                for (int i = 0; i < ChallengeKeyLocList.Length; i++)
                {
                    KeyLoc pair = ChallengeKeyLocList[i];
                    cachedChallengeKeyLocMap[pair.key] = pair.locKey;
                }
            }
            return cachedChallengeKeyLocMap;
        }
    }

}
