/*
 * An asset holding a string array, which is empty rather than null by default.
 */
using UnityEngine;

public class StringCollectionAsset : ScriptableObject
{
    public string[] Strings = new string[0];
}
