/*
 * Turns the game's per-feature data objects into numbered analytics events. Each public Submit
 * method copies fields from one data object into a new AnalyticsCustomVariables bag. Every value
 * goes in with a name and a slot tag whose prefix matches the add call: int for Int64, char for
 * string, double for Float64. The method then passes the bag to InternalSubmitEvent with a fixed
 * event number from 110 to 123 and a traits field. No bag outlives its call, and the methods write
 * no shared state, so they can be called in any order.
 */
using SyleRex.TG.Mediator.Analytics;

namespace SyleRex.TG
{
    public static partial class TGAnalytics
    {
        /// <summary>
        /// Records one quest event. The argument is dereferenced on the first add call, so a null
        /// data object throws before any event is submitted; the same holds for every Submit method
        /// below.
        /// </summary>
        public static void SubmitQuest(QuestData data)
        {
            // A fresh bag per call keeps one event's variables out of the next; nothing here
            // clears or reuses a bag.
            var eventData = new AnalyticsCustomVariables();
            // The third argument is the slot tag. A given name keeps the same tag in every method
            // here: goldChange is int4 in all five events that send it.
            eventData.AddInt64Variable("goldChange", data.GoldChange, "int4");
            eventData.AddInt64Variable("cherryChange", data.CherryChange, "int8");
            // actionType is int24 in each of the eleven events that carry it, so readers can find
            // the action in the same slot across those events.
            eventData.AddInt64Variable("actionType", data.ActionType, "int24");
            // A tag number is not reserved for one meaning across events: int25 and int26 hold
            // questType and dailyChallengeLevel here, but SubmitTale puts lastLevel and
            // lastLevelVer in them. Read a tag together with the event number.
            eventData.AddInt64Variable("questType", data.QuestType, "int25");
            eventData.AddInt64Variable("dailyChallengeLevel", data.DailyChallengeLevel, "int26");
            // unlimitedLivesActive (int74), the three crb flags (int75, int76, int78), streakCount
            // (int73), buffActive (char40) and tempCurrencyBalance (char10) form a state group.
            // Every Submit method except SubmitContentDownloadPerformance sends it, so a new field
            // in that group has thirteen methods to update.
            eventData.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
            eventData.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
            eventData.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
            // The active-flag run skips int77 because that tag carries unlimitedLivesGrantedTime
            // further down.
            eventData.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
            eventData.AddInt64Variable("streakCount", data.StreakCount, "int73");
            // buffActive and tempCurrencyBalance go out as char-tagged strings in every event that
            // sends them, even where a related value such as tempCurrencyChange is sent as Int64.
            eventData.AddStringVariable("buffActive", data.BuffActive, "char40");
            eventData.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
            // Change tags use even numbers from int10 to int22. In SubmitLevelPassOffer each
            // matching balance takes the next odd number, for example igbArrowChange int10 and
            // igbArrowBalance int11, and goldChange int4 with goldBalance int5.
            eventData.AddInt64Variable("igbArrowChange", data.IgbArrowChange, "int10");
            eventData.AddInt64Variable("pgbMagicWandChange", data.PgbMagicWandChange, "int12");
            eventData.AddInt64Variable("pgb3MovesChange", data.Pgb3MovesChange, "int14");
            eventData.AddInt64Variable("pgbArrowVolleyChange", data.PgbArrowVolleyChange, "int16");
            // This name and igbSuperCharmChange in SubmitLimitedTimeShop and SubmitActivityReward
            // share tag int18. Likewise igbSuperVolleyChange and igbSuperArrowVolleyChange share
            // int22, so the slot follows the tag and not the name.
            eventData.AddInt64Variable("igbSuperCharmStarChange", data.IgbSuperCharmStarChange, "int18");
            eventData.AddInt64Variable("igbCharmBombChange", data.IgbCharmBombChange, "int20");
            eventData.AddInt64Variable("igbSuperVolleyChange", data.IgbSuperVolleyChange, "int22");
            eventData.AddInt64Variable("lifeChange", data.LifeChange, "int6");
            eventData.AddInt64Variable("scrollChange", data.ScrollChange, "int70");
            // Granted values pair with the active flags above: int77 with unlimited lives (int74),
            // int79 with color bomb (int75), int80 with line clear (int76) and int81 with
            // enchantment potion (int78).
            eventData.AddInt64Variable("unlimitedLivesGrantedTime", data.UnlimitedLivesGrantedTime, "int77");
            eventData.AddInt64Variable("crbColorBombGrantedCount", data.CrbColorBombGrantedCount, "int79");
            eventData.AddInt64Variable("crbLineClearGrantedCount", data.CrbLineClearGrantedCount, "int80");
            eventData.AddInt64Variable("crbEnchantmentPotionGrantedCount", data.CrbEnchantmentPotionGrantedCount,
                "int81");
            // The buff granted values go as strings in char38 and char39, unlike the Int64 granted
            // values just above.
            eventData.AddStringVariable("buffGrantedCount", data.BuffGrantedCount, "char38");
            eventData.AddStringVariable("buffGrantedTime", data.BuffGrantedTime, "char39");
            // char1 is also reused per event: here it holds questId, in SubmitFTUE featureType and
            // in SubmitFacebook firstName.
            eventData.AddStringVariable("questId", data.QuestId, "char1");
            // The progress counters occupy int32 to int36 in order, so a fourth goal-style counter
            // would not fit between them without renumbering.
            eventData.AddInt64Variable("questCompleted", data.QuestCompleted, "int32");
            eventData.AddInt64Variable("goalsCompleted", data.GoalsCompleted, "int33");
            eventData.AddInt64Variable("totalGoals", data.TotalGoals, "int34");
            eventData.AddInt64Variable("progressUnits", data.ProgressUnits, "int35");
            eventData.AddInt64Variable("totalUnits", data.TotalUnits, "int36");
            // questsViewed is added last but holds the low tag char2; the add order does not
            // follow tag order.
            eventData.AddStringVariable("questsViewed", data.QuestsViewed, "char2");

            // Event number 110 tells InternalSubmitEvent which event this bag belongs to. The
            // numbers run 110 to 123 in source order with no repeats, and questTraits is passed
            // alongside.
            InternalSubmitEvent(110, eventData, questTraits);
        }

        /// <summary>
        /// Sends the action, the permission value in int25, and the shared state group.
        /// </summary>
        public static void SubmitPushNotification(PushNotificationData data)
        {
            var eventData = new AnalyticsCustomVariables();
            eventData.AddInt64Variable("actionType", data.ActionType, "int24");
            eventData.AddInt64Variable("permissionGranted", data.PermissionGranted, "int25");
            eventData.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
            eventData.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
            eventData.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
            eventData.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
            eventData.AddInt64Variable("streakCount", data.StreakCount, "int73");
            eventData.AddStringVariable("buffActive", data.BuffActive, "char40");
            eventData.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");

            // Event number 111, with pushNotificationTraits.
            InternalSubmitEvent(111, eventData, pushNotificationTraits);
        }

        /// <summary>
        /// Besides the gift, request and login counters, this event copies firstName, lastName,
        /// email and gender (char1 to char4) into the bag as given. Nothing here trims, masks or
        /// checks them.
        /// </summary>
        public static void SubmitFacebook(FacebookData data)
        {
            var eventData = new AnalyticsCustomVariables();
            eventData.AddInt64Variable("actionType", data.ActionType, "int24");
            eventData.AddInt64Variable("giftType", data.GiftType, "int25");
            eventData.AddInt64Variable("giftSource", data.GiftSource, "int26");
            eventData.AddInt64Variable("requestType", data.RequestType, "int27");
            eventData.AddInt64Variable("requestSource", data.RequestSource, "int28");
            eventData.AddInt64Variable("requestsSentApp", data.RequestsSentApp, "int29");
            eventData.AddInt64Variable("loginSource", data.LoginSource, "int31");
            // fbId goes through the Int64 path in int32, so the data object must hold it as a
            // number, not a string.
            eventData.AddInt64Variable("fbId", data.FbId, "int32");
            eventData.AddStringVariable("firstName", data.FirstName, "char1");
            eventData.AddStringVariable("lastName", data.LastName, "char2");
            eventData.AddStringVariable("email", data.Email, "char3");
            // requestsSentNonApp (int30) is added after the string fields, far from
            // requestsSentApp (int29); look a slot up by its tag, not by its position in the
            // calls.
            eventData.AddInt64Variable("requestsSentNonApp", data.RequestsSentNonApp, "int30");
            eventData.AddInt64Variable("lifeChange", data.LifeChange, "int6");
            eventData.AddStringVariable("gender", data.Gender, "char4");
            eventData.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
            eventData.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
            eventData.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
            eventData.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
            eventData.AddInt64Variable("streakCount", data.StreakCount, "int73");
            eventData.AddStringVariable("buffActive", data.BuffActive, "char40");
            eventData.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");

            // Event number 112, with facebookTraits.
            InternalSubmitEvent(112, eventData, facebookTraits);
        }

        /// <summary>
        /// Sends one string identifier in char50, the highest char tag in this file, plus the
        /// shared state group.
        /// </summary>
        public static void SubmitAppUpgrade(AppUpgradeData data)
        {
            var eventData = new AnalyticsCustomVariables();
            eventData.AddStringVariable("cocosId", data.CocosId, "char50");
            eventData.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
            eventData.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
            eventData.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
            eventData.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
            eventData.AddInt64Variable("streakCount", data.StreakCount, "int73");
            eventData.AddStringVariable("buffActive", data.BuffActive, "char40");
            eventData.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");

            // Event number 113, with appUpgradeTraits.
            InternalSubmitEvent(113, eventData, appUpgradeTraits);
        }

        /// <summary>
        /// Sends scroll change, the action, the FTUE type and feature type, the level at which it
        /// happened, and the state group.
        /// </summary>
        public static void SubmitFTUE(FTUEData data)
        {
            var eventData = new AnalyticsCustomVariables();
            eventData.AddInt64Variable("scrollChange", data.ScrollChange, "int70");
            eventData.AddInt64Variable("actionType", data.ActionType, "int24");
            eventData.AddInt64Variable("ftueType", data.FtueType, "int25");
            eventData.AddStringVariable("featureType", data.FeatureType, "char1");
            eventData.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
            eventData.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
            eventData.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
            // levelAtFtue (int26) sits between the crb flags in call order; its slot depends only
            // on its tag.
            eventData.AddInt64Variable("levelAtFtue", data.LevelAtFtue, "int26");
            eventData.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
            eventData.AddInt64Variable("streakCount", data.StreakCount, "int73");
            eventData.AddStringVariable("buffActive", data.BuffActive, "char40");
            eventData.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");

            // Event number 114, with fTUETraits.
            InternalSubmitEvent(114, eventData, fTUETraits);
        }

        /// <summary>
        /// Sends the player's last-level context and tale, chapter, task group and task ids, plus
        /// load time and the state group.
        /// </summary>
        public static void SubmitTale(TaleData data)
        {
            var eventData = new AnalyticsCustomVariables();
            eventData.AddInt64Variable("scrollChange", data.ScrollChange, "int70");
            eventData.AddInt64Variable("actionType", data.ActionType, "int24");
            eventData.AddInt64Variable("lastLevel", data.LastLevel, "int25");
            eventData.AddInt64Variable("lastLevelVer", data.LastLevelVer, "int26");
            eventData.AddInt64Variable("gamesPlayedOnLastLevel", data.GamesPlayedOnLastLevel, "int28");
            // The last non-core event id is an Int64 in int29, while lastCoreGameEventId further
            // down is a string in char4. The two ids go through different add calls.
            eventData.AddInt64Variable("lastNonCoreGameEventId", data.LastNonCoreGameEventId, "int29");
            eventData.AddInt64Variable("lastLevelPassed", data.LastLevelPassed, "int32");
            eventData.AddInt64Variable("taleId", data.TaleId, "int33");
            eventData.AddInt64Variable("taskGroupId", data.TaskGroupId, "int35");
            eventData.AddInt64Variable("taskId", data.TaskId, "int36");
            eventData.AddInt64Variable("lastPathId", data.LastPathId, "int120");
            // loadTime uses the Float64 path with tag double49, the same tag SubmitTaleDownload
            // and SubmitContentDownloadPerformance use for downloadTime.
            eventData.AddFloat64Variable("loadTime", data.LoadTime, "double49");
            eventData.AddInt64Variable("chapterId", data.ChapterId, "int34");
            eventData.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
            eventData.AddStringVariable("lastCoreGameEventId", data.LastCoreGameEventId, "char4");
            eventData.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
            eventData.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
            eventData.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
            eventData.AddInt64Variable("streakCount", data.StreakCount, "int73");
            eventData.AddStringVariable("buffActive", data.BuffActive, "char40");
            eventData.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
            // tournamentSegmentId is char9 here and in SubmitLevelPassOffer, SubmitLeague and
            // SubmitShopView.
            eventData.AddStringVariable("tournamentSegmentId", data.TournamentSegmentId, "char9");

            // Event number 115, with taleTraits.
            InternalSubmitEvent(115, eventData, taleTraits);
        }

        /// <summary>
        /// Sends the tale id, download time as a double and the last level, alongside the state
        /// group.
        /// </summary>
        public static void SubmitTaleDownload(TaleDownloadData data)
        {
            var eventData = new AnalyticsCustomVariables();
            eventData.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
            eventData.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
            eventData.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
            eventData.AddInt64Variable("actionType", data.ActionType, "int24");
            eventData.AddInt64Variable("taleId", data.TaleId, "int33");
            eventData.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
            eventData.AddInt64Variable("streakCount", data.StreakCount, "int73");
            eventData.AddFloat64Variable("downloadTime", data.DownloadTime, "double49");
            eventData.AddStringVariable("buffActive", data.BuffActive, "char40");
            eventData.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
            // lastLevel keeps int25, as in SubmitTale, though it is added last here.
            eventData.AddInt64Variable("lastLevel", data.LastLevel, "int25");

            // Event number 116, with taleDownloadTraits.
            InternalSubmitEvent(116, eventData, taleDownloadTraits);
        }

        /// <summary>
        /// Sends both item changes and resulting balances for every currency and booster, next to
        /// the offer and level context. For example, gold goes out as int4 change and int5 balance.
        /// </summary>
        public static void SubmitLevelPassOffer(LevelPassOfferData data)
        {
            var eventData = new AnalyticsCustomVariables();
            eventData.AddInt64Variable("goldChange", data.GoldChange, "int4");
            eventData.AddInt64Variable("igbArrowChange", data.IgbArrowChange, "int10");
            eventData.AddInt64Variable("pgbMagicWandChange", data.PgbMagicWandChange, "int12");
            eventData.AddInt64Variable("pgb3MovesChange", data.Pgb3MovesChange, "int14");
            eventData.AddInt64Variable("pgbArrowVolleyChange", data.PgbArrowVolleyChange, "int16");
            eventData.AddInt64Variable("igbSuperCharmStarChange", data.IgbSuperCharmStarChange, "int18");
            eventData.AddInt64Variable("igbCharmBombChange", data.IgbCharmBombChange, "int20");
            eventData.AddInt64Variable("igbSuperVolleyChange", data.IgbSuperVolleyChange, "int22");
            eventData.AddInt64Variable("actionType", data.ActionType, "int24");
            eventData.AddInt64Variable("lastLevel", data.LastLevel, "int25");
            eventData.AddInt64Variable("lastLevelVer", data.LastLevelVer, "int26");
            eventData.AddInt64Variable("lastNonCoreGameEventId", data.LastNonCoreGameEventId, "int29");
            eventData.AddInt64Variable("lastLevelPassed", data.LastLevelPassed, "int32");
            eventData.AddInt64Variable("lastPathId", data.LastPathId, "int120");
            eventData.AddInt64Variable("cherryChange", data.CherryChange, "int8");
            eventData.AddInt64Variable("scrollChange", data.ScrollChange, "int70");
            eventData.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
            eventData.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
            eventData.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
            eventData.AddInt64Variable("lifeChange", data.LifeChange, "int6");
            eventData.AddInt64Variable("unlimitedLivesGrantedTime", data.UnlimitedLivesGrantedTime, "int77");
            eventData.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
            eventData.AddInt64Variable("crbColorBombGrantedCount", data.CrbColorBombGrantedCount, "int79");
            // The line break inside this call changes nothing: int81 is the enchantment potion
            // granted count, as in SubmitQuest.
            eventData.AddInt64Variable("crbEnchantmentPotionGrantedCount", data.CrbEnchantmentPotionGrantedCount,
                "int81");
            eventData.AddInt64Variable("crbLineClearGrantedCount", data.CrbLineClearGrantedCount, "int80");
            eventData.AddInt64Variable("streakCount", data.StreakCount, "int73");
            // completionStatus is int31, the slot SubmitFacebook uses for loginSource; the event
            // number separates the two.
            eventData.AddInt64Variable("completionStatus", data.CompletionStatus, "int31");
            // maxOfferCount, offerId and offerNumber take int33 to int35, while offerInfo goes as
            // a string in char5 below.
            eventData.AddInt64Variable("maxOfferCount", data.MaxOfferCount, "int33");
            eventData.AddInt64Variable("offerId", data.OfferId, "int34");
            eventData.AddInt64Variable("offerNumber", data.OfferNumber, "int35");
            eventData.AddStringVariable("lastCoreGameEventId", data.LastCoreGameEventId, "char4");
            eventData.AddStringVariable("offerInfo", data.OfferInfo, "char5");
            eventData.AddInt64Variable("gamesPlayedOnLastLevel", data.GamesPlayedOnLastLevel, "int28");
            // extraTournamentPointsEarned is sent as a string (char6), not as an Int64 count.
            eventData.AddStringVariable("extraTournamentPointsEarned", data.ExtraTournamentPointsEarned, "char6");
            // The balances start here: odd tags int5 to int23, then scrollBalance int71, each one
            // after its change tag.
            eventData.AddInt64Variable("goldBalance", data.GoldBalance, "int5");
            eventData.AddInt64Variable("lifeBalance", data.LifeBalance, "int7");
            eventData.AddInt64Variable("cherryBalance", data.CherryBalance, "int9");
            eventData.AddInt64Variable("igbArrowBalance", data.IgbArrowBalance, "int11");
            eventData.AddInt64Variable("pgbMagicWandBalance", data.PgbMagicWandBalance, "int13");
            eventData.AddInt64Variable("pgb3MovesBalance", data.Pgb3MovesBalance, "int15");
            eventData.AddInt64Variable("pgbArrowVolleyBalance", data.PgbArrowVolleyBalance, "int17");
            eventData.AddInt64Variable("igbSuperCharmStarBalance", data.IgbSuperCharmStarBalance, "int19");
            eventData.AddInt64Variable("igbCharmBombBalance", data.IgbCharmBombBalance, "int21");
            eventData.AddInt64Variable("igbSuperVolleyBalance", data.IgbSuperVolleyBalance, "int23");
            eventData.AddInt64Variable("scrollBalance", data.ScrollBalance, "int71");
            eventData.AddStringVariable("buffActive", data.BuffActive, "char40");
            eventData.AddStringVariable("buffGrantedTime", data.BuffGrantedTime, "char39");
            eventData.AddStringVariable("buffGrantedCount", data.BuffGrantedCount, "char38");
            // adNetwork goes through the Int64 path in int36.
            eventData.AddInt64Variable("adNetwork", data.AdNetwork, "int36");
            eventData.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
            // tempCurrencyChange is an Int64 in int83, while tempCurrencyBalance is a string in
            // char10; the two currency fields use different add calls.
            eventData.AddInt64Variable("tempCurrencyChange", data.TempCurrencyChange, "int83");
            eventData.AddInt64Variable("badgeEvent", data.BadgeEvent, "int30");
            eventData.AddStringVariable("tournamentSegmentId", data.TournamentSegmentId, "char9");

            // Event number 117, with levelPassOfferTraits.
            InternalSubmitEvent(117, eventData, levelPassOfferTraits);
        }

        /// <summary>
        /// The one event without the shared state group. It sends only content type, placement and
        /// two timings.
        /// </summary>
        public static void SubmitContentDownloadPerformance(ContentDownloadPerformanceData data)
        {
            var eventData = new AnalyticsCustomVariables();
            eventData.AddInt64Variable("contentType", data.ContentType, "int25");
            eventData.AddInt64Variable("contentPlacement", data.ContentPlacement, "int26");
            eventData.AddFloat64Variable("downloadTime", data.DownloadTime, "double49");
            // waitTime takes double48, one below downloadTime's double49, so both timings use the
            // Float64 path.
            eventData.AddFloat64Variable("waitTime", data.WaitTime, "double48");

            // Event number 118. This method passes null where every other method passes a traits
            // field.
            InternalSubmitEvent(118, eventData, null);
        }

        /// <summary>
        /// Sends offer type, tier, trade streak and temp currency fields, then item changes and the
        /// state group.
        /// </summary>
        public static void SubmitLimitedTimeShop(LimitedTimeShopData data)
        {
            var eventData = new AnalyticsCustomVariables();
            eventData.AddInt64Variable("actionType", data.ActionType, "int24");
            eventData.AddInt64Variable("offerType", data.OfferType, "int25");
            // gameEventId takes int29, the tag other events use for lastNonCoreGameEventId.
            eventData.AddInt64Variable("gameEventId", data.GameEventId, "int29");
            eventData.AddInt64Variable("tempCurrencyType", data.TempCurrencyType, "int32");
            eventData.AddInt64Variable("rewardType", data.RewardType, "int33");
            eventData.AddInt64Variable("offerTier", data.OfferTier, "int35");
            // tradeStreak is int36, separate from streakCount int73 further down.
            eventData.AddInt64Variable("tradeStreak", data.TradeStreak, "int36");
            eventData.AddInt64Variable("tempCurrencyChange", data.TempCurrencyChange, "int83");
            eventData.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
            eventData.AddInt64Variable("goldChange", data.GoldChange, "int4");
            eventData.AddInt64Variable("lifeChange", data.LifeChange, "int6");
            eventData.AddInt64Variable("cherryChange", data.CherryChange, "int8");
            eventData.AddInt64Variable("igbArrowChange", data.IgbArrowChange, "int10");
            eventData.AddInt64Variable("pgbMagicWandChange", data.PgbMagicWandChange, "int12");
            eventData.AddInt64Variable("pgb3MovesChange", data.Pgb3MovesChange, "int14");
            eventData.AddInt64Variable("pgbArrowVolleyChange", data.PgbArrowVolleyChange, "int16");
            eventData.AddInt64Variable("igbSuperCharmChange", data.IgbSuperCharmChange, "int18");
            eventData.AddInt64Variable("igbCharmBombChange", data.IgbCharmBombChange, "int20");
            eventData.AddInt64Variable("igbSuperArrowVolleyChange", data.IgbSuperArrowVolleyChange, "int22");
            eventData.AddInt64Variable("scrollChange", data.ScrollChange, "int70");
            eventData.AddInt64Variable("streakCount", data.StreakCount, "int73");
            eventData.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
            eventData.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
            eventData.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
            eventData.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
            eventData.AddStringVariable("buffActive", data.BuffActive, "char40");

            // Event number 119, with limitedTimeShopTraits.
            InternalSubmitEvent(119, eventData, limitedTimeShopTraits);
        }

        /// <summary>
        /// Sends league movement with previous league, level context, gold change and the state
        /// group.
        /// </summary>
        public static void SubmitLeague(LeagueData data)
        {
            var eventData = new AnalyticsCustomVariables();
            // leagueChange is int28 and previousLeague is int84 further down; int84 is the highest
            // int tag in this file apart from int120.
            eventData.AddInt64Variable("leagueChange", data.LeagueChange, "int28");
            eventData.AddInt64Variable("gameEventId", data.GameEventId, "int29");
            eventData.AddInt64Variable("lastLevelPassed", data.LastLevelPassed, "int32");
            eventData.AddInt64Variable("lastLevel", data.LastLevel, "int25");
            eventData.AddInt64Variable("lastLevelVer", data.LastLevelVer, "int26");
            eventData.AddInt64Variable("streakCount", data.StreakCount, "int73");
            eventData.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
            eventData.AddInt64Variable("lastPathId", data.LastPathId, "int120");
            eventData.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
            eventData.AddStringVariable("buffActive", data.BuffActive, "char40");
            eventData.AddStringVariable("tournamentSegmentId", data.TournamentSegmentId, "char9");
            eventData.AddInt64Variable("previousLeague", data.PreviousLeague, "int84");
            eventData.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
            eventData.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
            eventData.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
            // goldChange is added last yet keeps int4, matching the other events that send gold.
            eventData.AddInt64Variable("goldChange", data.GoldChange, "int4");

            // Event number 120, with leagueTraits.
            InternalSubmitEvent(120, eventData, leagueTraits);
        }

        /// <summary>
        /// Sends where a reward came from and the item changes it caused, plus the state group.
        /// </summary>
        public static void SubmitActivityReward(ActivityRewardData data)
        {
            var eventData = new AnalyticsCustomVariables();
            // rewardSource is int33 here and in SubmitRewardPreview.
            eventData.AddInt64Variable("rewardSource", data.RewardSource, "int33");
            eventData.AddInt64Variable("actionType", data.ActionType, "int24");
            eventData.AddInt64Variable("goldChange", data.GoldChange, "int4");
            eventData.AddInt64Variable("lifeChange", data.LifeChange, "int6");
            eventData.AddInt64Variable("cherryChange", data.CherryChange, "int8");
            eventData.AddInt64Variable("igbArrowChange", data.IgbArrowChange, "int10");
            eventData.AddInt64Variable("pgbMagicWandChange", data.PgbMagicWandChange, "int12");
            eventData.AddInt64Variable("pgb3MovesChange", data.Pgb3MovesChange, "int14");
            eventData.AddInt64Variable("pgbArrowVolleyChange", data.PgbArrowVolleyChange, "int16");
            eventData.AddInt64Variable("igbSuperCharmChange", data.IgbSuperCharmChange, "int18");
            eventData.AddInt64Variable("igbCharmBombChange", data.IgbCharmBombChange, "int20");
            eventData.AddInt64Variable("igbSuperArrowVolleyChange", data.IgbSuperArrowVolleyChange, "int22");
            // Two package ids travel together: salePackageId as Int64 in int34 and packageId as a
            // string in char41 at the end.
            eventData.AddInt64Variable("salePackageId", data.SalePackageId, "int34");
            eventData.AddInt64Variable("scrollChange", data.ScrollChange, "int70");
            eventData.AddInt64Variable("streakCount", data.StreakCount, "int73");
            eventData.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
            eventData.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
            eventData.AddStringVariable("buffActive", data.BuffActive, "char40");
            eventData.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
            eventData.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
            eventData.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
            eventData.AddStringVariable("packageId", data.PackageId, "char41");

            // Event number 121, with activityRewardTraits.
            InternalSubmitEvent(121, eventData, activityRewardTraits);
        }

        /// <summary>
        /// Sends the action, game event id and reward source, then the state group.
        /// </summary>
        public static void SubmitRewardPreview(RewardPreviewData data)
        {
            var eventData = new AnalyticsCustomVariables();
            eventData.AddInt64Variable("actionType", data.ActionType, "int24");
            eventData.AddInt64Variable("gameEventId", data.GameEventId, "int29");
            eventData.AddInt64Variable("rewardSource", data.RewardSource, "int33");
            eventData.AddInt64Variable("streakCount", data.StreakCount, "int73");
            eventData.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
            eventData.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
            eventData.AddStringVariable("buffActive", data.BuffActive, "char40");
            eventData.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
            eventData.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
            eventData.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");

            // Event number 122, with rewardPreviewTraits.
            InternalSubmitEvent(122, eventData, rewardPreviewTraits);
        }

        /// <summary>
        /// Sends shop context: level state, shop and sale package ids, offer fields, moves,
        /// per-target progress and booster use.
        /// </summary>
        public static void SubmitShopView(ShopViewData data)
        {
            var eventData = new AnalyticsCustomVariables();
            eventData.AddInt64Variable("lastLevel", data.LastLevel, "int25");
            eventData.AddInt64Variable("lastLevelVer", data.LastLevelVer, "int26");
            eventData.AddInt64Variable("lastNonCoreGameEventId", data.LastNonCoreGameEventId, "int29");
            eventData.AddInt64Variable("lastLevelPassed", data.LastLevelPassed, "int32");
            eventData.AddInt64Variable("gamesPlayedOnLastLevel", data.GamesPlayedOnLastLevel, "int28");
            eventData.AddInt64Variable("lastPathId", data.LastPathId, "int120");
            eventData.AddInt64Variable("actionType", data.ActionType, "int24");
            // shopType, salePackageId and salePackageTierId take int33 to int35, with surfacePoint
            // in int36.
            eventData.AddInt64Variable("shopType", data.ShopType, "int33");
            eventData.AddInt64Variable("salePackageId", data.SalePackageId, "int34");
            eventData.AddStringVariable("mutationId", data.MutationId, "char2");
            eventData.AddStringVariable("segmentId", data.SegmentId, "char3");
            eventData.AddInt64Variable("unlimitedLivesActive", data.UnlimitedLivesActive, "int74");
            eventData.AddInt64Variable("salePackageTierId", data.SalePackageTierId, "int35");
            eventData.AddInt64Variable("crbColorBombActive", data.CrbColorBombActive, "int75");
            eventData.AddInt64Variable("crbLineClearActive", data.CrbLineClearActive, "int76");
            eventData.AddInt64Variable("surfacePoint", data.SurfacePoint, "int36");
            eventData.AddInt64Variable("crbEnchantmentPotionActive", data.CrbEnchantmentPotionActive, "int78");
            eventData.AddInt64Variable("streakCount", data.StreakCount, "int73");
            eventData.AddStringVariable("buffActive", data.BuffActive, "char40");
            eventData.AddStringVariable("tempCurrencyBalance", data.TempCurrencyBalance, "char10");
            // cherryAvailable (int40) and areYouSure (int41) extend past the moves tags int38 and
            // int39.
            eventData.AddInt64Variable("cherryAvailable", data.CherryAvailable, "int40");
            eventData.AddStringVariable("offerType", data.OfferType, "char5");
            eventData.AddStringVariable("lastCoreGameEventId", data.LastCoreGameEventId, "char4");
            eventData.AddInt64Variable("areYouSure", data.AreYouSure, "int41");
            eventData.AddInt64Variable("movesTaken", data.MovesTaken, "int38");
            // The four targets use five blocks of four tags: goals int46-49, collected int50-53,
            // types int54-57, strength goals int58-61 and strength collected int62-65. Target n's
            // goal is int(45+n) and its collected count is int(49+n); for example,
            // target3Collected is int52.
            eventData.AddInt64Variable("target1Goal", data.Target1Goal, "int46");
            eventData.AddInt64Variable("target2Goal", data.Target2Goal, "int47");
            eventData.AddInt64Variable("target3Goal", data.Target3Goal, "int48");
            eventData.AddInt64Variable("target4Goal", data.Target4Goal, "int49");
            eventData.AddInt64Variable("target1Collected", data.Target1Collected, "int50");
            eventData.AddInt64Variable("target2Collected", data.Target2Collected, "int51");
            eventData.AddInt64Variable("target3Collected", data.Target3Collected, "int52");
            eventData.AddInt64Variable("target4Collected", data.Target4Collected, "int53");
            eventData.AddInt64Variable("target1Type", data.Target1Type, "int54");
            eventData.AddInt64Variable("target2Type", data.Target2Type, "int55");
            eventData.AddInt64Variable("target3Type", data.Target3Type, "int56");
            eventData.AddInt64Variable("target4Type", data.Target4Type, "int57");
            eventData.AddInt64Variable("target1StrengthGoal", data.Target1StrengthGoal, "int58");
            eventData.AddInt64Variable("target2StrengthGoal", data.Target2StrengthGoal, "int59");
            eventData.AddInt64Variable("target3StrengthGoal", data.Target3StrengthGoal, "int60");
            eventData.AddInt64Variable("target4StrengthGoal", data.Target4StrengthGoal, "int61");
            eventData.AddInt64Variable("target1StrengthCollected", data.Target1StrengthCollected, "int62");
            eventData.AddInt64Variable("target2StrengthCollected", data.Target2StrengthCollected, "int63");
            eventData.AddInt64Variable("target3StrengthCollected", data.Target3StrengthCollected, "int64");
            eventData.AddInt64Variable("target4StrengthCollected", data.Target4StrengthCollected, "int65");
            // pgbUsed and igbUsed take int68 and int69, just below the scroll tags int70 and
            // int71.
            eventData.AddInt64Variable("pgbUsed", data.PgbUsed, "int68");
            eventData.AddInt64Variable("igbUsed", data.IgbUsed, "int69");
            eventData.AddStringVariable("tournamentSegmentId", data.TournamentSegmentId, "char9");
            // movesRemaining is added last but holds int39, one above movesTaken's int38.
            eventData.AddInt64Variable("movesRemaining", data.MovesRemaining, "int39");

            // Event number 123, with shopViewTraits.
            InternalSubmitEvent(123, eventData, shopViewTraits);
        }
    }
}
