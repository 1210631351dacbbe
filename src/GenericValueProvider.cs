using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This purpose of this class is generic. You can register floats with keys
/// and it will generic checkout GetFloat(key) style.
/// </summary>
public class GenericValueProvider : MonoBehaviour
{
    [Serializable]
    public class StringFloatAssociation
    {
        public string Key;
        public float Value;
    }
    
    [SerializeField] private List<StringFloatAssociation> FloatValues;

    /// <summary>
    /// <exception cref="NiceKeyNotFoundException">Throw when the key is not found</exception>
    /// </summary>
    public float GetFloat(string key)
    {
        // A linear scan in list order. With duplicate keys the first entry wins, and keys must
        // match exactly, including case.
        for (int i = 0; i < FloatValues.Count; i++)
        {
            if (FloatValues[i].Key == key)
            {
                return FloatValues[i].Value;
            }
        }

        // A missing key throws instead of returning a default, so every key a caller asks for must
        // be listed.
        throw new NiceKeyNotFoundException<string>(key, $"key not found in GenericValueProvider on {gameObject.name}" );
    }
}
