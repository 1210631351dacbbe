/*
 * Answers questions about the seasonal event chosen in currentEvent and grants that event's
 * prizes. Claim and progress state live in ApiManager, keyed by GetEventId, which is the enum's
 * integer value starting at 1. A claim sets its flag first, then adds the three prizes through
 * ApiManager.IncreaseItemQuantity and saves. Each event's level count feeds both the completion
 * check and GetGlobalLevelId, which puts an event's levels after those of all earlier events. The
 * code methods map each event to a fixed string and throw for values outside the enum.
 */
using System;
using UnityEngine;

    public class SEM : MonoSingleton<SEM>
    {
       public enum Event
        {
            Halloween = 1,
            Winter,
            ValentinesDay,
            Spring,
            Summer,
            Olympics,
            Halloween1,
        }

        public Event currentEvent;
        public bool sendDialogueViewEvent = false;
        public bool showEventFlag = false;

        public int GetEventId()
        {
            return (int)currentEvent;
        }

        /// <summary>
        /// Requires CurrentLevel to be strictly greater than the configured level; for example, an
        /// unlock level of 20 first unlocks at level 21.
        /// </summary>
        public bool IsUnlocked()
        {
            return ApiManager.Instance.CurrentLevel > JALDATIX.Config.Instance.seasonalEventUnlockLevel;
        }

        public bool IsActive()
        {
            return true;
        }

        public bool IsDateInEventPeriod(int timestamp)
        {
            return   SessionsDaysPlanningTracking.Instance.CheckSeasonalEvent(timestamp);
        }

        public void ClaimPrize()
        {
            ApiManager.Instance.SetSEClaimState(GetEventId(), true);
            ClaimRewards(false);
        }

        public void Claim3StarPrize()
        {
            ApiManager.Instance.SetSE3StarClaimState(GetEventId(), true);
            ClaimRewards(true);
        }

        public bool IsClaimed()
        {
            return ApiManager.Instance.GetSEClaimState(GetEventId());
        }

        public bool Is3StarClaimed()
        {
            return ApiManager.Instance.GetSE3StarClaimState(GetEventId());
        }

        /// <summary>
        /// Completed once the stored level passes the count; with 15 levels, a stored level of 16
        /// returns true and 15 does not.
        /// </summary>
        public bool IsCompleted()
        {
            return ApiManager.Instance.GetSECurrentLevel(GetEventId()) > GetLevelCount();
        }

        /// <summary>
        /// Only Halloween lacks the three-star prize; Halloween1 and every other event have it.
        /// </summary>
        public bool Is3StarAvailable()
        {
            if (currentEvent == Event.Halloween)
            return false;
            return true;
        }

        /// <summary>
        /// Starts at 10000 and adds the level counts of all events before the current one. For
        /// Spring (id 4), that is 10000 + 15 + 15 + 10 = 10040, so Spring level 3 becomes 10043.
        /// </summary>
        public int GetGlobalLevelId(int seLevelId)
        {
            int result = 10000;
            for (int i = 1; i < GetEventId(); i++)
            {
                result += GetLevelCount((Event)i);
            }
            result += seLevelId;
            return result;
        }

        [Obsolete("SE no longer suported")]
        public bool IsSELevel(int levelId)
        {
            return Level.CurrentProgressionType == ProgressionType.SeasonalEvent;
        }

        public int GetLevelCount()
        {
            return GetLevelCount(currentEvent);
        }

        /// <summary>
        /// ValentinesDay has 10 levels, and every other event has 15.
        /// </summary>
        public int GetLevelCount(Event type)
        {
            if (type == Event.ValentinesDay)
                return 10;
            return 15;
        }

        /// <summary>
        /// Only prize ids 1 to 3 exist; any other id throws.
        /// </summary>
        public string GetPrize(bool is3Star, int prizeId)
        {
            if (prizeId == 1)
                return "5_gold";
            else if (prizeId == 2)
                return is3Star ? "pgb_arrow_volley" : "igb_arrow";
            else if (prizeId == 3)
                return is3Star ? "pgb_3moves" : "pgb_magic_wand";
            throw new ArgumentException("SEM::GetSEPrize Invalid Prize ID: " + prizeId);
        }

        /// <summary>
        /// For ValentinesDay, prizes 2 and 3 are 1 each whatever the star tier; otherwise the
        /// three-star tier gives 1 and the normal tier gives 3 or 2.
        /// </summary>
        public int GetPrizeAmount(bool is3Star, int prizeId)
        {
            if (prizeId == 1)
                return 5;
            else if (prizeId == 2)
            {
                if (currentEvent == Event.ValentinesDay)
                    return 1;
                return is3Star ? 1 : 3;
            }
            else if (prizeId == 3)
            {
                if (currentEvent == Event.ValentinesDay)
                    return is3Star ? 1 : 1;
                return is3Star ? 1 : 2;
            }
            throw new ArgumentException("SEM::GetSEPrizeAmount Invalid Prize ID: " + prizeId);
        }

        public void ClaimRewards(bool is3Star)
        {
            for (int prizeId = 1; prizeId <= 3; prizeId++)
            {
                string boost = GetPrize(is3Star, prizeId);
                int boostQuantity = GetPrizeAmount(is3Star, prizeId);
                // Prize 1 is never granted under its own name; it becomes 5 "seeds".
                if (boost == "5_gold")
                {
                    boost = "seeds";
                    boostQuantity = 5;
                }
                ApiManager.Instance.IncreaseItemQuantity(boost, boostQuantity);
            }
            ApiManager.Instance.SaveLocal(false);
            ItemCounter.RefreshAll();
        }

        public string GetCurrentEventCode()
        {
            switch (currentEvent)
            {
                case Event.Halloween:
                    return "hw";
                case Event.Winter:
                    return "wh";
                case Event.ValentinesDay:
                    return "vd";
                case Event.Spring:
                    return "sp";
                case Event.Summer:
                    return "sh";
                case Event.Olympics:
                    return "ol";
                case Event.Halloween1:
                    return "hw1";
            }
            throw new Exception("Seasonal Event undefined id " + currentEvent);
        }

        public string GetCurrentEventLNCode()
        {
            switch (currentEvent)
            {
                case Event.Halloween:
                    return "HALLOWEEN";
                case Event.Winter:
                    return "WINTER_HOLIDAYS";
                case Event.ValentinesDay:
                    return "VALENTINES_DAY";
                case Event.Spring:
                    return "SPRING";
                case Event.Summer:
                    return "SUMMER";
                case Event.Olympics:
                    return "OLYMPICS";
                case Event.Halloween1:
                    return "HALLOWEEN_2016";
            }
            throw new Exception("Seasonal Event undefined id " + currentEvent);
        }
    }
