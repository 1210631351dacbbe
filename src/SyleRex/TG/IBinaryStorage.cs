/*
 * Reads a binary entry by path and delivers it to a callback as raw bytes, a string, or a
 * JSON-deserialized reference-type object. Try variants return a bool and take a default value.
 */
using Newtonsoft.Json;
using System;


namespace SyleRex.TG
{
	public interface IBinaryStorage
	{
		void GetBinary(string path, Action<byte[]> callback);
		void GetBinaryAsJson<T>(string path, Action<T> callback, JsonSerializerSettings settings = null) where T : class;
		void GetBinaryAsString(string path, Action<string> callback);
		bool TryGetBinaryAsString(string path, Action<string> callback, string defval = "");
		/// <summary>
		/// Unlike the other Try methods, this one returns its result through an out parameter, not
		/// a callback.
		/// </summary>
		bool TryGetBinaryInfo(string path, out TGBinaryInfo result);
		bool TryGetBinary(string path, Action<byte[]> callback, byte[] defval = null);
		bool TryGetBinaryAsJson<T>(string path, Action<T> callback, T defval = null, JsonSerializerSettings settings = null) where T : class;
	}
}
