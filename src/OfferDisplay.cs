using System.Collections.Generic;
using SharedCore;
using UnityEngine;

/// <summary>
/// The place on a dialog where offer banners are shown. Each time it is shown it asks the offer
/// clients for banners with its request message; the banners they register are placed under its
/// container in the order of SortGroup and SortValue and shown, and "DisplayOfferBanners" tells
/// the clients that they are on screen.
/// </summary>
public class OfferDisplay : MonoBehaviour
{
    public string RequestOffersForDisplay;
    public Transform BannerContainer;

    private readonly List<BannerBase> _registeredBanners = new List<BannerBase>();

    private void OnEnable()
    {
        _registeredBanners.Clear();
        Messenger.Broadcast<OfferDisplay>(RequestOffersForDisplay, this);
        if (_registeredBanners.Count > 0)
        {
            Messenger.Broadcast("DisplayOfferBanners");
        }
    }

    private void OnDisable()
    {
        foreach (BannerBase banner in _registeredBanners)
        {
            if (banner)
            {
                Destroy(banner.BannerGameObject);
            }
        }
        _registeredBanners.Clear();
    }

    public void RegisterBannerDisplay(BannerBase banner)
    {
        _registeredBanners.Add(banner);
        _registeredBanners.Sort((a, b) => a.SortGroup != b.SortGroup ? a.SortGroup.CompareTo(b.SortGroup) : a.SortValue.CompareTo(b.SortValue));
        banner.transform.SetParent(BannerContainer ? BannerContainer : transform, false);
        for (int i = 0; i < _registeredBanners.Count; i++)
        {
            _registeredBanners[i].transform.SetSiblingIndex(i);
        }
        banner.BannerGameObject.SetActive(true);
        banner.SetIntroAnimationTrigger();
        banner.InvokeOnShowCallbacks();
    }

    public List<BannerBase> GetRegisteredBanners()
    {
        return _registeredBanners;
    }
}
