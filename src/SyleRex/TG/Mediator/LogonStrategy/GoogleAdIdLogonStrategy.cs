/*
 * Asks Unity for the advertising id asynchronously and reports it as GAID only when tracking is
 * enabled, no error came back and the id is non-empty. Otherwise it falls back to the device id.
 * When Unity reports the async request as unsupported, it calls the Google AdvertisingIdClient
 * directly over JNI, and that path also ends in the device-id fallback on failure.
 */
using System;
using SyleRex.TG.Core;
using UnityEngine;

namespace SyleRex.TG.Mediator.LogonStrategy
{
    public class GoogleAdIdLogonStrategy : AndroidAdIdLogonStrategy
    {
        public override void GetId(Action<string, DeviceIdType> onSuccess)
        {
            // A false return means Unity did not start the request, so the callback will not run
            // and the direct JNI path is used instead.
            bool success = Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, error) => HandleRequestAdvertisingIdentifierAsync(advertisingId, trackingEnabled, error, onSuccess));
            if(!success)
                CustomFallback(onSuccess);
        }

        private void CustomFallback(Action<string, DeviceIdType> onSuccess)
        {
            string id = null;
            try
            {
                var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var curActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

                var advertisingIdClientClass = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
                var adInfo = advertisingIdClientClass.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", curActivity);
                // The variable holds the result of isLimitAdTrackingEnabled, so a true value means
                // the user opted out.
                bool isTrackingAllowed = adInfo.Call<bool>("isLimitAdTrackingEnabled");

                // Limit Ad Tracking - "Opt out of Interest-based Ads". 
                id = isTrackingAllowed ? string.Empty : adInfo.Call<string>("getId");
            }
            catch (Exception e)
            {
                FlowDebug.LogError("GoogleAdIdLogonStrategy:: Tried to get Android AdvertisingId, got exception: \"{0}\"", e.Message);
                FallbackToDeviceId(onSuccess);
                return;
            }
            if (!string.IsNullOrEmpty(id))
            {
                var idType = DeviceIdType.GAID;
                onSuccess?.Invoke(id, idType);
            }
            else
            {
                FallbackToDeviceId(onSuccess);
            }
        }
        
        private void HandleRequestAdvertisingIdentifierAsync(string advertisingId, bool trackingEnabled, string error, Action<string, DeviceIdType> onSuccess)
        {
            // All three conditions must hold; a disabled tracking flag alone is enough to use the
            // device id.
            if (trackingEnabled && string.IsNullOrEmpty(error) && !string.IsNullOrEmpty(advertisingId))
            {
                var idType = DeviceIdType.GAID;
                onSuccess?.Invoke(advertisingId, idType);
            }
            else
            {
                FlowDebug.Log("GoogleAdIdLogonStrategy:: Tried to get Android AdvertisingId by Application.RequestAdvertisingIdentifierAsync, got error: " + error);
                FallbackToDeviceId(onSuccess);
            }
        }
    }
}
