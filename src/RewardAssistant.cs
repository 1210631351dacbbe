/*
 * Grants rewards, charges for them, shows them on screen and keeps them in a saved restore store.
 * Reward lists are sorted by GetRewardSortPriority before display. The chest flow dims the screen,
 * waits for PrizeBoxDialog to close, then shows GenericRewardDialog as an overlay and waits again
 * before calling back. GrantReward routes each RewardData by type to ApiManager balances, boosts,
 * buff broadcasts or other assistants, then drops any restore entry under its key and saves. Lists
 * can be stored by key in ApiManager.Instance.ScheduledRewards, and on Start, once ApiManager is
 * initialised, every stored entry is granted and the store is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using I2.Loc;
using SyleRex.TG.Core;
using SharedCore;
using Sirenix.OdinInspector;
using UnityEngine;
using static LevelPassOfferDisplayClient.OfferData;

    /// <summary>
    /// A MonoService, reached elsewhere through MonoService&lt;RewardAssistant&gt;.Instance in the
    /// same way this class reaches BuffAssistant and SuperStormAssistant.
    /// </summary>
    public class RewardAssistant : MonoService<RewardAssistant>
    {
        /// <summary>
        /// This class only forwards the moment unchanged to GenericRewardDialog.Show; what each
        /// value does is decided there.
        /// </summary>
        public enum RewardMoment
        {
            RewardOnScreenShow,
            RewardOnButtonClick,
            DontReward
        }

        /// <summary>
        /// Holds only the three chest visuals; the RunChestRewardFlow overloads fall back to
        /// PrizeBoxChestBronze for any visual that is missing here.
        /// </summary>
        public static Dictionary<RewardVisual, PrizeBoxType> RewardVisualToPrizeBoxType = new Dictionary<RewardVisual, PrizeBoxType>
        {
            {RewardVisual.bronze_chest, PrizeBoxType.PrizeBoxChestBronze},
            {RewardVisual.silver_chest, PrizeBoxType.PrizeBoxChestSilver},
            {RewardVisual.gold_chest, PrizeBoxType.PrizeBoxChestGold},
        };

        /// <summary>
        /// Text pieces used by GetItemDescriptionForReward; setting one to empty makes that method
        /// leave it out.
        /// </summary>
        [HeaderAttribute("SpecialCases")]
        [SpaceAttribute]
        public string PostfixTimeBasedRewardMinutes = "m";
        public string PostfixTimeBasedRewardHours = "h";
        public string AmountPrefix = "x";

        /// <summary>
        /// Logs the type and object name, then runs the base service setup.
        /// </summary>
        protected override void Awake()
        {
            Log.Message("AWAKE FROM THE DEEP!  " + GetType() + "  " + name);
            base.Awake();
        }

        /// <summary>
        /// Unity runs Start as a coroutine here, which polls each frame until ApiManager exists and
        /// IsInit is true, because RestoreRewards reads ApiManager.Instance.ScheduledRewards.
        /// </summary>
        protected IEnumerator Start()
        {
            yield return new WaitUntil(()=>ApiManager.Instance && ApiManager.IsInit);
            RestoreRewards();
        }

        /// <summary>
        /// Returns as soon as the dialog is opened; onClosed goes straight to the dialog, and no
        /// darkener is shown, unlike the coroutine version below.
        /// </summary>
        public void ShowRewardScreen(List<RewardData> rewards, RewardMoment rewardMoment = RewardMoment.RewardOnButtonClick, System.Action onClosed = null, bool isOverlay = false)
        {
            rewards = SortRewardList(rewards);
            GenericRewardDialog.Show(rewards, rewardMoment, isOverlay, onClosed);
        }

        /// <summary>
        /// The list is sorted here and again inside the routine; a second sort does not change the
        /// order, because OrderBy is stable.
        /// </summary>
        public void DoShowRewardScreen(List<RewardData> rewards, RewardMoment rewardMoment = RewardMoment.RewardOnButtonClick, System.Action onFinished = null, bool isOverlay = false)
        {
            rewards = SortRewardList(rewards);
            StartCoroutine(DoShowRewardScreenRoutine(rewards, rewardMoment, onFinished, isOverlay));
        }

        /// <summary>
        /// Shows the darkener only for overlays, and hides it only after the dialog's close
        /// callback has set the flag that WaitUntil polls each frame, so onFinished runs after the
        /// screen is gone.
        /// </summary>
        IEnumerator DoShowRewardScreenRoutine(List<RewardData> rewards, RewardMoment rewardMoment = RewardMoment.RewardOnButtonClick, System.Action onFinished = null, bool isOverlay = false)
        {
            if(isOverlay) DarkenerUI.Show();
            rewards = SortRewardList(rewards);
            SharedCore.ObservableValue<bool> closed = new SharedCore.ObservableValue<bool>(false);
            GenericRewardDialog.Show(rewards, rewardMoment, isOverlay, ()=>closed.Value=true);
            yield return new WaitUntil(()=>closed.Value);
            if(isOverlay) DarkenerUI.Hide();
            onFinished?.Invoke();
        }

        /// <summary>
        /// For example, a pack whose Visual is silver_chest opens PrizeBoxChestSilver, and any
        /// visual outside the map opens the bronze box.
        /// </summary>
        public void RunChestRewardFlow(RewardPack reward, RewardMoment rewardMoment = RewardMoment.RewardOnButtonClick, bool isOverlay = true, System.Action onFinished = null)
        {
            PrizeBoxType type = PrizeBoxType.PrizeBoxChestBronze;
            if (RewardVisualToPrizeBoxType.ContainsKey(reward.Visual))
                type = RewardVisualToPrizeBoxType[reward.Visual];
            RunChestRewardFlow(type, reward.Rewards, rewardMoment, isOverlay, onFinished);
        }

        public void RunChestRewardFlow(PrizeBoxType prizeBox, List<RewardData> rewards, RewardMoment rewardMoment = RewardMoment.RewardOnButtonClick, bool isOverlay = true, System.Action onFinished = null)
        {
            rewards = SortRewardList(rewards);
            StartCoroutine(DoRunChestRewardFlow(prizeBox, rewards, rewardMoment, isOverlay, onFinished));
        }

        public void RunChestRewardFlow(RewardVisual visual, List<RewardData> rewards, RewardMoment rewardMoment = RewardMoment.RewardOnButtonClick, bool isOverlay = true, System.Action onFinished = null)
        {
            rewards = SortRewardList(rewards);
            PrizeBoxType prizeBox = PrizeBoxType.PrizeBoxChestBronze;
            if (RewardVisualToPrizeBoxType.ContainsKey(visual))
                prizeBox = RewardVisualToPrizeBoxType[visual];
            StartCoroutine(DoRunChestRewardFlow(prizeBox, rewards, rewardMoment, isOverlay, onFinished));
        }

        /// <summary>
        /// The darkener is shown whatever isOverlay is; isOverlay only goes to PrizeBoxDialog,
        /// while the reward screen that follows is always shown as an overlay. The darkener stays
        /// up through both dialogs and is hidden just before onFinished.
        /// </summary>
        IEnumerator DoRunChestRewardFlow(PrizeBoxType prizeBox, List<RewardData> rewards, RewardMoment rewardMoment = RewardMoment.RewardOnButtonClick, bool isOverlay = true, System.Action onFinished = null)
        {
            DarkenerUI.Show();
            rewards = SortRewardList(rewards);
            SharedCore.ObservableValue<bool> closed = new SharedCore.ObservableValue<bool>(false);
            PrizeBoxDialog.Show(prizeBox, isOverlay, ()=>closed.Value=true);
            yield return new WaitUntil(()=>closed.Value);
            SharedCore.ObservableValue<bool> rewardScreenClosed = new SharedCore.ObservableValue<bool>(false);
            ShowRewardScreen(rewards, rewardMoment, ()=>rewardScreenClosed.Value=true, true);
            yield return new WaitUntil(()=>rewardScreenClosed.Value);
            DarkenerUI.Hide();
            onFinished?.Invoke();
        }

        /// <summary>
        /// Returns a new sorted list and leaves the caller's list in its original order; a null
        /// list makes OrderBy throw ArgumentNullException.
        /// </summary>
        public List<RewardData> SortRewardList(List<RewardData> rewards)
        {
            rewards = rewards.OrderBy(it=>GetRewardSortPriority(it.Type)).ToList();
            return rewards;
        }

        /// <summary>
        /// Lower numbers come first: gold, then the color bomb, then every other type at 50, with
        /// unlimited lives last. Types with the same priority keep their input order.
        /// </summary>
        public int GetRewardSortPriority(RewardType type)
        {
            switch (type)
            {
                case RewardType.gold:
                    return 0;
                case RewardType.crb_color_bomb:
                    return 1;
                case RewardType.unlimited_lives:
                    return  100;
                default:
                    return 50;
            }
        }

        /// <summary>
        /// Time-based amounts are minutes: 45 gives "45m", and 90 gives "1h" because the integer
        /// division drops the remaining 30 minutes. Other types give, for example, "x3", with a
        /// space and the translated suffix added when a key is given.
        /// </summary>
        public string GetItemDescriptionForReward(RewardType type, int amount, string SuffixLocalizationKey = "")
        {
            var sb = new StringBuilder();
            if(RewardData.IsTimeBasedReward(type))
            {
                if(amount<60)
                {
                    sb.Append(amount);
                    if(!string.IsNullOrEmpty(PostfixTimeBasedRewardMinutes)) sb.Append(PostfixTimeBasedRewardMinutes);
                }
                else
                {
                    int hours = amount/60;
                    sb.Append(hours);
                    if(!string.IsNullOrEmpty(PostfixTimeBasedRewardHours)) sb.Append(PostfixTimeBasedRewardHours);
                }
            }
            else
            {
                if(!string.IsNullOrEmpty(AmountPrefix)) sb.Append(AmountPrefix);
                if(RewardData.IsInstantBuff(type))
                {
                    float rez;
                    // For instant buffs, the shown number comes from BuffAssistant's original
                    // buffable value when one is found, truncated by the int cast (2.5 becomes 2);
                    // otherwise the passed amount is kept.
                    if(MonoService<BuffAssistant>.Instance.TryGetOriginalBuffableValue(type,out rez))
                        amount = (int)rez;
                }
                sb.Append(amount);
                if(!string.IsNullOrEmpty(SuffixLocalizationKey)){ sb.Append(" ");sb.Append(LocalizationManager.GetTermTranslation(SuffixLocalizationKey));}
            }
            return sb.ToString();
        }

        /// <summary>
        /// A null reward only logs and returns, with no save and no counter refresh. Every other
        /// path, including types that grant nothing, still clears the restore entry, optionally
        /// saves and refreshes the counters.
        /// </summary>
        public void GrantReward(RewardData reward, bool isSaveToProfile = true)
        {
            if(reward==null)
            {
                Debug.LogError($"Reward is null. ");
                return;
            }
            int amount = reward.Amount;
            switch (reward.Type)
            {
                case RewardType.gold:
                    AddGold(amount);
                    break;
                case RewardType.cherry:
                    AddCherries(amount);
                    break;
                case RewardType.scrolls:
                    AddScrolls(amount);
                    break;
                case RewardType.life:
                    AddLifes(amount);
                    break;
                case RewardType.unlimited_lives:
                    AddUnlimitedLives(amount);
                    break;
                case RewardType.crown:
                    AddCrowns(amount);
                    break;
                case RewardType.pgb_arrow_volley:
                    {
                        string boostID = Boost.GetID(Boost.Type.PGBArrowVolley);
                        AddBoost(boostID, amount);
                        break;
                    }
                case RewardType.pgb_3moves:
                    {
                        string boostID = Boost.GetID(Boost.Type.PGB3Moves);
                        AddBoost(boostID, amount);
                        break;
                    }
                case RewardType.pgb_magic_wand:
                    {
                        string boostID = Boost.GetID(Boost.Type.PGBMagicWand);
                        AddBoost(boostID, amount);
                        break;
                    }
                case RewardType.igb_arrow:
                    {
                        string boostID = Boost.GetID(Boost.Type.IGBArrow);
                        AddBoost(boostID, amount);
                        break;
                    }
                case RewardType.igb_super_volley:
                    {
                        string boostID = Boost.GetID(Boost.Type.IGBSuperVolley);
                        AddBoost(boostID, amount);
                        break;
                    }
                case RewardType.igb_charm_bomb:
                    {
                        string boostID = Boost.GetID(Boost.Type.IGBCharmBomb);
                        AddBoost(boostID, amount);
                        break;
                    }
                case RewardType.igb_super_charm_star:
                    {
                        string boostID = Boost.GetID(Boost.Type.IGBSuperCharmStar);
                        AddBoost(boostID, amount);
                        break;
                    }
                // The three crb types each add exactly one ID to Boost.CRBBag, whatever
                // reward.Amount says.
                case RewardType.crb_color_bomb:
                    {
                        AddCRB(Boost.Type.CRBColorBomb);
                        break;
                    }
                case RewardType.crb_line_clear:
                {
                    AddCRB(Boost.Type.CRBLineClear);
                    break;
                }
                case RewardType.crb_enchantment_potion:
                {
                    AddCRB(Boost.Type.CRBEnchantmentPotion);
                    break;
                }
                // Every instant and duration buff type goes through the same broadcast; telling
                // them apart is left to the listeners.
                case RewardType.crowns_multiplier_instant:
                case RewardType.crowns_multiplier_duration:
                case RewardType.moves_additive_instant:
                case RewardType.moves_additive_duration:
                case RewardType.badge_multiplier_instant:
                case RewardType.badge_multiplier_duration:
                case RewardType.scrolls_multiplier_instant:
                case RewardType.scrolls_multiplier_duration:
                case RewardType.stars_multiplier_instant:
                case RewardType.stars_multiplier_duration:
                case RewardType.cb_multiplier_instant:
                case RewardType.cb_multiplier_duration:
                case RewardType.mm_multiplier_instant:
                case RewardType.mm_multiplier_duration:
                    {
                        AddBuff(reward);
                        break;
                    }
                case RewardType.superstorm_unlock:
                    MonoService<SuperStormAssistant>.Instance.RewardSuperStormUnlock();
                    break;
                case RewardType.superstorm_charge:
                    MonoService<SuperStormAssistant>.Instance.GrantCharges(reward);
                    break;
                case RewardType.superstorm_lightning_bolt_upgrade:
                    MonoService<SuperStormAssistant>.Instance.RewardLightningBoltTarget(reward);
                    break;
                case RewardType.superstorm_thunder_enchant_upgrade:
                    MonoService<SuperStormAssistant>.Instance.RewardThunderEnchantTarget(reward);
                    break;
                case RewardType.superstorm_reduce_charge_threshold:
                    MonoService<SuperStormAssistant>.Instance.RewardReduceChargeThreshold(reward);
                    break;
                case RewardType.claude_style:
                    MonoService<StylesAssistant>.Instance.RewardStyle(reward.Id);
                    break;
                case RewardType.claude_emote:
                    MonoService<EmoteAssistant>.Instance.RewardEmote(reward.Id);
                    break;
                case RewardType.TOTAL:
                    {
                        Debug.LogError("Can't grant reward of type RewardType.TOTAL, please check you setup as it is not a rewardable type");
                        break;
                    }
                default:
                    break;
            }
            // The restore key is the reward object's hash code as a string; when no entry exists
            // under that key, nothing is removed and nothing is saved.
            UnscheduleRewardRestore(reward.GetHashCode().ToString());
            if(isSaveToProfile)
                ApiManager.Instance.SaveLocal();
            // Runs even when isSaveToProfile is false, so the counters can show values that are
            // not yet saved.
            ItemCounter.RefreshAll();
        }

        /// <summary>
        /// The stored value is a list, so this calls the list overload, which grants and saves; the
        /// key is then removed here and the store is saved again.
        /// </summary>
        public void GrantScheduledReward(string key)
        {
            if (ApiManager.HasInstance() && ApiManager.Instance.ScheduledRewards.ContainsKey(key))
            {
                GrantReward(ApiManager.Instance.ScheduledRewards[key]);
                UnscheduleRewardRestore(key);
            }
        }

        /// <summary>
        /// Only charges the price: gold and cherry are deducted when the balance covers it, and
        /// false is returned with no change when it does not. Free, video and any other cost type
        /// succeed without a charge. No reward is granted here, and a save happens even on the free
        /// path.
        /// </summary>
        public bool BuyReward(int price, LevelPassOfferDisplayClient.OfferData.CostType currencyType, IEnumerable<RewardData> rewards, bool isSaveToProfile = true)
        {
            switch (currencyType)
            {
                case LevelPassOfferDisplayClient.OfferData.CostType.free:
                    break;
                case LevelPassOfferDisplayClient.OfferData.CostType.gold:
                    if (ApiManager.Instance.CurrencyBalance - price < 0)
                    {
                        Debug.LogError("Trying to buy rewards, but have no enought CurrencyBalance");
                        return false;
                    }
                    ApiManager.Instance.CurrencyBalance -= price;
                    break;
                case LevelPassOfferDisplayClient.OfferData.CostType.cherry:
                    if (ApiManager.Instance.CherryBalance - price < 0)
                    {
                        Debug.LogError("Trying to buy rewards, but have no enought CherryBalance");
                        return false;
                    }
                    ApiManager.Instance.CherryBalance -= price;
                    break;
                case LevelPassOfferDisplayClient.OfferData.CostType.video:
                    break;
                default:
                    break;
            }
            if(isSaveToProfile)
             ApiManager.Instance.SaveLocal();
            return true;
        }

        /// <summary>
        /// The same checks as BuyReward, without paying: only gold and cherry cost anything, and a
        /// price equal to the balance is enough.
        /// </summary>
        public bool IsEnougthCurrencyToBuy(int price, LevelPassOfferDisplayClient.OfferData.CostType currencyType)
        {
            switch (currencyType)
            {
                case LevelPassOfferDisplayClient.OfferData.CostType.gold:
                    return ApiManager.Instance.CurrencyBalance - price >= 0;
                case LevelPassOfferDisplayClient.OfferData.CostType.cherry:
                    return ApiManager.Instance.CherryBalance - price >= 0;
                default:
                    return true;
            }
        }

        /// <summary>
        /// The list overload already saves when isSaveToProfile is true, so this method saves again
        /// after refreshing the counters.
        /// </summary>
        public void GrantRewards(IEnumerable<RewardData> rewards, bool isSaveToProfile = true, bool isRefreshCounters = true)
        {
            GrantReward(rewards);
            if (isRefreshCounters)
            ItemCounter.RefreshAll();
            if (isSaveToProfile)
             ApiManager.Instance.SaveLocal();
        }

        /// <summary>
        /// Each reward is granted with saving off, so the profile is written at most once at the
        /// end; each single grant still refreshes the counters and tries to clear its own restore
        /// key.
        /// </summary>
        public void GrantReward(IEnumerable<RewardData> rewards,  bool isSaveToProfile = true)
        {
            if(rewards == null)
            {
                Debug.LogError("GrantReward rewards parameter is null. Exit.");
                return;
            }
            foreach(var reward in rewards)
            {
                GrantReward(reward, false);
            }
            // Tries to clear a restore entry keyed by this enumerable's hash code string.
            UnscheduleRewardRestore(rewards.GetHashCode().ToString());
            if(isSaveToProfile)
             ApiManager.Instance.SaveLocal();
        }

        /// <summary>
        /// Crowns go to the first active RoyalTournamentEvent; when there is none, the amount is
        /// dropped after an error is logged.
        /// </summary>
        private void AddCrowns(int amount)
        {
            RoyalTournamentEvent rtEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.RoyalTournamentEvent) as RoyalTournamentEvent;
            if(rtEvent==null)
            {
                Debug.LogError("There is no Toyal Tournaments now, but you trying to grand crown,");
                return;
            }
            rtEvent.GrantCrown(amount);
        }

        private void AddCherries(int amount)
        {
            ApiManager.Instance.CherryBalance += amount;
        }

        private void AddGold(int amount)
        {
            ApiManager.Instance.CurrencyBalance += amount;
        }

        private void AddScrolls(int amount)
        {
            ApiManager.Instance.ScrollBalance += amount;
        }

        /// <summary>
        /// The code treats GainLife's return as the number of lives that fit. For example, granting
        /// 5 lives when 2 fit sends 3 to UserData.BonusLivesForMessenger, and nothing extra is
        /// added when all of them fit.
        /// </summary>
        private void AddLifes(int amount)
        {
            int freeSlots =  ApiManager.Instance.GainLife(amount);
            int overflow = amount - freeSlots;
            if(overflow > 0 && ApiManager.Instance != null && ApiManager.Instance.UserData != null)
            {
                ApiManager.Instance.UserData.BonusLivesForMessenger += overflow;
            }
        }

        /// <summary>
        /// The amount is passed on as minutes, which matches how GetItemDescriptionForReward
        /// formats time-based rewards.
        /// </summary>
        private void AddUnlimitedLives(int minutes)
        {
            ApiManager.Instance.AddUnlimitedLivesTime(minutes);
        }

        private void AddBoost(string BoostString, int amount)
        {
            ApiManager.Instance.IncreaseItemQuantity(BoostString, amount);
        }

        private void AddCRB(Boost.Type type)
        {
            string boostID = Boost.GetID(type);
            Boost.CRBBag.Add(boostID);
        }

        /// <summary>
        /// The buff is applied by whatever listens to "BuffEvents.OnBuffReceived"; the int amount
        /// is sent as a float.
        /// </summary>
        private void AddBuff(RewardData reward)
        {
            Messenger.Broadcast<RewardType, float>("BuffEvents.OnBuffReceived", reward.Type, reward.Amount);
        }

        /// <summary>
        /// Returns false rather than throwing when ApiManager is missing or the store is null.
        /// </summary>
        public bool IsRestoreScheduled(string key)
        {
            return ApiManager.Instance && ApiManager.Instance.ScheduledRewards != null && ApiManager.Instance.ScheduledRewards.ContainsKey(key);
        }

        /// <summary>
        /// Replaces any list already under the key. Null rewards or an empty key are ignored with
        /// no save.
        /// </summary>
        public void OverwriteScheduledRewardsRestore(List<RewardData> rewards, string rewardRestoreKey)
        {
            if (rewards != null && !string.IsNullOrEmpty(rewardRestoreKey))
            {
                ApiManager.Instance.ScheduledRewards[rewardRestoreKey] = rewards;
                ApiManager.Instance.SaveLocal();
                Debug.LogFormat("<color=blue> Event restore sceduled </color>");
            }
        }

        /// <summary>
        /// Creates an empty entry for a new key before adding to it, so calls with the same key add
        /// to one entry instead of replacing it.
        /// </summary>
        public void AddScheduledRewardsRestore(List<RewardData> rewards, string rewardRestoreKey)
        {
            if (rewards != null && !string.IsNullOrEmpty(rewardRestoreKey))
            {
                if (!ApiManager.Instance.ScheduledRewards.ContainsKey(rewardRestoreKey)) ApiManager.Instance.ScheduledRewards.Add(rewardRestoreKey, new List<RewardData>());
                ApiManager.Instance.ScheduledRewards[rewardRestoreKey].Add(rewards);
                ApiManager.Instance.SaveLocal();
                Debug.LogFormat("<color=blue> Event restore added </color>");
            }
        }

        /// <summary>
        /// Saves only when an entry was actually removed.
        /// </summary>
        public void UnscheduleRewardRestore(string rewardRestoreKey)
        {
            if (IsRestoreScheduled(rewardRestoreKey))
            {
                ApiManager.Instance.ScheduledRewards.Remove(rewardRestoreKey);
                ApiManager.Instance.SaveLocal();
                Debug.LogFormat("<color=green> Unscedule </color>");
            }
        }

        /// <summary>
        /// Each stored list is granted without its own save; the store is then cleared and saved
        /// once, so the same rewards are not granted again on the next start.
        /// </summary>
        public void RestoreRewards()
        {
            Debug.LogFormat("<color=green> RestoreRewards </color>");
            if (ApiManager.Instance.ScheduledRewards.Any())
            {
                foreach(var reward in ApiManager.Instance.ScheduledRewards)
                {
                    GrantReward(reward.Value, isSaveToProfile: false);
                    Debug.LogFormat($"<color=blue> Reward restored. Rewards: {reward.Value} Key: {reward.Key} </color>");
                }
                ApiManager.Instance.ScheduledRewards.Clear();
                ApiManager.Instance.SaveLocal();
                ItemCounter.RefreshAll();
            }
        }
    }
