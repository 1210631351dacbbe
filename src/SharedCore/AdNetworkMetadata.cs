/*
 * Describes one ad network by name and config path. Enabled and Priority read config on every
 * access, after making sure the path ends in a dot. NetworkType parses the name into the network
 * enum and keeps the result.
 */
using System;
using SyleRex.TG;
using UnityEngine;

namespace SharedCore
{
	public class AdNetworkMetadata
	{
		public string Name;
		public string ConfigPath;

		public bool Enabled
		{
			get
			{
				// This changes ConfigPath itself, so "x" becomes "x." on the first read and later
				// reads reuse it.
				if (!ConfigPath.EndsWith("."))
				{
					ConfigPath += ".";
				}
				return TGConfig.GetBool(ConfigPath + "enabled");
			}
		}

		public int Priority
		{
			get
			{
				if (!ConfigPath.EndsWith("."))
				{
					ConfigPath += ".";
				}
				return TGConfig.GetInt(ConfigPath + "priority");
			}
		}

		private AdService.AdNetworkType _networkType = AdService.AdNetworkType.NONE;
		public AdService.AdNetworkType NetworkType
		{
			get
			{
				// A failed parse leaves NONE, so every later access parses again and logs again.
				if(_networkType == AdService.AdNetworkType.NONE)
				{
					try
					{
						_networkType = (AdService.AdNetworkType)Enum.Parse(typeof(AdService.AdNetworkType), Name.ToUpperInvariant());
					}
					catch (Exception e)
					{
						Debug.LogError("[AdService] failed to parse AdNetworkType: " + e);
					}
				}
				return _networkType;
			}
		}

		public bool OverrideDisabled;
	}
}
