/*
 * Newtonsoft JSON converters for a bundle manifest and its file entries, with explicit key names.
 * The manifest writer emits RefVersion, Timestamp and a Files array, passing each entry to the
 * serializer. The manifest reader rebuilds entries one by one, and the entry converter maps
 * ManifestFile to five keys, one of them optional.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IRT.Marshaller;
using SyleRex.TG.Bundles.Downloader;
using System.Collections.Generic;
using System;


namespace SyleRex.TG.Json
{
	public class BundleManifestConverter : JsonNetConverter<BundleManifest>
	{
		public override void WriteJson(JsonWriter writer, BundleManifest value, JsonSerializer serializer)
		{
			writer.WriteStartObject();

			writer.WritePropertyName("RefVersion");
			// The Version property is stored under the key RefVersion, and ReadJson maps it back
			// to the constructor's first argument.
			writer.WriteValue(value.Version);

			writer.WritePropertyName("Timestamp");
			writer.WriteValue(value.Timestamp);

			writer.WritePropertyName("Files");
			writer.WriteStartArray();

			for (int i = 0; i < value.Files.Count; ++i)
			{
				serializer.Serialize(writer, value.Files[i]);
			}

			writer.WriteEndArray();
			writer.WriteEndObject();
		}

		public override BundleManifest ReadJson(JsonReader reader, Type objectType, BundleManifest existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			var jObject = JObject.Load(reader);

			// Keys are looked up by exact, case-sensitive name, matching what WriteJson emits.
			var version = jObject["RefVersion"].Value<long>();
			var timeStamp = jObject["Timestamp"].Value<string>();
			var jFiles = (JArray)jObject["Files"];


			var files = new List<ManifestFile>(jFiles.Count);
			{
				foreach (var file in jFiles)
				{
					// ToObject uses a default serializer, not the serializer passed to ReadJson,
					// so settings on that serializer do not reach the entries.
					files.Add(file.ToObject<ManifestFile>());
				}
			}

			return new BundleManifest(version, timeStamp, files);
		}
	}


	public class ManifestFileConverter : JsonNetConverter<ManifestFile>
	{
		public override void WriteJson(JsonWriter writer, ManifestFile value, JsonSerializer serializer)
		{
			writer.WriteStartObject();

			writer.WritePropertyName("Location");
			writer.WriteValue(value.Location);

			// Written as "SHA256" and "ZipSHA256" while the properties are Sha256 and ZipSha256;
			// the reader uses the same uppercase keys.
			writer.WritePropertyName("SHA256");
			writer.WriteValue(value.Sha256);

			writer.WritePropertyName("ZipLocation");
			writer.WriteValue(value.ZipLocation);

			writer.WritePropertyName("ZipSHA256");
			writer.WriteValue(value.ZipSha256);

			writer.WritePropertyName("DelayedDownload");
			writer.WriteValue(value.DelayedDownload);

			writer.WriteEndObject();
		}

		public override ManifestFile ReadJson(JsonReader reader, Type objectType, ManifestFile existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return default(ManifestFile);
			}

			var jObject = JObject.Load(reader);

			// An explicit string cast of a missing token yields null, so absent string keys become
			// null fields.
			string location = (string)jObject["Location"];
			string sha = (string)jObject["SHA256"];
			string zipLocation = (string)jObject["ZipLocation"];
			string zipSha = (string)jObject["ZipSHA256"];
			// DelayedDownload is optional and defaults to false, so entries without the key are
			// not delayed downloads.
			bool delayedDownload = false;
			var delayedDownloadToken = jObject["DelayedDownload"];
			if (delayedDownloadToken != null)
			{
				delayedDownload = (bool)delayedDownloadToken;
			}

			return new ManifestFile(location, sha, zipLocation, zipSha, delayedDownload);
		}
	}
}
