/*
 * Shows the badge collection tournament popup and loads its leaderboard. The static entry point
 * picks a dialog: the leaderboard popup for enrolled players, an announcement otherwise. The popup
 * instance asks the tournament for leaderboard data. On success, ProcessLeaderboardResponse turns
 * the reply into a key user plus other rows, league thresholds are set when leagues apply, and the
 * OnLeaderbordDataUpdated coroutine draws the list. On failure, LeaderboardState becomes Fail and
 * the spinner gets its Fail trigger. The state starts at Init and becomes Success or Fail when the
 * matching callback runs.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG;
using SyleRex.TG.Leaderboards;
using SharedCore;
using UnityEngine;

public class BadgeCollectionTournamentEventPopup : TournamentPopup<BadgeCollectionTournament> {
	public static string SHOW_LITERAL { get { return "PirateTournEventPopup"; } }
	public static string NOT_ENROLLED_LITERAL { get { return "PirateTournAnnouncement"; } }
	protected override bool ShowPrevious { get { return true; } }
	protected override string DialogLiteral { get { return SHOW_LITERAL; } }

	/// <summary>
	/// If there is no event, onComplete runs at once. While an ad is playing, the method returns
	/// without showing anything and without calling onComplete.
	/// </summary>
	public static void ShowEventAnnouncement(Action onComplete = null) {
		var tournamentEvent = GetEvent(LimitedTimeEventAssistant.EventType.BadgeCollectionTournament);
		if (tournamentEvent == null) {
			if (onComplete != null) {
				onComplete();
			}
			return;
		}

		if (AdService.watchingAdNow) {
			return;
		}

		// Only enrolled players get the announcement marked as seen and the "BadgeCollectLBshow"
		// broadcast. Other players get the announcement dialog, which is given no event object.
		if (tournamentEvent.IsEnrolled()) {
			tournamentEvent.AnnouncementSeen = true;
			UIAssistant.Instance.ShowDialog(SHOW_LITERAL, tournamentEvent, onComplete);
			Messenger.Broadcast("BadgeCollectLBshow");
		} else {
			UIAssistant.Instance.ShowDialog(NOT_ENROLLED_LITERAL, onComplete);
		}
	}

	protected override LimitedTimeEventAssistant.EventType GetType() {
		return LimitedTimeEventAssistant.EventType.BadgeCollectionTournament;
	}
	
	protected override void LoadUsers() {
		// spinnerTimeout is 10 while the request is pending, and both callbacks set it back to 0.
		spinnerTimeout = 10;
		
		ShowAsLeague(_tournamentEvent.UsesLeagueSystem());
		
		LeaderboardState = LeaderboardStateEnum.Init;
		_tournamentEvent.UpdateLeaderboardData(response =>
		{
			// The callback can arrive after the popup was destroyed or disabled. A destroyed Unity
			// object tests false here, so the reply is ignored in that case.
			if (this && enabled)
			{
				spinnerTimeout = 0;
				LeaderboardState = LeaderboardStateEnum.Success;

				LeaderboardInfiniteScroll.UserData keyUser;
				List<LeaderboardInfiniteScroll.UserData> others;
				
				ProcessLeaderboardResponse(response, out keyUser, out others);

				if (MonoService<LeaguesAssistant>.HasInstance() && _tournamentEvent.UsesLeagueSystem() )
				{
					SetLeagueThresholds(_tournamentEvent);
				}

				// Unity cannot start a coroutine on an inactive GameObject, so the list is only
				// drawn while the popup is active in the hierarchy.
				if (this && gameObject.activeInHierarchy)
				{
					StartCoroutine(OnLeaderbordDataUpdated(keyUser, others, _tournamentEvent.RewardPacks, 
						_tournamentEvent.PromoteThreshold, _tournamentEvent.DemoteThreshold));
				}
			}
		}, exception =>
		{
			if (this && enabled)
			{
				LeaderboardState = LeaderboardStateEnum.Fail;
				spinner.SetTrigger("Fail");
				spinnerTimeout = 0;
			}
		});
	}
	
	/// <summary>
	/// Copies identity, name, avatar, rank and score for the key user and for each entry in Others,
	/// keeping their order. TypeOfTile stays at its default User value.
	/// </summary>
	private void ProcessLeaderboardResponse(TGLeaderboardUsersResponse<BadgeCollectionTournament.BadgeCollectionTournamentLeaderboardWrapper.UserData> response,
		out LeaderboardInfiniteScroll.UserData keyUser, out List<LeaderboardInfiniteScroll.UserData> others)
	{
		keyUser = new LeaderboardInfiniteScroll.UserData
		{
			IdentityId = response.KeyUser.IdentityId,
			Name = response.KeyUser.UserData.Name,
			Avatar = response.KeyUser.UserData.Avatar,
			Rank = response.KeyUser.Rank,
			Score = response.KeyUser.Score
		};
		
		others = new List<LeaderboardInfiniteScroll.UserData>();
		for (int i = 0; i < response.Others.Count; i++)
		{
			TGLeaderboardUserData<BadgeCollectionTournament.BadgeCollectionTournamentLeaderboardWrapper.UserData> entry = response.Others[i];
			others.Add(new LeaderboardInfiniteScroll.UserData
			{
				IdentityId = entry.IdentityId,
				Name = entry.UserData.Name,
				Avatar = entry.UserData.Avatar,
				Rank = entry.Rank,
				Score = entry.Score
			});
		}
	}
}
