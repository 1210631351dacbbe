/*
 * Turns I2 Localization terms into display text for the game's dialogs, quests, friend requests,
 * local notifications and prize boxes. Most members return a generated ScriptLocalization term as
 * is, or pick one by an integer id. Others fill placeholders such as {[COUNT]} or {0} by plain
 * string replacement, not string.Format, so a template without the token comes back unchanged.
 * ChangeLanguage sets the I2 current language and then raises OnLanguageChanged, so listeners read
 * the new terms when they refresh. The next-life timer text also reads live state from ApiManager
 * and keeps the last seconds value in a static field.
 */
using System;
using System.Text;
using I2.Loc;
 
public class CkLocalizationManager
{
    private static TimeSpan maxLifeTimer = new TimeSpan(0, 1, 0, 0); //1 hour
    /// <summary>
    /// 256 days; used instead of maxLifeTimer as the time-code bound while unlimited lives are
    /// active, see GetNextLifeTimerText.
    /// </summary>
    private static TimeSpan maxUnlimitedLivesTimer = new TimeSpan(256, 0, 0, 0);
    /// <summary>
    /// Starts as an empty delegate, so ChangeLanguage can invoke it without a null check while it
    /// holds that value; subscribers add with += and receive no arguments.
    /// </summary>
    public static Action OnLanguageChanged = delegate () { };
    /// <summary>
    /// Holds the seconds last read from ApiManager by GetNextLifeTimerText; it is overwritten on
    /// every call, and a negative value is shown as full.
    /// </summary>
    private static int _nextLifeTimer = 0;
 
    public static void ChangeLanguage(string language)
    {
        // The language is switched before the event fires, so handlers that re-read terms get the
        // new language.
        LocalizationManager.CurrentLanguage = language;
        OnLanguageChanged();
    }
    private static string GetText(string key)
    {
        // Looks up a term by a key known only at runtime, such as the seasonal reactivation keys,
        // which have no generated ScriptLocalization property.
        return LocalizationManager.GetTermTranslation(key);
    }
 
    // Common
    //-------------------------------------------------------------
    public static string YesTerm { get { return ScriptLocalization.COMMON_YES; } }
    public static string NoTerm { get { return ScriptLocalization.COMMON_NO; } }
    public static string SuccessfulTerm { get { return ScriptLocalization.COMMON_SUCCESS; } }
    public static string OopsTerm { get { return ScriptLocalization.COMMON_OOPS; } }
    public static string OopsThereWasAProblemTerm { get { return ScriptLocalization.COMMON_OOPS_THERE_WAS_A_PROBLEM; } }
    public static string TransactionSuccessfulTerm { get { return ScriptLocalization.COMMON_TRANSACTION_SUCCESSFUL; } }
    public static string TransactionFailTerm { get { return ScriptLocalization.COMMON_TRANSACTION_FAIL; } }
    public static string PurchaseSuccessfulTerm { get { return ScriptLocalization.COMMON_PURCHASE_SUCCESSFUL; } }
    public static string AreYoutSureTerm { get { return ScriptLocalization.COMMON_ARE_YOU_SURE; } }
    public static string DaysTerm { get { return ScriptLocalization.COMMON_DAYS; } }
    public static string HoursTerm { get { return ScriptLocalization.COMMON_HOURS; } }
    public static string MinutesTerm { get { return ScriptLocalization.COMMON_MINUTES; } }
    public static string SecondsTerm { get { return ScriptLocalization.COMMON_SECONDS; } }
    public static string DaysShortTerm { get { return ScriptLocalization.COMMON_DAYS_SHORT; } }
    public static string HoursShortTerm { get { return ScriptLocalization.COMMON_HOURS_SHORT; } }
    public static string MinutesShortTerm { get { return ScriptLocalization.COMMON_MINUTES_SHORT; } }
    public static string SecondsShortTerm { get { return ScriptLocalization.COMMON_SECONDS_SHORT; } }
    public static string YouTerm { get { return ScriptLocalization.COMMON_FRIEND_LADDER_YOU; } }
    public static string LivesFilledTerm { get { return ScriptLocalization.LIVES_FILLED; } }
    public static string LivesAlreadyFullTerm { get { return ScriptLocalization.LIVES_ALREADY_FULL; } }
    public static string NotEnoughGoldTerm { get { return ScriptLocalization.NOT_ENOUGH_GOLD; } }
    public static string InternetConnectionErrorTerm { get { return ScriptLocalization.INTERNET_CONNECTION_ERROR_TEXT; } }
    public static string CherryTreeTimerErrorTerm { get { return ScriptLocalization.CherryTreeTimerError; } }
    public static string InternetConnectionTimeoutErrorTerm { get { return ScriptLocalization.INTERNET_CONNECTION_TIMEOUT_ERROR_TEXT; } }
    /// <summary>
    /// The Facebook network error reuses the ask-friends timeout text.
    /// </summary>
    public static string FacebookNetworkErrorTerm { get { return ScriptLocalization.ASK_FRIENDS_TIMEOUT_ERROR_TEXT; } }
    public static string HTTPErrorTerm { get { return ScriptLocalization.HTTP_ERROR_TEXT; } }
    public static string IAPDisabledTerm { get { return ScriptLocalization.IAP_ERROR_PURCHASE_IAP_DISABLED_TEXT; } }
    public static string IAPConsumeFailedTerm { get { return ScriptLocalization.IAP_ERROR_CONSUME_FAILED; } }
    public static string IAPConsumeFailedAmazonTerm { get { return ScriptLocalization.IAP_ERROR_CONSUME_FAILED_AMAZON; } }
    public static string QuitDialogueTitleTerm { get { return ScriptLocalization.QUIT_DIALOGUE_TITLE; } }
    public static string QuitDialogueDescriptionTerm { get { return ScriptLocalization.QUIT_DIALOGUE_DESCRIPTION; } }
    public static string QuitDialogueButtonTerm { get { return ScriptLocalization.QUIT_DIALOGUE_BUTTON; } }
    public static string UnclaimedQuestWarningTerm { get { return ScriptLocalization.UNCLAIMED_QUEST_WARNING_TEXT; } }
    public static string IAPCannotConnectStoreTerm { get { return ScriptLocalization.IAP_ERROR_CANNOT_CONNECT_TO_GOOGLE_PLAY_STORE_TEXT; } }

    //-------------------------------------------------------------
   
    //Get Gold Dialog-----------------------------------
    public static string GetGoldPurchaseText(int amount)
    {
        // Every {[AMOUNT]} token is replaced, e.g. amount 120 puts "120" wherever the token
        // appears.
        return ScriptLocalization.GOLD_PURCHASE.Replace("{[AMOUNT]}", amount.ToString());
    }
    //--------------------------------------------------
    public static string GetNextLifeTimerText(bool withNextLifeIn, bool showFullIfUnlimitedLivesActive)
    {        
        // A negative value here is treated as full in the check below.
        _nextLifeTimer = ApiManager.Instance.GetSecondsForTimer();
        bool isUnlimitedLivesActive = ApiManager.Instance.UnlimitedLivesActiveFast();

        // Full is shown when the timer is negative, or when the caller asks for it and unlimited
        // lives are on; e.g. -1 seconds gives COMMON_FULL whatever the flags.
        if (_nextLifeTimer < 0 || (showFullIfUnlimitedLivesActive && isUnlimitedLivesActive))
        {
            return ScriptLocalization.COMMON_FULL;
        }
        
        // The bound passed to the formatter is 256 days while unlimited lives are on and one hour
        // otherwise, so the same seconds value is formatted against either limit.
        var currentTime = Utility.SecondsToTimeCode(_nextLifeTimer, true,(isUnlimitedLivesActive?maxUnlimitedLivesTimer:maxLifeTimer));
        // withNextLifeIn wraps the time code into the GetLives_Timer sentence at {[TIME]}; false
        // returns the bare time code.
        return withNextLifeIn ? ScriptLocalization.GetLives_Timer.Replace("{[TIME]}", currentTime) : currentTime;
    }
    //--------------------------------------------------
    public static string GetQuestDescriptionPassMaxLevel(int levelId)
    {
        return ScriptLocalization.QUEST_DESCRIPTION_PASS_MAX_LEVEL.Replace("{[LEVEL]}", levelId.ToString());
    }
    //--------------------------------------------------
    public static string GetQuestDescriptionDailyHarvest(int count)
    {
        return ScriptLocalization.QUEST_DESCRIPTION_DAILY_HARVEST.Replace("{[COUNT]}", count.ToString());
    }
    //--------------------------------------------------
    public static string GetQuestDescriptionDailyChallenge(int levelId)
    {
        return ScriptLocalization.QUEST_DESCRIPTION_DAILY_CHALLENGE.Replace("{[LEVEL]}", levelId.ToString());
    }
    //--------------------------------------------------
    public static string GetQuestDescriptionDailyCollection(int pieceType, int count)
    {
        // Stays empty for any pieceType not listed below, so the template's {[PIECE_NAME]} is
        // replaced by nothing.
        string pieceName = string.Empty;

        // pieceType is cast without a range check; any int is accepted, and only the seven listed
        // values get a name.
        switch ((CollectionType)pieceType)
        {
            case CollectionType.Bean: pieceName = ScriptLocalization.QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_BEANS; break;
            case CollectionType.Butterfly: pieceName = ScriptLocalization.QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_BUTTERFLIE; break;
            case CollectionType.Cloud: pieceName = ScriptLocalization.QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_CLOUDS; break;
            case CollectionType.Crystal: pieceName = ScriptLocalization.QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_CRYSTALS; break;
            case CollectionType.Honey: pieceName = ScriptLocalization.QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_HONEY_DROP; break;
            case CollectionType.Feather: pieceName = ScriptLocalization.QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_FEATHERS; break;
            case CollectionType.Mushroom: pieceName = ScriptLocalization.QUEST_DESCRIPTION_COLLECTION_PIECE_NAME_MUSHROOMS; break;
        }

        // The name is filled before the count; each Replace call changes every occurrence of its
        // token.
        return ScriptLocalization.QUEST_DESCRIPTION_DAILY_COLLECTION.Replace("{[PIECE_NAME]}", pieceName).Replace("{[COUNT]}", count.ToString());
    }
    //--------------------------------------------------
    public static string GetQuestDescriptionSendLives(int count)
    {
        return ScriptLocalization.QUEST_DESCRIPTION_SEND_LIVES.Replace("{[COUNT]}", count.ToString());

    }
    //--------------------------------------------------
    public static string GetQuestDescriptionRegionalStarCount(int count, int levelFirst, int levelLast)
    {
        // StringBuilder does the three replacements in one buffer, each changing all occurrences
        // of its token; e.g. count 30 with levels 1 and 20 puts 30, 1 and 20 in place.
        StringBuilder replacedText = new StringBuilder(ScriptLocalization.QUEST_DESCRIPTION_REGIONAL_STAR_COUNT);
        replacedText.Replace("{[COUNT]}", count.ToString());
        replacedText.Replace("{[LEVEL_FIRST]}", levelFirst.ToString());
        replacedText.Replace("{[LEVEL_LAST]}", levelLast.ToString());

        return replacedText.ToString();
    }
    //--------------------------------------------------
    public static string GetRequestMessageForType(string type, string name)
    {
        // Returned as the empty string when either argument is null or empty.
        string result = string.Empty;

        if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(name))
        {
            // These markers are logged in place of a missing value, so the error shows which
            // argument was absent.
            string missingName = "  name:null  ";
            string missingType = "  type:null  ";

            if(!string.IsNullOrEmpty(name))
            {
                missingName = name;
            }

            if(!string.IsNullOrEmpty(type))
            {
                missingType = type;
            }

            // Only logs; the caller gets an empty string, not an exception.
            Log.Error("CkLocalizationManager GetRequestMessageForType " + missingName + missingType);
            return result;
        }
        
        // The substring checks run in this order, so a type containing both life_gift and
        // unlock_gift gets the life gift text.
        if (type.Contains("life_gift"))
        {
            result = ScriptLocalization.REQUEST_MESSAGE_LIFE_GIFT;
        }
        else if (type.Contains("life_request"))
        {
            result = ScriptLocalization.REQUEST_MESSAGE_LIFE_REQUEST;
        }
        else if (type.Contains("unlock_request"))
        {
            result = ScriptLocalization.REQUEST_MESSAGE_UNLOCK_REQUEST;
        }
        else if (type.Contains("unlock_gift"))
        {
            result = ScriptLocalization.REQUEST_MESSAGE_UNLOCK_GIFT;
        }
        else
        {
            // Any unrecognised type falls back to the life request text rather than failing.
            result = ScriptLocalization.REQUEST_MESSAGE_LIFE_REQUEST;
        }

        // Every {[NAME]} in the chosen template becomes name.
        return result.Replace("{[NAME]}", name);
    }

    //--------------------------------------------------
    public static string GetLNReactivationMessage(int id)
    {
        // Ids 1 to 4 each pick their own term; 0, negatives and anything above 4 reuse the first.
        switch(id)
        {
            case 1:
                return ScriptLocalization.LN_REACTIVATION_1;
            case 2:
                return ScriptLocalization.LN_REACTIVATION_2;
            case 3:
                return ScriptLocalization.LN_REACTIVATION_3;
            case 4:
                return ScriptLocalization.LN_REACTIVATION_4;
            default:
                return ScriptLocalization.LN_REACTIVATION_1;
        }
    }
    //--------------------------------------------------
    public static string GetLNReactivationMessageForSeasonalEvent(int id, string seCode)
    {        
        // Builds the term key at runtime, e.g. seCode "XY" and id 2 look up LN_REACTIVATION_XY_2,
        // so the term must exist in the I2 source under exactly that name.
        return GetText("LN_REACTIVATION_" +seCode+"_"+ id);
    }
    //--------------------------------------------------
    public static string GetLNLifeRefilledMessage()
    {
        return ScriptLocalization.LN_LIFE_REFILLED;        
    }
    //--------------------------------------------------
    public static string GetLNAlertActionMessage()
    {
        return ScriptLocalization.LN_ALERT_ACTION;        
    }
    //--------------------------------------------------
    public static string GetLNClaimCherryMessage(int id)
    {
        // Same mapping rule as GetLNReactivationMessage: 1 to 4 are distinct, and any other id
        // gives the first term.
        switch(id)
        {
            case 1:
                return ScriptLocalization.LN_CLAIM_FREE_CHERRY_1;
            case 2:
                return ScriptLocalization.LN_CLAIM_FREE_CHERRY_2;
            case 3:
                return ScriptLocalization.LN_CLAIM_FREE_CHERRY_3;
            case 4:
                return ScriptLocalization.LN_CLAIM_FREE_CHERRY_4;
            default:
                return ScriptLocalization.LN_CLAIM_FREE_CHERRY_1;
        }
    }

     public static string GetUnlimitedLivesRefilMessage(int hoursLeft)
     {
         // Only exactly 1 gets the singular term; 0, negatives and larger values all use the
         // plural template.
         if(hoursLeft == 1)
         {
             return ScriptLocalization.UL_LN_Singular;
         }

         // {0} is replaced literally, not through string.Format, e.g. 5 hours puts "5" at the
         // token.
         return ScriptLocalization.UL_LN_Plural.Replace("{0}", hoursLeft.ToString());
    }
    //--------------------------------------------------
    public static string GetLNIncentiveOfferText(int id)
    {
        // Only three offer texts exist; ids outside 1 to 3 use the first.
        switch(id)
        {
            case 1:
                return ScriptLocalization.LN_INCENTIVIZED_LAPSED_SPENDER_CLAIM_FREE_GOLD_1;
            case 2:
                return ScriptLocalization.LN_INCENTIVIZED_LAPSED_SPENDER_CLAIM_FREE_GOLD_2;
            case 3:
                return ScriptLocalization.LN_INCENTIVIZED_LAPSED_SPENDER_CLAIM_FREE_GOLD_3;
            default:
                return ScriptLocalization.LN_INCENTIVIZED_LAPSED_SPENDER_CLAIM_FREE_GOLD_1;
        }
    }    
    public static string GetLNLTLEEventMessage(int id)
    {
        // Ids 1 to 4 map to the 2, 8, 24 and 48 hour terms; any other id uses the 2 hour one.
        switch (id)
        {
            case 1:
                return ScriptLocalization.LN_LTLE_2_HOUR;	// 2 Hour Notification
            case 2:
                return ScriptLocalization.LN_LTLE_8_HOUR;   // 8 Hour Notification
            case 3:
                return ScriptLocalization.LN_LTLE_24_HOUR;  // 24 Hour Notification
            case 4:
                return ScriptLocalization.LN_LTLE_48_HOUR;   // 48 Hour Notification
            default:
                return ScriptLocalization.LN_LTLE_2_HOUR;
        }
    }     
    public static string GetRoyalTournamentEventMessage(int id)
    {
        // Ids 1 to 3 fill {0} with the hour count 2, 8 or 24, and any other id throws
        // ArgumentOutOfRangeException; the longer notice goes through
        // GetRoyalTournamentEvent48HourOrMoreMessage with a day count.
        switch (id)
        {
            case 1:
                return ScriptLocalization.LN_RT_1.Replace("{0}", 2.ToString());	// 2 Hour Notification
            case 2:
                return ScriptLocalization.LN_RT_2.Replace("{0}", 8.ToString()); // 8 Hour Notification
            case 3:
                return ScriptLocalization.LN_RT_3.Replace("{0}", 24.ToString());; // 24 Hour Notification

            default:
                throw new System.ArgumentOutOfRangeException("Tournament event has only 4 notifications.");
        }
    }
    public static string GetStarTorunamentEventMessage(int id)
    {
        // Same scheme as the royal tournament: 1 to 3 give 2, 8 and 24 hours, other ids throw, and
        // the longer notice uses GetStarTournamentEvent48HourOrMoreMessage.
        switch (id)
        {
            case 1:
                return ScriptLocalization.LN_ST_1.Replace("{0}", 2.ToString());	// 2 Hour Notification
            case 2:
                return ScriptLocalization.LN_ST_2.Replace("{0}", 8.ToString()); // 8 Hour Notification
            case 3:
                return ScriptLocalization.LN_ST_3.Replace("{0}", 24.ToString());; // 24 Hour Notification

            default:
                throw new System.ArgumentOutOfRangeException("Tournament event has only 4 notifications.");
        }
    }
    public static string GetLNLUCEventMessage(int id)
    {
        // Hour counts are inserted as string literals at {[HOUR_COUNT]}; unknown ids fall back to
        // the 2 hour text instead of throwing.
        switch (id)
        {
            case 1: return ScriptLocalization.LN_LUC_1.Replace("{[HOUR_COUNT]}", "2");
            case 2: return ScriptLocalization.LN_LUC_2.Replace("{[HOUR_COUNT]}", "8");
            case 3: return ScriptLocalization.LN_LUC_3.Replace("{[HOUR_COUNT]}", "24");
            default:
                return ScriptLocalization.LN_LUC_1.Replace("{[HOUR_COUNT]}", "2");
        }
    }
    /// <summary>
    /// Covers the fourth notice, e.g. dayCount 3 puts "3" at {[DAY_COUNT]} in LN_LUC_4.
    /// </summary>
    public static string GetLNLUCEvent48HourOrMoreMessage(int dayCount)
    {
        return ScriptLocalization.LN_LUC_4.Replace("{[DAY_COUNT]}", dayCount.ToString());
    }
    public static string GetLNSCEventMessage(int id)
    {
        // Same mapping and fallback as the LUC messages, using the LN_SC terms.
        switch (id)
        {
            case 1: return ScriptLocalization.LN_SC_1.Replace("{[HOUR_COUNT]}", "2");
            case 2: return ScriptLocalization.LN_SC_2.Replace("{[HOUR_COUNT]}", "8");
            case 3: return ScriptLocalization.LN_SC_3.Replace("{[HOUR_COUNT]}", "24");
            default:
                return ScriptLocalization.LN_SC_1.Replace("{[HOUR_COUNT]}", "2");
        }
    }
    public static string GetLNSCEvent48HourOrMoreMessage(int dayCount)
    {
        return ScriptLocalization.LN_SC_4.Replace("{[DAY_COUNT]}", dayCount.ToString());
    }
    public static string GetLNKOTHEventMessage(int id)
    {
        // Cases 1 and 2 fill an hour count, while 3 and 4 fill {[DAY_COUNT]} with 1 and 2 days;
        // any other id returns LN_CC_1 as stored, with no token replaced.
        switch (id)
        {
            case 1: return ScriptLocalization.LN_CC_1.Replace("{[HOUR_COUNT]}", "2");
            case 2: return ScriptLocalization.LN_CC_2.Replace("{[HOUR_COUNT]}", "8");
            case 3: return ScriptLocalization.LN_CC_3.Replace("{[DAY_COUNT]}", "1");
            case 4: return ScriptLocalization.LN_CC_4.Replace("{[DAY_COUNT]}", "2");
            default:
                return ScriptLocalization.LN_CC_1;
        }
    }
    public static string GetLNCBEventMessage(int id)
    {
        // Ids 1 to 3 give the 2, 8 and 24 hour texts and others fall back to the 2 hour one; day
        // counts go through GetLNCBEvent48HourOrMoreMessage.
        switch (id)
        {
            case 1: return ScriptLocalization.LN_CHARMBRACELET_1.Replace("{[HOUR_COUNT]}", "2");
            case 2: return ScriptLocalization.LN_CHARMBRACELET_2.Replace("{[HOUR_COUNT]}", "8");
            case 3: return ScriptLocalization.LN_CHARMBRACELET_3.Replace("{[HOUR_COUNT]}", "24");
            default:
                return ScriptLocalization.LN_CHARMBRACELET_1.Replace("{[HOUR_COUNT]}", "2");
        }
    }
    public static string GetLNCBEvent48HourOrMoreMessage(int dayCount)
    {
        return ScriptLocalization.LN_CHARMBRACELET_4.Replace("{[DAY_COUNT]}", dayCount.ToString());
    }

    public static string GetTreasureHuntEventMessage(int id)
    {
        // Same 2, 8 and 24 hour mapping with a 2 hour fallback.
        switch (id)
        {
            case 1: return ScriptLocalization.LN_TH_1.Replace("{[HOUR_COUNT]}", "2");
            case 2: return ScriptLocalization.LN_TH_2.Replace("{[HOUR_COUNT]}", "8");
            case 3: return ScriptLocalization.LN_TH_3.Replace("{[HOUR_COUNT]}", "24");
            default:
                return ScriptLocalization.LN_TH_1.Replace("{[HOUR_COUNT]}", "2");
        }
    }
    public static string GetTreasureHuntEvent48HourOrMoreMessage(int dayCount)
    {
        return ScriptLocalization.LN_TH_4.Replace("{[DAY_COUNT]}", dayCount.ToString());
    }

    public static string GetRoyalTournamentEvent48HourOrMoreMessage(int dayCount)
    {
        // Uses the {0} token like the other tournament terms, not {[DAY_COUNT]}.
        return ScriptLocalization.LN_RT_4.Replace("{0}", dayCount.ToString());
    }

    public static string GetStarTournamentEvent48HourOrMoreMessage(int dayCount)
    {
        return ScriptLocalization.LN_ST_4.Replace("{0}", dayCount.ToString());
    }

    //SS
    public static string GetStreakEventMessage(int id)
    {
        // Ids 1 to 3 give 2, 8 and 24 hours at {0}, and other ids throw; the day-count notice is
        // GetStreakEvent48HourOrMoreMessage.
        switch (id)
        {
            case 1:
                return ScriptLocalization.LN_SS_1.Replace("{0}", 2.ToString());	// 2 Hour Notification
            case 2:
                return ScriptLocalization.LN_SS_2.Replace("{0}", 8.ToString()); // 8 Hour Notification
            case 3:
                return ScriptLocalization.LN_SS_3.Replace("{0}", 24.ToString());; // 24 Hour Notification

            default:
                throw new System.ArgumentOutOfRangeException("Tournament event has only 4 notifications.");
        }
    }

    public static string GetMagicMatchEventMessage(int id)
    {
        // Only ids 1 to 3 are handled; any other id throws ArgumentOutOfRangeException.
        switch (id)
        {
            case 1:
                return ScriptLocalization.LN_MM_1.Replace("{0}", 2.ToString()); // 2 Hour Notification
            case 2:
                return ScriptLocalization.LN_MM_2.Replace("{0}", 8.ToString()); // 8 Hour Notification
            case 3:
                return ScriptLocalization.LN_MM_3.Replace("{0}", 24.ToString());; // 24 Hour Notification

            default:
                throw new System.ArgumentOutOfRangeException("MagicMatch Tournament event has only 3 notifications.");
        }
    }

    public static string GetStreakEvent48HourOrMoreMessage(int dayCount)
    {
        return ScriptLocalization.LN_SS_4.Replace("{0}", dayCount.ToString());
    }

    public static string GetMagicMatchEvent48HourOrMoreMessage(int dayCount)
    {
        return ScriptLocalization.LN_MM_4.Replace("{0}", dayCount.ToString());
    }

    public static string GetBadgeCollectionEventMessage(int id)
    {
        // Term numbers are offset by one: id 1 uses LN_PP_2 and id 3 uses LN_PP_4, while LN_PP_1
        // serves GetBadgeCollectionEvent48HourOrMoreMessage.
        switch (id)
        {
            case 1:
                return ScriptLocalization.LN_PP_2.Replace("{0}", 2.ToString());	// 2 Hour Notification
            case 2:
                return ScriptLocalization.LN_PP_3.Replace("{0}", 8.ToString()); // 8 Hour Notification
            case 3:
                return ScriptLocalization.LN_PP_4.Replace("{0}", 24.ToString());; // 24 Hour Notification

            default:
                throw new System.ArgumentOutOfRangeException("BadgeCollect/Pirate Tournament event has only 4 notifications.");
        }
    }

    public static string GetBadgeCollectionEvent48HourOrMoreMessage(int dayCount)
    {
        // For this event the day-count text is the first numbered term, unlike the events whose
        // day-count term is numbered last.
        return ScriptLocalization.LN_PP_1.Replace("{0}", dayCount.ToString());
    }

    public static string GetTravelingTraderEventMessage(int id)
    {
        // Ids 1 to 3 use LN_TT_2 to LN_TT_4; LN_TT_5 carries the day count in
        // GetTravelingTraderEvent48HourOrMoreMessage.
        switch (id)
        {
            case 1:
                return ScriptLocalization.LN_TT_2.Replace("{0}", 2.ToString());	// 2 Hour Notification
            case 2:
                return ScriptLocalization.LN_TT_3.Replace("{0}", 8.ToString()); // 8 Hour Notification
            case 3:
                return ScriptLocalization.LN_TT_4.Replace("{0}", 24.ToString());; // 24 Hour Notification

            default:
                throw new System.ArgumentOutOfRangeException("Traveling Trader event has only 4 notifications.");
        }
    }

    public static string GetTravelingTraderEvent48HourOrMoreMessage(int dayCount)
    {
        return ScriptLocalization.LN_TT_5.Replace("{0}", dayCount.ToString());
    }

    public static string GetPrizeBoxRewardTerm(string rewardType)
    {
        // These are exact, case-sensitive matches; null or any unlisted type falls through to the
        // 3 gold name at the end.
        if (rewardType == "5_gold")
        {
            return ScriptLocalization.QUEST_REWARD_NAME_5_GOLD;
        }
        else if (rewardType == "3_gold")
        {
            return ScriptLocalization.QUEST_REWARD_NAME_3_GOLD;
        }
        else if (rewardType == "igb_charm_bomb")
        {
            return ScriptLocalization.QUEST_REWARD_NAME_IGB_CHARM_BOMB;
        }
        else if (rewardType == "igb_super_charm_star")
        {
            return ScriptLocalization.QUEST_REWARD_NAME_IGB_SUPER_CHARM_STAR;
        }
        else if (rewardType == "igb_super_volley")
        {
            return ScriptLocalization.QUEST_REWARD_NAME_IGB_SUPER_VOLLEY;
        }
        else if (rewardType == "igb_arrow")
        {
            return ScriptLocalization.QUEST_REWARD_NAME_IGB_ARROW;
        }
        else if (rewardType == "pgb_3moves")
        {
            return ScriptLocalization.QUEST_REWARD_NAME_PGB_3_MOVES;
        }
        else if (rewardType == "pgb_arrow_volley")
        {
            return ScriptLocalization.QUEST_REWARD_NAME_PGB_ARROW_VOLLEY;
        }
        else if (rewardType == "pgb_magic_wand")
        {
            return ScriptLocalization.QUEST_REWARD_NAME_PGB_MAGIC_WAND;
        }
        else if (rewardType == "life")
        {
            return ScriptLocalization.QUEST_REWARD_NAME_PGB_LIFE;
        }
        else if (rewardType == "lives")
        {
            return ScriptLocalization.QUEST_REWARD_NAME_PGB_LIVES;
        }

        // Fallback for unknown reward types.
        return ScriptLocalization.QUEST_REWARD_NAME_3_GOLD;
    }

    public static string GetPrizeBoxRewardGoldName()
    {
        return ScriptLocalization.QUEST_REWARD_NAME_GOLD;
    }

    public static string GetPrizeBoxLifeGiftText()
    {
        return ScriptLocalization.PRIZE_BOX_LIFE_GIFT_TEXT;
    }


    public static string GetUpdateVersionMessageText()
    {
        return ScriptLocalization.UPDATE_VERSION_MESSAGE_BODY;
    }

    public static string GetUpdateVersionMessageDismissText()
    {
        return ScriptLocalization.UPDATE_VERSION_MESSAGE_DISMISS;
    }

    public static string GetUpdateVersionMessageUpdateText()
    {
        return ScriptLocalization.UPDATE_VERSION_MESSAGE_UPDATE;
    }
}
