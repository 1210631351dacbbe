/*
 * Android implementation of IPlatform that reads device data through Unity's Java bridge. DPI and
 * free storage are queried from Android APIs. Each query sits in a try/catch that logs the failure
 * and returns a fallback, and processor frequency comes straight from SystemInfo.
 */
namespace SyleRex.TG.Mediator.Native
{
    using UnityEngine;
    using Core;

    public class AndroidPlatform : IPlatform
    {
        public float GetDPI()
        {
            try
            {
                var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                var metrics = new AndroidJavaObject("android.util.DisplayMetrics");
                // Fills metrics in place via
                // currentActivity.getWindowManager().getDefaultDisplay().getMetrics.
                activity
                    .Call<AndroidJavaObject>("getWindowManager")
                    .Call<AndroidJavaObject>("getDefaultDisplay")
                    .Call("getMetrics", metrics);

                // Averages horizontal and vertical density: xdpi 400 and ydpi 420 give 410.
                return (metrics.Get<float>("xdpi") + metrics.Get<float>("ydpi")) * 0.5f;
            }
            catch (System.Exception e)
            {
                FlowDebug.LogError("AndroidPlatform:: Can't get DPI. Exception: " + e.Message);
                return Screen.dpi;
            }
        }

        public int GetProcessorFrequency()
        {
            return SystemInfo.processorFrequency;
        }

        public float GetAvailableSpace()
        {
            try
            {
                var environment = new AndroidJavaClass("android.os.Environment");
                var dataDir = environment.CallStatic<AndroidJavaObject>("getDataDirectory");

                var dataDirPath = dataDir.Call<string>("getAbsolutePath");
                var statFs = new AndroidJavaObject("android.os.StatFs", dataDirPath);

                var blocksLong = statFs.Call<long>("getAvailableBlocksLong");
                var blockSizeLong = statFs.Call<long>("getBlockSizeLong");
                // Free bytes are available blocks times block size, divided by 1024 twice for
                // megabytes: 1,000,000 blocks of 4096 bytes give 3906.25.
                return (blocksLong * blockSizeLong) / 1024f / 1024f;
            }
            catch (System.Exception ex)
            {
                FlowDebug.LogWarning("AndroidPlatform:: Can't get available space. Exception: " + ex.Message);
                // On failure reports the largest float rather than zero.
                return float.MaxValue;
            }
        }
    }
}
