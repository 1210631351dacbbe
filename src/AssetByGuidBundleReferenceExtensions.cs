/*
 * Reports whether a reference is non-null and all three of its name strings are non-empty.
 */
using UnityEngine;

public static class AssetByGuidBundleReferenceExtensions
{
	public static bool IsValid(this AssetByGuidBundleReference abgbr)
	{
		return abgbr != null && !string.IsNullOrEmpty(abgbr.AssetBundleName) && !string.IsNullOrEmpty(abgbr.AssetName) &&
		       !string.IsNullOrEmpty(abgbr.AssetTypeName);
	}
}
