/*
 * Serializable per-placement ad record: a view count plus first and last watch times, with resets
 * for the count, the last watch time, or both.
 */
using System;

namespace SharedCore
{
    [Serializable]
    public class AdCapInfo
    {
        public DateTime FirstWatchedAdTime;
        public DateTime LastWatchedAdTime;
        public int NumberOfViews;

        public AdCapInfo()
        {
        }

        /// <summary>
        /// watched clears the view count and cool clears the last watch time; FirstWatchedAdTime is
        /// never touched.
        /// </summary>
        public void Reset(bool cool = true, bool watched = true)
        {
            if (watched)
            {
                ResetViews();
            }

            if (cool)
            {
                ResetWatchedTime();
            }
        }

        public void ResetViews()
        {
            NumberOfViews = 0;
        }

        public void ResetWatchedTime()
        {
            LastWatchedAdTime = DateTime.MinValue;
        }
    }
}
