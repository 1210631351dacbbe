using System.Collections.Generic;
using SyleRex.TG;
using UnityEngine;

namespace ChallengeSystem
{
	/// <summary>
	/// A challenge as parsed from config, before it becomes a Challenge
	/// (Challenge.SetConfigParsedData copies all but Flow). A value with no Id is a failed parse.
	/// </summary>
	public struct ChallengeParsedData
	{
		public string Id;
		public string Type;
		public bool Enabled;
		public int SortOrder;
		public TGFlow Flow;
		public ChallengeDataAsset DataAsset;
		public Dictionary<string, string> LocKeys;
		public List<List<RewardData>> RewardData;
		public List<RewardVisual> RewardVisuals;
		public GameObject ChallengeTilePrefab;
		public Sprite AreYouSureSprite;
	}
}
