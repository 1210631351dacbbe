/*
 * Reads a bundle manifest from JSON by hand. ManifestConverter loads the object and copies the
 * FingerprintID and RefVersion keys. It turns each entry of the Files array into a ManifestFile
 * added to the manifest and ignores any other key. CanWrite returns false, so the serializer does
 * not call WriteJson. TGDownloaderException is a plain exception with a message constructor and an
 * empty constructor.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Downloader;

namespace SyleRex.TG.Bundles.Downloader
{
	public class TGDownloaderException : System.Exception
	{
		public TGDownloaderException(string message) : base(message)
		{
		}
	
		public TGDownloaderException()
		{
		}
	}
	
	public class ManifestConverter : JsonConverter
	{
		public ManifestConverter()
		{
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new System.NotImplementedException();
		}

		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue,
			JsonSerializer serializer)
		{
			// A JSON null yields a null manifest rather than an empty one.
			if (reader.TokenType == JsonToken.Null)
				return null;

			JObject jObject = JObject.Load(reader);

			BundleLoader.BundleManifest manifest = new BundleLoader.BundleManifest();

			foreach (KeyValuePair<string, JToken> pair in jObject)
			{
				switch (pair.Key)
				{
					case "FingerprintID":
						manifest.FingerprintID = (System.Guid) pair.Value;
						break;
					case "RefVersion":
						manifest.RefVersion = (int) pair.Value;
						break;
					case "Files":
						// A Files value that is not an array is skipped, which leaves the manifest
						// without files.
						JArray array = pair.Value as JArray;
						if (array != null)
						{
							foreach (JToken token in array)
							{
								BundleLoader.BundleManifest.ManifestFile mf =
									new BundleLoader.BundleManifest.ManifestFile(token as JObject);
								manifest.Add(mf);
							}
						}

						break;
				}
			}

			return manifest;
		}

		public override bool CanConvert(System.Type objectType)
		{
			// Also claims any type derived from BundleManifest.
			return typeof(BundleLoader.BundleManifest).IsAssignableFrom(objectType);
		}

		public override bool CanWrite
		{
			get { return false; }
		}
	}
}
