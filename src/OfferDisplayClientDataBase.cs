/*
 * Inspector settings an offer client reads: event name, banner template, sort group.
 */
using UnityEngine;

public abstract class OfferDisplayClientDataBase : ScriptableObject
{
    public string RequestOffersForDisplay;
    public AssetByGuidBundleReference OfferBannerTemplate;
    public int DefaultSortGroup = 0;
}
