using System;
using System.Collections.Generic;
using SyleRex.TG;

public partial class SkinnableSaleAssistant
{
    /// <summary>
    /// A store package offered on its own (an upsell or product sale) at a discount of
    /// PercentBetter percent.
    /// </summary>
    public class PurchasableItem
    {
        public readonly Guid PackageId;
        public readonly int PercentBetter;
        public string OldPriceCalloutLocalizationKey;

        public PurchasableItem(Guid packageId, int percentBetter)
        {
            PackageId = packageId;
            PercentBetter = percentBetter;
        }

        public TGPackage? IapProduct
        {
            get { return BerryStoreAssistant.main.GetPackage(PackageId); }
        }

        public List<RewardData> GetPackageRewards()
        {
            return GetBookKeeperRewardsFromPackageID(PackageId);
        }
    }
}
