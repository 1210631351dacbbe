/*
 * Reads the advertising id through Android's Settings.Secure via JNI. It returns the id as ZAID
 * when ad tracking is not limited and an id is present. On limited tracking, an empty id or any
 * JNI exception, it falls back to the inherited device-id lookup.
 */
using System;
using SyleRex.TG.Core;
using UnityEngine;

namespace SyleRex.TG.Mediator.LogonStrategy
{
    public class AmazonAdIdLogonStrategy : AndroidAdIdLogonStrategy
    {
        public override void GetId(Action<string, DeviceIdType> onSuccess)
        {
            string id = null;
            try
            {
                var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var curActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
                var contentResolver = curActivity.Call<AndroidJavaObject>("getContentResolver");
                bool lat = false;

                //Documentation : https://developer.amazon.com/public/solutions/services/device-messaging/docs/rules-for-using-IDs-and-tokens
                AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
                // A non-zero limit_ad_tracking value means tracking is limited, and the
                // advertising id is then not read at all; Android's getInt throws when the setting
                // is absent, which lands in the catch.
                lat =  ( 0 != secure.CallStatic<int>("getInt", contentResolver, "limit_ad_tracking") );
                if(!lat)
                {
                    id = secure.CallStatic<string>("getString", contentResolver, "advertising_id");
                }
            }
            catch (Exception e)
            {
                FlowDebug.LogError("AmazonAdIdLogonStrategy:: Amazon limit_ad_tracking API not supported, Exception: " + e.Message);
                FallbackToDeviceId(onSuccess);
                return;
            }
            // Both a null id from limited tracking and an empty id fall through to the device-id
            // fallback.
            if (!string.IsNullOrEmpty(id))
            {
                onSuccess?.Invoke(id, DeviceIdType.ZAID);
                return;
            }
            FallbackToDeviceId(onSuccess);
        }
    }
}
