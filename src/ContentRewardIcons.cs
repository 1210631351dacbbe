/*
 * Holds the bundle reference ContentAssistant loads its reward icon map from.
 */
using UnityEngine;

public class ContentRewardIcons : MonoBehaviour
{
	public AssetByGuidBundleReference rewardIconsAssetBundle;
}
