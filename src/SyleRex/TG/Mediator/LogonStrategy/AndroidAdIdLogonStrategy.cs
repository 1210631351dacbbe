/*
 * Base for Android advertising-id strategies, providing the shared fallback. FallbackToDeviceId
 * tries Settings.Secure android_id over JNI, then uses Unity's SystemInfo.deviceUniqueIdentifier
 * if that fails or is empty, and always reports the result as DID.
 */
using System;
using SyleRex.TG.Core;
using UnityEngine;

namespace SyleRex.TG.Mediator.LogonStrategy
{
    public abstract class AndroidAdIdLogonStrategy : IDefaultLogonStrategy
    {
        public abstract void GetId(Action<string, DeviceIdType> onSuccess);

        protected void FallbackToDeviceId(Action<string, DeviceIdType> onSuccess)
        {
            FlowDebug.Log("AndroidAdIdLogonStrategy:: Fallback to device id.");
            string uid = null;
            try
            {
                var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var curActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
                var contentResolver = curActivity.Call<AndroidJavaObject>("getContentResolver");
                AndroidJavaClass adUtils = new AndroidJavaClass("android.provider.Settings$Secure");
                uid = adUtils.CallStatic<string>("getString", contentResolver, "android_id");
            }
            catch (Exception e)
            {
                FlowDebug.LogError("AndroidAdIdLogonStrategy:: Tried to get Android UniqueId, got exception: " + e.Message);
            }
            // Covers both an exception and an empty android_id, so the callback always receives an
            // id.
            if(string.IsNullOrEmpty(uid))
            {
                uid = SystemInfo.deviceUniqueIdentifier;
            }
            onSuccess?.Invoke(uid, DeviceIdType.DID);
        }
    }
}
