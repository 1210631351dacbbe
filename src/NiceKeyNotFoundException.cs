using System.Collections.Generic;

/// <summary>
/// A KeyNotFoundException that carries the missing key.
/// </summary>
public class NiceKeyNotFoundException<TKey> : KeyNotFoundException
{
    public readonly TKey Key;

    public NiceKeyNotFoundException(TKey key, string message) : base("'" + key + "': " + message)
    {
        Key = key;
    }
}
