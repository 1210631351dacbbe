/*
 * Static debug helpers over the ad service: logging ad state for each placement, reading and
 * setting the out-of-lives view count, and resetting cap records. All resets go through
 * ResetCapping, which does nothing without a service instance and saves local data after it
 * changes a record.
 */
using JALDATIX;
using System;
using UnityEngine;

namespace SharedCore
{
    public class AdServiceHelper
    {
        public static void LogAllAdStatus()
        {
            Log.Message(" ===========       ------------- ADS / RV STATUS -------------       =========== ");
            Log.Message("Note:- Force enabling with SRD cheats, may show skewed info below...");
            Log.Message("Is RV Available =" + AdService.Instance.IsRewardedVideoAvailable(AdSource.default_placement));
            Log.Message("Is Feature Enabled =" + AdService.Instance.IsFeatureEnabled());
            Log.Message("Is Paying Player =" + AdService.Instance.IsPayingPlayer());
            // Goes through every AdSource value; placements with no cap record log nothing.
            foreach (AdSource adSource in Enum.GetValues(typeof(AdSource)))
            {
                string placement = adSource.ToString();
                AdCapInfo capInfo = AdService.Instance.GetCapInfo(adSource);
                if (capInfo != null)
                {
                    int maxViewsPerDay = AdService.Instance.GetMaxViewsPerDay(adSource);
                    Log.Message("[AdService] Placement :" + placement + "    watched :" + capInfo.NumberOfViews + "    maxViews :" + maxViewsPerDay + "\n      LastWatchTime :" + capInfo.LastWatchedAdTime + "      FirstWatchTime :" + capInfo.FirstWatchedAdTime);
                    // This limit is looked up by the placement string, not by the enum.
                    int watchAnotherLimitPerDay = AdService.Instance.GeWatchAnotherLimitPerDay(placement);
                    int currentRewatchCount = RewardedVideoWatchDialog.CurrentRewatchCount;
                    Log.Message("Watch Another Limit =" + watchAnotherLimitPerDay + "   RE-watched-Count = " + currentRewatchCount);
                    Log.Message("Note:- reWatchCount, may not be valid until RW popup has appeared at least once.");
                    Log.Message("IronSource.Capping isRewardedVideoPlacementCapped : '" + placement + "' : Banner = " + IronSource.Agent.isRewardedVideoPlacementCapped(placement));
                }
            }
            Log.Message("IronSource.isRewardedVideoAvailable =" + IronSource.Agent.isRewardedVideoAvailable());
        }

        public static int getWatchCount_OOL()
        {
            AdCapInfo capInfo = AdService.Instance.GetCapInfo(AdSource.out_of_lives);
            if (capInfo != null)
            {
                return capInfo.NumberOfViews;
            }
            // -1 tells a missing record apart from zero views.
            return -1;
        }

        public static void setWatchCount_OOL(int viewCount)
        {
            AdCapInfo capInfo = AdService.Instance.GetCapInfo(AdSource.out_of_lives);
            if (capInfo != null)
            {
                // Changes the shared record directly; unlike the resets, this does not save.
                capInfo.NumberOfViews = viewCount;
            }
        }

        public static void ResetCoolDown_OOL()
        {
            // cool true and watched false: only the last watch time is cleared, and the view count
            // is kept.
            ResetCapping(AdSource.out_of_lives, true, false);
        }

        public static void ResetAllAdCaping(bool cool = true, bool watched = true)
        {
            // Each placement that has a record triggers its own save.
            foreach (AdSource adSource in Enum.GetValues(typeof(AdSource)))
            {
                ResetCapping(adSource, cool, watched);
            }
        }

        public static void ResetCherryTreeAdCaping()
        {
            ResetCapping(AdSource.cherry_tree, true, true);
        }

        public static void ResetLevelSelectedAdCaping()
        {
            ResetCapping(AdSource.level_start, true, true);
        }

        private static void ResetCapping(AdSource adSource, bool cool = true, bool watched = true)
        {
            if (AdService.Instance == null)
            {
                return;
            }

            AdCapInfo capInfo = AdService.Instance.GetCapInfo(adSource);
            if (capInfo != null)
            {
                capInfo.Reset(cool, watched);
                // The save runs right after the record changes.
                ApiManager.Instance.SaveLocal(false, 0.0f);
            }
        }
    }
}
