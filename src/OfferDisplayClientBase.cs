/*
 * Base for clients that supply banners to an OfferDisplay. The constructor subscribes through
 * Messenger to the request event named in the client data and to two config-update events. A
 * request stores the OfferDisplay, while Init and every config update call the subclass's
 * ParseConfig. Subclasses register banners through the two Submit methods, which need a display
 * already received from a request.
 */
using System.Collections.Generic;
using UnityEngine;
using SharedCore;

public abstract class OfferDisplayClientBase
{
    protected OfferDisplayClientDataBase clientData;

    private OfferDisplay offerDisplay;

    protected OfferDisplayClientBase(OfferDisplayClientDataBase data)
    {
        this.clientData = data;
        // AddListeners is virtual and is called from the base constructor, so an override runs
        // before the subclass constructor body.
        AddListeners();
    }

    protected virtual void AddListeners()
    {
        if (clientData == null) {
            Debug.LogError("AddListeners() RequestOffersForDisplay, clientData is NULL, can't add listener :(");
        } else if (string.IsNullOrEmpty(clientData.RequestOffersForDisplay)) { 
            Debug.LogError("AddListeners() RequestOffersForDisplay, clientData.RequestOffersForDisplay string is NULL or EMPTY, can't add listener :(");
        } else {
            // Added only when the data names an event. The config listeners below are added in
            // every case.
            Messenger.AddListener<OfferDisplay>(clientData.RequestOffersForDisplay, OnOffersRequestedForDisplay);
        }

        Messenger.AddListener("ApiManager.OnConfigUpdated", OnConfigUpdated);
        Messenger.AddListener("ApiManager.OnConfigMutationsUpdated", OnConfigUpdated);
    }

    protected virtual void RemoveListeners()
    {
        Messenger.RemoveListener<OfferDisplay>(clientData.RequestOffersForDisplay, OnOffersRequestedForDisplay);
        Messenger.RemoveListener("ApiManager.OnConfigUpdated", OnConfigUpdated);
        Messenger.RemoveListener("ApiManager.OnConfigMutationsUpdated", OnConfigUpdated);
    }

    protected virtual void OnOffersRequestedForDisplay(OfferDisplay display)
    {
        offerDisplay = display;
    }

    ~OfferDisplayClientBase()
    {
        RemoveListeners();
    }

    public virtual void Init()
    {
        ParseConfig();
    }

    protected virtual void OnConfigUpdated()
    {
        ParseConfig();
    }

    protected abstract void ParseConfig();

    public List<BannerBase> GetRegisteredBannerList()
    {
        return offerDisplay.GetRegisteredBanners();
    }

    protected void SubmitOffersForDisplay(List<BannerBase> offers)
    {
        // offerDisplay stays null until the first request event arrives, so submissions made
        // before then are logged and dropped.
        if (offerDisplay == null) {
            Debug.LogError("OfferDisplay is null, can't submit banners for display");
            return;
        }

        foreach (BannerBase banner in offers)
        {
            offerDisplay.RegisterBannerDisplay(banner);
        }
    }

    protected void SubmitOfferForDisplay(BannerBase offer)
    {
        if (offerDisplay == null) {
            Debug.LogError("OfferDisplay is null, can't submit banner for display");
            return;
        }

        offerDisplay.RegisterBannerDisplay(offer);
    }
}
