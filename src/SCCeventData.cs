/*
 * Adds bundle references for the are-you-sure and reset-progress popups to the base event data.
 */
using System;
using UnityEngine;

public class SCCeventData : SLTLEventData
{
	[Tooltip("'Are you sure' ui popup Prefab")]
	public AssetByGuidBundleReference MyBundledEventAreYouSurePopup;

	[Tooltip("'Reset Progress' ui popup Prefab")]
	public AssetByGuidBundleReference MyBundledEventProgressResetPopup;
}
