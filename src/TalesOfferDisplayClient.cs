/*
 * Offers a free scroll-reward banner when the level being played qualifies. OnLevelStarted records
 * two eligibility flags from TalesManager. When the display later requests offers, a banner is
 * built from the template if the global enabled setting allows it and either flag is set. The
 * resulting list, which may be empty, is then submitted. ParseConfig rebuilds the offer data on
 * Init and on each config update, so banners use the latest selected and sort-group values.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SyleRex.TG;
using SharedCore;
using Sirenix.OdinInspector;

public class TalesOfferDisplayClient : OfferDisplayClientBase
{
    /// <summary>
    /// Replaced whole on each ParseConfig rather than changed in place.
    /// </summary>
    private LevelPassOfferDisplayClient.OfferData offerData;

    private const string rewardsKey = "features.level_rewards";
    private const string rootNodeKey = "features.level_rewards.tales";
    private const string selectedKey = "selected";
    private const string sortGroupKey = "sort_group";
    private const string enabledKey = "enabled";

    private bool _playingMainPathLevelEligibleForScroll;
    private bool _playingRoyalTournaentLevelEligibleForScroll;

    public TalesOfferDisplayClient(OfferDisplayClientDataBase data) : base(data)
    {
    }

    /// <summary>
    /// Is an as-cast, so it is null unless the client data is TalesOfferDisplayClientData.
    /// </summary>
    private TalesOfferDisplayClientData displayData => clientData as TalesOfferDisplayClientData;
    /// <summary>
    /// Missing keys fall back: enabled to true, selected to false, sort group to -1. With no tales
    /// node, the banner is unselected and sorts in group -1.
    /// </summary>
    private bool globalEnabled => TGConfig.TryGetBool(rewardsKey + "." + enabledKey, out bool value) ? value : true;
    private bool isSelectedByDefault => TGConfig.TryGetBool(rootNodeKey + "." + selectedKey, out bool value) ? value : false;
    private int sortGroup => TGConfig.TryGetInt(rootNodeKey + "." + sortGroupKey, out int value) ? value : -1;

    protected override void AddListeners()
    {
        base.AddListeners();
        Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, OnLevelStarted);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, OnLevelStarted);
    }

    private void OnLevelStarted()
    {
        _playingMainPathLevelEligibleForScroll = TalesManager.Instance.PlayingMaxLevelEligibleForScroll();
        _playingRoyalTournaentLevelEligibleForScroll = TalesManager.Instance.PlayingRoyalTournamentLevelEligibleForScroll();
    }

    protected override void OnOffersRequestedForDisplay(OfferDisplay display)
    {
        base.OnOffersRequestedForDisplay(display);

        // The base call has already stored the display, so turning this off only stops submission.
        if (!globalEnabled)
            return;

        List<BannerBase> offers = new List<BannerBase>();

        if (CanAddScrollOffer())
        {
            RewardOfferBanner scrollOffer = CreateScrollOfferDisplay();
            offers.Add(scrollOffer);
        }

        // An empty list is still submitted and registers nothing.
        SubmitOffersForDisplay(offers);
    }

    private bool CanAddScrollOffer()
    {
        return _playingMainPathLevelEligibleForScroll || _playingRoyalTournaentLevelEligibleForScroll;
    }

    private RewardOfferBanner CreateScrollOfferDisplay()
    {
        GameObject offerObject = ContentAssistant.main.LoadAndInstantiateResource(clientData.OfferBannerTemplate);
        RewardOfferBanner rewardOffer = offerObject.GetComponent<RewardOfferBanner>();
        rewardOffer.PopulateOfferData(displayData, offerData, null);
        // The cost is a quantity of 0 of type free_level_reward, so no cost icon is shown.
        rewardOffer.CostIcon.gameObject.SetActive(false);
        return rewardOffer;
    }

    protected override void ParseConfig()
    {
        offerData = new LevelPassOfferDisplayClient.OfferData();
        offerData.Reward = new List<RewardData>();
        offerData.Reward.Add(new RewardData { Amount = 0, Type = RewardType.scrolls });
        offerData.Cost = new LevelPassOfferDisplayClient.OfferData.CostData {
            Quantity = 0,
            Type = LevelPassOfferDisplayClient.OfferData.CostType.free_level_reward.ToString()
        };
        offerData.IsSelectedByDefault = isSelectedByDefault;
        offerData.SortGroup = sortGroup;
        offerData.Label = new LevelPassOfferDisplayClient.OfferData.LabelData();

        // The name key comes from the Tales data asset set in the inspector.
        offerData.OfferNameLoc = displayData.ScrollRewardLocKey;
    }
}
