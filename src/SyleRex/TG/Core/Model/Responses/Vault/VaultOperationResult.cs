/*
 * Maps a vault write result carrying the vault's new version.
 */
using System;
using Newtonsoft.Json;

namespace SyleRex.TG.Core.Model.Responses.Vault
{
	public class VaultOperationResult : ModelBase, WithVaultVersion
	{
		[JsonProperty("newVersion")]
		public Guid NewVersion;
		
		/// <summary>
		/// Lets CatchState store the new version as the last known vault version.
		/// </summary>
		public Guid GetVersion()
		{
			return NewVersion;
		}
	}
}
