/*
 * Pairs a layer name with the item code placed on that layer of a tile.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
	[Serializable]
	public class TileLayer
	{
		public string layer;
		public string itemCode;

		public TileLayer (string l, string c)
		{
			layer = l;
			itemCode = c;
		}
	}
}
