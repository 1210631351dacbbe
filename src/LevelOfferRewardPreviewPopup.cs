/// <summary>
/// Picks the preview dialog title from the current reward's chest visual. Bronze, silver and gold
/// chests map to the three localization keys, which default in the constructor and can be edited in
/// the inspector, and the chosen key is passed to I2.Loc.ScriptLocalization.Get. A null reward or
/// any other visual gives an empty title.
/// </summary>
public class LevelOfferRewardPreviewPopup : LeaderboardRewardPreviewDialog
{
    [UnityEngine.Space]
    [UnityEngine.Header("Title localization keys")]
    public string I2GoldChestKey;
    public string I2SilverChestKey;
    public string I2BronzeChestKey;

    public LevelOfferRewardPreviewPopup()
    {
        I2GoldChestKey = "Offer_Chest_Gold";
        I2SilverChestKey = "Offer_Chest_Silver";
        I2BronzeChestKey = "Offer_Chest_Bronze";
    }

    protected override string GetTitleText()
    {
        if (_currentReward == null)
            return string.Empty;

        switch (_currentReward.Visual)
        {
            case RewardVisual.bronze_chest:
                return I2.Loc.ScriptLocalization.Get(I2BronzeChestKey); 
            case RewardVisual.silver_chest:
                return I2.Loc.ScriptLocalization.Get(I2SilverChestKey);
            case RewardVisual.gold_chest:
                return I2.Loc.ScriptLocalization.Get(I2GoldChestKey);
        }

        return string.Empty;
    }
}
