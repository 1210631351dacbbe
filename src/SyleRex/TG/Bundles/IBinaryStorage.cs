/*
 * Callback-based access to stored binaries by path. Callers can start a download, check
 * availability, delete a binary, or read it as raw bytes, a string, parsed JSON or a Unity
 * AssetBundle. The Try variants return a bool and take a default value. The JSON readers accept
 * optional serializer settings and require T to be a class.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace SyleRex.TG.Bundles
{
	public interface IBinaryStorage
	{
		void StartDownloadBinary(string path, Action<byte[]> callback);

		TGBinaryStatus GetBinaryAvailability(string path);

		void DeleteBinary(string path);

		void GetBinary(string path, Action<byte[]> callback);

		void GetAssetBundle(string path, Action<AssetBundle> callback);

		void GetBinaryAsJson<T>(string path, Action<T> callback, JsonSerializerSettings settings = null) where T : class;

		void GetBinaryAsString(string path, Action<string> callback);

		bool TryGetBinaryAsString(string path, Action<string> callback, string defval = "");

		bool TryGetBinary(string path, Action<byte[]> callback, byte[] defval = null);

		bool TryGetAssetBundle(string path, Action<AssetBundle> callback, AssetBundle defval = null);

		bool TryGetBinaryAsJson<T>(string path, Action<T> callback, T defval = null, JsonSerializerSettings settings = null) where T : class;
	}
}
