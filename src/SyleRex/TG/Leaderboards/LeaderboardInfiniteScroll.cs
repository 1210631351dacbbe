/*
 * Leaderboard list built on InfiniteScroll. Init stores the rewards, the local player's entry and
 * the ranked users, optionally inserts promote and demote separator rows, and starts the list.
 * OnFillItem, subscribed in Start, fills each pooled view from usersData. Start also creates a
 * separate row, bottomObject, pinned to the bottom of the viewport, which shows the local player.
 * LateUpdate shows it while the player's real row is below it and hides it once that row rises
 * above it. Init uses bottomObject and the FillItem subscription, so Start must have run first.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using SyleRex.TG.Example;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SyleRex.TG.Leaderboards
{
	public class LeaderboardInfiniteScroll : InfiniteScroll<RoyalTournamentItemGeneral>
	{
		[Header("Leaderboard settings")]
		[SerializeField]
		private Sprite defaultSprite;
		/// <summary>
		/// Horizontal offset of the pinned local-player row from the viewport centre.
		/// </summary>
		[SerializeField]
		private float offsetForLocalUser;
		/// <summary>
		/// Bottom loading is enabled only when the list count equals this value.
		/// </summary>
		[SerializeField]
		private int initialCount = 5;
		[SerializeField]
		private StringCollectionAsset _placeholderNames;
		[SerializeField]
		private SpriteCollectionAsset _placeholderSprites;
		[SerializeField]
		private Sprite _placeholderPlayerSprite;

		private List<UserData> usersData = new List<UserData>();
		private RoyalTournamentItemGeneral bottomObject;
		/// <summary>
		/// Pooled view currently showing the local player; it is set to null when that view is
		/// refilled with someone else.
		/// </summary>
		private RoyalTournamentItemGeneral currentHolderOfLocalProfile;
		/// <summary>
		/// Tracks whether the pinned row is shown, so LateUpdate changes it only when the real row
		/// crosses it.
		/// </summary>
		private bool localUserPlacedAtBottom;
		private const string _defaultUserName = "RT_DefaultUserName";

		private ImageDownloader imageDownloader;
		private UserData localUserData;
		private List<RewardPack> rewards;

		private TournamentBaseEvent tournamentEvent;

		protected override void Start()
		{
			base.Start();
			imageDownloader = new ImageDownloader();

			bottomObject = Instantiate(template, viewport);
			bottomObject.gameObject.SetActive(false);
			var bottomRectTransform = (RectTransform) bottomObject.transform;
			bottomRectTransform.pivot = new Vector2(0.5f, 1);
			var bottomPos = viewport.TransformPoint(new Vector3(viewport.rect.center.x + offsetForLocalUser, viewport.rect.yMin + itemHeight));
			bottomRectTransform.position = bottomPos;
			bottomRectTransform.sizeDelta = new Vector2(content.rect.width, itemHeight);

			FillItem += OnFillItem;
		}

		public void setLeaguePromoInfo(TournamentBaseEvent evt)
		{
			this.tournamentEvent = evt;
		}

		private void OnFillItem(int i, RoyalTournamentItemGeneral royalTournamentItem)
		{
			// i is an index into usersData, which may include separator rows.
			var isLocalUser = usersData[i].IdentityId == localUserData.IdentityId;
			if (isLocalUser)
			{
				currentHolderOfLocalProfile = royalTournamentItem;
			}
			else if (currentHolderOfLocalProfile == royalTournamentItem)
			{
				currentHolderOfLocalProfile = null;
			}

			LayoutRebuilder.ForceRebuildLayoutImmediate(content);

			FillLeaderboardItem(usersData[i], royalTournamentItem, isLocalUser);
		}

		private void FillLeaderboardItem(UserData data, RoyalTournamentItemGeneral royalTournamentItem, bool localUser)
		{
			// Separator tiles get only their separator type; all user fields are skipped.
			royalTournamentItem.SetSeparatorType(data.TypeOfTile);
			
			if (data.TypeOfTile == UserData.TileType.User)
			{
				royalTournamentItem.SetIndentity(data.IdentityId);
				royalTournamentItem.SetIsYou(localUser);

				// The hash of the identity picks placeholder names and sprites. For example, a
				// hash of -17 with 5 names picks index 2.
				var hashed = data.IdentityId.ToString().GetHashCode();

				if (string.IsNullOrEmpty(data.Name))
				{
					if (_placeholderNames && _placeholderNames.Strings != null && _placeholderNames.Strings.Length > 0)
					{
						var index = Mathf.Abs(hashed) % _placeholderNames.Strings.Length;
						royalTournamentItem.SetUserName(_placeholderNames.Strings[index]);
					}
					else
					{
						// Guid.ToString() gives 36 characters by default, so Substring(32) yields
						// its last 4 characters for the localized default name.
						royalTournamentItem.SetUserName(string.Format(LocalizationManager.GetTermTranslation(_defaultUserName), data.IdentityId.ToString().Substring(32)));
					}
				}
				else
				{
					royalTournamentItem.SetUserName(data.Name);
				}
				
				// The default sprite is set first so a recycled view does not keep the previous
				// user's avatar while a download runs.
				royalTournamentItem.SetAvatar(defaultSprite, null);

				// Avatar priority: the downloaded URL image, then the local player placeholder,
				// then a hashed placeholder sprite. If none apply, the default sprite stays.
				if (!string.IsNullOrEmpty(data.Avatar))
				{
					imageDownloader.LoadImage(data.Avatar, avatar =>
					{
						royalTournamentItem.SetAvatar(avatar, data.IdentityId);
					});
				}
				else if (localUser && _placeholderPlayerSprite)
				{
					royalTournamentItem.SetAvatar(_placeholderPlayerSprite, null);
				}
				else if (_placeholderSprites && _placeholderSprites.Sprites != null && _placeholderSprites.Sprites.Length > 0)
				{
					var index = Mathf.Abs(hashed) % _placeholderSprites.Sprites.Length;
					royalTournamentItem.SetAvatar(_placeholderSprites.Sprites[index],null);
				}

				royalTournamentItem.SetRank(data.Rank);
				royalTournamentItem.SetReward(rewards, data.Rank);
				royalTournamentItem.SetScore(data.Score);

				if (tournamentEvent != null && tournamentEvent.UsesLeagueSystem())
				{
					royalTournamentItem.SetUserLeagueInfo(tournamentEvent, localUser);
				}
			}
		}

		/// <summary>
		/// The users list is kept as usersData itself, not a copy, and separator rows are inserted
		/// into it.
		/// </summary>
		public void Init(List<RewardPack> rewards, UserData keyUser, List<UserData> users, int promoteThreshold, int demoteThreshold)
		{
			this.rewards = rewards;
			localUserData = keyUser;
			usersData = users;

			if (tournamentEvent != null && tournamentEvent.UsesLeagueSystem())
			{
				LeaguesAssistant.ThresholdResult thresholdData = MonoService<LeaguesAssistant>.Instance.CalculateLeagueThresholdsWithLeagueId(tournamentEvent.GetCachedLeagueId(), usersData.Count, promoteThreshold, demoteThreshold, tournamentEvent.ParticipantDemoteOffset);
				bool isFirstItemInserted = false;

				// With users in rank order from 1, the promote row at index PromoteEndRank follows
				// the last promoted rank. The demote row lands just before the user ranked
				// DemoteStartRank. For example, with PromoteEndRank 5 and DemoteStartRank 25, the
				// promote row goes to index 5. The demote row then goes to index 25, or to index
				// 24 if no promote row was inserted.
				if (thresholdData.PromoteEndRank > 0)
				{
					usersData.Insert(thresholdData.PromoteEndRank, new UserData()
					{
						TypeOfTile = UserData.TileType.Promote
					});
					isFirstItemInserted = true;
				}

				if (thresholdData.DemoteStartRank > 0)
				{
					usersData.Insert(thresholdData.DemoteStartRank + (isFirstItemInserted ? 0 : -1), new UserData()
					{
						TypeOfTile = UserData.TileType.Demote
					});
				}
			}

			// users refers to the same list as usersData, so this count includes any separator
			// rows inserted above. Top loading is always off here.
			InitData(usersData.Count, 0, false, users.Count == initialCount);
			
			// If the local player's row was filled, the pinned row shows only while that row is
			// below it; otherwise the pinned row always shows.
			if (currentHolderOfLocalProfile != null)
			{
				bottomObject.gameObject.SetActive(currentHolderOfLocalProfile.transform.position.y < bottomObject.transform.position.y);
			}
			else
			{
				bottomObject.gameObject.SetActive(true);
			}

			// The pinned row is always filled with the key user's data, marked as the local
			// player.
			FillLeaderboardItem(keyUser, bottomObject, true);
		}

		protected override void LateUpdate()
		{
			base.LateUpdate();

			if (currentHolderOfLocalProfile != null)
			{
				if (localUserPlacedAtBottom)
				{
					// Compares world heights: once the real row rises above the pinned row, the
					// pinned row is hidden.
					if (currentHolderOfLocalProfile.transform.position.y > bottomObject.transform.position.y)
					{
						bottomObject.gameObject.SetActive(false);
						localUserPlacedAtBottom = false;
					}
				}
				else
				{
					if (currentHolderOfLocalProfile.transform.position.y < bottomObject.transform.position.y)
					{
						bottomObject.gameObject.SetActive(true);
						localUserPlacedAtBottom = true;
					}
				}
			}
		}

		/// <summary>
		/// One list row. Separator rows set only TypeOfTile.
		/// </summary>
		public class UserData
		{
			public Guid IdentityId;
			public string Name;
			public string Avatar;
			public int Rank;
			public int Score;
			public TileType TypeOfTile;

			public enum TileType
			{
				User,
				Promote,
				Demote
			}
		}
	}
}
