/*
 * Extension methods that clone an object graph by serializing it and reading it back.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Match3Editor
{
	public static class Match3EditorUtility
	{
		/// <summary>
		/// BinaryFormatter requires every type in the graph to be Serializable, and NonSerialized
		/// fields come back with their default values.
		/// </summary>
		public static T DeepCopy<T>(this T obj)
		{
			using (var ms = new MemoryStream ()) {
				var formatter = new BinaryFormatter ();
				formatter.Serialize (ms, obj);
				ms.Seek (0, SeekOrigin.Begin);
				return (T)formatter.Deserialize (ms);
			}
		}

		public static T DeepCopyJson<T>(this T obj)
		{
            return JsonUtility.FromJson<T>(JsonUtility.ToJson(obj));
		}
	}
}
