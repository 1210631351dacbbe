/*
 * Scriptable data asset that pairs piece target names with preview sprites for charms; by default
 * it lists seven piece targets whose sprites are left unset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelDotHelperData : RuntimeScriptableObject
{
	[Serializable]
	public class CharmView
	{
		public string target;

		public Sprite image;
	}

	public List<CharmView> charmPreviews = new List<CharmView>
	{
		new CharmView
		{
			target = "piece_bean"
		},
		new CharmView
		{
			target = "piece_butterfly"
		},
		new CharmView
		{
			target = "piece_cloud"
		},
		new CharmView
		{
			target = "piece_crystal"
		},
		new CharmView
		{
			target = "piece_honey"
		},
		new CharmView
		{
			target = "piece_feather"
		},
		new CharmView
		{
			target = "piece_mushroom"
		}
	};
}
