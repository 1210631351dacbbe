/*
 * Buff asset that also holds a bundle reference to an intro animation.
 */
using SharedCore;

public class InLevelBuffAssetData : BuffAssetData
{
    public AssetByGuidBundleReference IntroAnimation;
}
