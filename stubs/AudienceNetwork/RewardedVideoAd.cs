// Stand-in for the Facebook Audience Network SDK: no ad network here, so a rewarded video never loads and answers each load with its error callback.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public class RewardedVideoAd : IDisposable
    {
        public string PlacementId { get; private set; }

        public Action RewardedVideoAdDidLoad, RewardedVideoAdWillLogImpression, RewardedVideoAdDidClick, RewardedVideoAdWillClose,
            RewardedVideoAdDidClose, RewardedVideoAdComplete, RewardedVideoAdDidSucceed, RewardedVideoAdDidFail;
        public Action<string> RewardedVideoAdDidFailWithError;

        public RewardedVideoAd(string placementId) { PlacementId = placementId; }

        /// <summary>The object that receives the SDK's callbacks; nothing calls back here except through the actions above.</summary>
        public void Register(GameObject gameObject) { }

        public bool LoadAd()
        {
            RewardedVideoAdDidFailWithError?.Invoke("No fill: the ad network is not available");
            return false;
        }

        public bool Show()
        {
            RewardedVideoAdDidFail?.Invoke();
            return false;
        }

        public void Dispose() { }
    }
}
