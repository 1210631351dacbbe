/*
 * Extension helpers for lists, dictionaries and non-generic collections, covering identity lookup,
 * copying, merging and conversion to NameValueCollection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Newtonsoft.Json;

namespace SyleRex.TG.Extensions
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// Matches by object identity only, not Equals, so an equal but separate instance is not
		/// found.
		/// </summary>
		public static bool ContainsRef<T>(this List<T> list, T value)
		{
			foreach (var item in list)
			{
				if (ReferenceEquals(item, value))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// A null range throws before any change. A key already in dict throws from Add partway
		/// through, leaving earlier pairs added.
		/// </summary>
		public static void AddRange<T, R>(this IDictionary<T, R> dict, IDictionary<T, R> range)
		{
			if (range == null)
			{
				throw new ArgumentNullException();
			}

			foreach (var kvp in range)
			{
				dict.Add(kvp);
			}
		}

		/// <summary>
		/// Returns null when the key is missing, because U is constrained to class.
		/// </summary>
		public static U Get<T, U>(this IDictionary<T, U> dict, T key) where U : class
		{
			dict.TryGetValue(key, out var result);
			return result;
		}

		/// <summary>
		/// Copy values from non general collection(ignore keys).
		/// </summary>
		public static IList<TValue> Cast<TValue>(this ICollection other)
		{
			var list = new List<TValue>(other.Count);

			foreach (var value in other)
			{
				list.Add((TValue)value);
			}

			return list;
		}

		/// <summary>
		/// Shallow copy into a plain Dictionary with the default key comparer, whatever comparer
		/// the source uses.
		/// </summary>
		public static IDictionary<TKey, TValue> Clone<TKey, TValue>(this IDictionary<TKey, TValue> other)
		{
			var result = new Dictionary<TKey, TValue>();

			foreach (var key in other.Keys)
			{
				result[key] = other[key];
			}

			return result;
		}

		public static NameValueCollection ToCollection(this IDictionary<string, string> other)
		{
			var result = new NameValueCollection();

			foreach (var kvp in other)
			{
				result.Add(kvp.Key.ToString(), kvp.Value.ToString());
			}

			return result;
		}

		/// <summary>
		/// Either argument may be null. A key present in both throws ArgumentException rather than
		/// overriding; for example, {"a":"1"} merged with {"a":"2"} throws.
		/// </summary>
		public static Dictionary<string, string> Merge(this Dictionary<string, string> first, Dictionary<string, string> second)
		{
			var result = new Dictionary<string, string>();
			if (first != null)
			{
				foreach (var pair in first)
				{
					result.Add(pair.Key, pair.Value);
				}
			}

			if (second != null)
			{
				foreach (var pair in second)
				{
					result.Add(pair.Key, pair.Value);
				}
			}

			return result;
		}

		public static void PutAll<T>(this ICollection<T> target, IEnumerable<T> source)
		{
			foreach (var item in source)
			{
				target.Add(item);
			}
		}
	}
}
