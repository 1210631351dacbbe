using System;
using System.Collections.Generic;

/// <summary>
/// A Dictionary whose missing keys are named in the exception, with a search over its pairs.
/// </summary>
[Serializable]
public class NiceDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
    public new TValue this[TKey key]
    {
        get
        {
            TValue value;
            if (!TryGetValue(key, out value))
                throw new NiceKeyNotFoundException<TKey>(key, "key not found in " + GetType().Name);
            return value;
        }
        set { base[key] = value; }
    }

    /// <summary>
    /// The first pair that matches, or null.
    /// </summary>
    public KeyValuePair<TKey, TValue>? FindKeyValuePair(Func<KeyValuePair<TKey, TValue>, bool> match)
    {
        foreach (KeyValuePair<TKey, TValue> pair in this)
        {
            if (match(pair))
                return pair;
        }
        return null;
    }
}
