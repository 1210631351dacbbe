/*
 * Holds the postback settings: an API key string and two ProviderConfiguration entries. The
 * three-argument constructor sets all of them together, or the setters set them one at a time.
 * PostbackConfiguration_JsonNetConverter, named in the attribute below, produces and reads its
 * JSON form. The parameterless constructor leaves all three properties null.
 */
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Postbacks {
	[JsonConverter(typeof(global::Net.Sylerex.Services.Postbacks.PostbackConfiguration_JsonNetConverter))]
	public class PostbackConfiguration {
		public static readonly string RTTI_PACKAGE = "net.sylerex.services.postbacks";
		public static readonly string RTTI_CLASSNAME = "PostbackConfiguration";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.postbacks.PostbackConfiguration";

		public string GetPackageName() {
			return RTTI_PACKAGE;
		}

		public string GetClassName() {
			return RTTI_CLASSNAME;
		}

		public string GetFullClassName() {
			return RTTI_FULLCLASSNAME;
		}

		public PostbackConfiguration() {
		}

		/// <summary>
		/// Stores the given references as they are, so null arguments stay null.
		/// </summary>
		public PostbackConfiguration(string apiKey, global::Net.Sylerex.Services.Postbacks.ProviderConfiguration kochava, global::Net.Sylerex.Services.Postbacks.ProviderConfiguration tune) {
			ApiKey = apiKey;
			Kochava = kochava;
			Tune = tune;
		}

		public string ApiKey {
			get;
			set;
		}

		public global::Net.Sylerex.Services.Postbacks.ProviderConfiguration Kochava {
			get;
			set;
		}

		public global::Net.Sylerex.Services.Postbacks.ProviderConfiguration Tune {
			get;
			set;
		}
	}

}
