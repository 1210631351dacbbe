/*
 * Pairs an access key with a list of allowed field names for one postback provider. The
 * parameterless constructor starts the list empty, so code that adds to it needs no null check.
 * The two-argument constructor keeps whatever list it is given.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Marshaller;
using Newtonsoft.Json;

namespace Net.Sylerex.Services.Postbacks {
	[JsonConverter(typeof(global::Net.Sylerex.Services.Postbacks.ProviderConfiguration_JsonNetConverter))]
	public class ProviderConfiguration {
		public static readonly string RTTI_PACKAGE = "net.sylerex.services.postbacks";
		public static readonly string RTTI_CLASSNAME = "ProviderConfiguration";
		public static readonly string RTTI_FULLCLASSNAME = "net.sylerex.services.postbacks.ProviderConfiguration";

		public string GetPackageName() {
			return RTTI_PACKAGE;
		}

		public string GetClassName() {
			return RTTI_CLASSNAME;
		}

		public string GetFullClassName() {
			return RTTI_FULLCLASSNAME;
		}

		public ProviderConfiguration() {
			AllowedFields = new global::System.Collections.Generic.List<global::System.String>();
		}

		/// <summary>
		/// Stores the caller's list itself rather than a copy, so later changes made by either side
		/// are shared, and a null list stays null.
		/// </summary>
		public ProviderConfiguration(string accessKey, global::System.Collections.Generic.List<string> allowedFields) {
			AccessKey = accessKey;
			AllowedFields = allowedFields;
		}

		public string AccessKey {
			get;
			set;
		}

		public global::System.Collections.Generic.List<string> AllowedFields {
			get;
			set;
		}
	}

}
