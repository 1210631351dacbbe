/*
 * Defines the JSON shapes for exchange entries: a key made of user, context group, app id and id,
 * and the stored element with its key, author and optional timestamp.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Extensions;

namespace SyleRex.TG.Core.Model.Responses.Vault
{
	public class ExchangeKey : ModelBase
	{
		[JsonProperty("user")]
		public Guid User;
		
		[JsonProperty("context")]
		public string Group;
		
		/// <summary>
		/// Left as Guid.Empty by the three-argument constructor.
		/// </summary>
		[JsonProperty("appId")]
		public Guid AppId;
		
		[JsonProperty("id")]
		public string Key;

		public ExchangeKey()
		{
		}

		public ExchangeKey(Guid user, string group, Guid appId, string key)
		{
			User = user;
			Group = group;
			AppId = appId;
			Key = key;
		}
		
		public ExchangeKey(Guid user, string group, string key)
		{
			User = user;
			Group = group;
			Key = key;
			AppId = Guid.Empty;
		}
	}

	public class ExchangeData : ModelBase
	{
		[JsonProperty("element")]
		public JObject Element;

		[JsonProperty("key")]
		public ExchangeKey Key;

		[JsonProperty("author")]
		public Guid Author;
		
		[JsonProperty("timestamp")]
		public DateTime? Timestamp;
	}
}
