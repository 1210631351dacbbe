using System;

using UnityEngine;
using System.Diagnostics;

namespace SharedCore
{
	public class FacebookRewardedVideoAdWrapper
	{
		private const int MinIosVersion = 9;

		//--------------------------------------
		// Properties and member variables
		//--------------------------------------
		public Coroutine PendingTimeout;

		public static float LOAD_TIMEOUT_SEC = 20;
		public static float MIN_VALID = 59.0f;
		public static bool ForceAvailable;

		private AudienceNetwork.RewardedVideoAd ad;
		private readonly GameObject adHandler;
		public readonly AdSource KeyType;
		public readonly string ReadableKey;

		public bool IsLoaded;
		public bool PendingLoad;
		public bool PendingShow;

		public DateTime LoadSuccessTime = DateTime.MinValue;
		public readonly Stopwatch LoadTimer = new Stopwatch();

		public const int MAX_LOAD_ATTEMPTS = 3;
		public int LoadAttempts;

		//--------------------------------------
		// Set everything up
		//--------------------------------------

		public FacebookRewardedVideoAdWrapper(AudienceNetwork.RewardedVideoAd adObject, AdSource keyType,
			GameObject adHandlerObject)
		{
			ad = adObject;
			ReadableKey = keyType.ToString();
			KeyType = keyType;
			adHandler = adHandlerObject;
			ad.Register(adHandler);
		}

		//--------------------------------------
		// Helper functions
		//--------------------------------------

		private static int currentIosVersion = -1;

		public string FacebookKey
		{
			get { return ad.PlacementId; }
		}

		public bool IsAvailable
		{
			get
			{
#if !(UNITY_EDITOR || DEVELOPMENT_BUILD)
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					if (currentIosVersion < 0)
					{
						string osVersion = "";
						if (!string.IsNullOrEmpty(osVersion))
						{
							string[] versionDigits = osVersion.Split('.');
							if (versionDigits.Length > 0)
							{
								string majorVersionString = versionDigits[0];
								int majorVersion;
								if (!string.IsNullOrEmpty(majorVersionString) && int.TryParse(majorVersionString, out majorVersion))
								{
									currentIosVersion = majorVersion;
								}
							}
						}
					}
					if (currentIosVersion > -1 && currentIosVersion < MinIosVersion)
					{
						UnityEngine.Debug.Log("[AdService] [FB] Current iOS version is too low to show FB ads: " + currentIosVersion);
						return false;
					}
				}
#endif
				return LoadAttempts < MAX_LOAD_ATTEMPTS;
			}
		}
		public bool IsValid => (DateTime.UtcNow - LoadSuccessTime).TotalMinutes <= MIN_VALID;
		
		public string GetFormattedLoadTime()
		{
			return LoadTimer.Elapsed.TotalSeconds.ToString("#.00");
		}

		public float GetTruncatedLoadTime()
		{
			return float.Parse(GetFormattedLoadTime());
		}

		public void LoadAd()
		{
			if (!IsAvailable)
			{
				UnityEngine.Debug.Log("[AdService] [FB] Can't LOAD, IsAvailable == false for ad " + ReadableKey);
				return;
			}

			if (IsValid || PendingLoad)
			{
				UnityEngine.Debug.Log("[AdService] [FB] can't load ad " + ReadableKey + ": IsValid=" + IsValid +
					", PendingLoad=" + PendingLoad);
				return;
			}

			Reset();
			PendingLoad = true;
			LoadTimer.Reset();
			LoadTimer.Start();
			LoadAttempts++;
			ad.LoadAd();
		}

		public void ShowAd()
		{
			if (!IsAvailable)
			{
				UnityEngine.Debug.Log("[AdService] [FB] Can't SHOW, IsAvailable == false for ad " + ReadableKey);
				return;
			}
			MonoSingleton<AdService>.Instance.StartAdWaitTime(KeyType);

			if (!IsLoaded || !IsValid || PendingLoad)
			{
				UnityEngine.Debug.Log("[AdService] [FB] Tried to show FB ad '" + ReadableKey + "', but not loaded yet. PendingShow == true");

				PendingShow = true;
				Messenger.Broadcast("ShowOIPCommand");
				LoadAd();
				MonoSingleton<AdService>.Instance.StartFbAdLoadTimeout(this);
				return;
			}

			UnityEngine.Debug.Log("[AdService] [FB] Showing FB ad '" + ReadableKey + "'");
			PendingShow = false;
			MonoSingleton<AdService>.Instance.EndAdWaitTime(KeyType);
			ad.Show();
		}

		private void Reset()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				string placementKey = ad.PlacementId;

				ad.Dispose();
				ad = new AudienceNetwork.RewardedVideoAd(placementKey);
				ad.Register(adHandler);

				MonoSingleton<AdService>.Instance.SetFbAdCallbacks(ad, this);
			}
		}

		public bool CheckPlacementKeyMatch(string placementKey)
		{
			return ad.PlacementId == placementKey;
		}
	}
}
