using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Helpers on collections, arrays and readers used across the game.
/// </summary>
public static class EnumerableExtensions
{
    private static readonly Random _random = new Random();

    /// <summary>
    /// The items in a random order drawn from rnd (a shared generator when null).
    /// </summary>
    public static IEnumerable<T> RandomizeOrder<T>(this IEnumerable<T> source, Random rnd = null)
    {
        List<T> list = source.ToList();
        list.RandomizeInPlace(rnd);
        return list;
    }

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates) with rnd, or a shared generator when null.
    /// </summary>
    public static void RandomizeInPlace<T>(this IList<T> list, Random rnd = null)
    {
        rnd = rnd ?? _random;
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = rnd.Next(i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    /// <summary>
    /// A random item, or the default value when there is none.
    /// </summary>
    public static T RandomOrDefault<T>(this IList<T> list)
    {
        return list == null || list.Count == 0 ? default(T) : list[_random.Next(list.Count)];
    }

    /// <summary>
    /// Appends every item of items, in order.
    /// </summary>
    public static void Add<T>(this List<T> list, IEnumerable<T> items)
    {
        list.AddRange(items);
    }

    public static bool Empty<T>(this IEnumerable<T> source)
    {
        return !source.Any();
    }

    /// <summary>
    /// The value under key, first storing value there when the key is missing.
    /// </summary>
    public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        TValue existing;
        if (dictionary.TryGetValue(key, out existing))
            return existing;
        dictionary.Add(key, value);
        return value;
    }

    public static string ToCsvString(this IEnumerable<string> source, string separator)
    {
        return string.Join(separator, source);
    }

    public static string ToJson(this int[] values)
    {
        return values == null ? "null" : "[" + string.Join(",", values) + "]";
    }

    /// <summary>
    /// length items of the array from start.
    /// </summary>
    public static T[] RangeSubset<T>(this T[] array, int start, int length)
    {
        var result = new T[length];
        Array.Copy(array, start, result, 0, length);
        return result;
    }

    /// <summary>
    /// Everything left in the reader's stream.
    /// </summary>
    public static byte[] ReadAllBytes(this BinaryReader reader)
    {
        using (var memory = new MemoryStream())
        {
            reader.BaseStream.CopyTo(memory);
            return memory.ToArray();
        }
    }
}
