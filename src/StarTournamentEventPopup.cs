/*
 * Star tournament leaderboard dialog. ShowEventAnnouncement opens the leaderboard when the player
 * is enrolled and a no-stars dialog otherwise. LoadUsers starts a 10-second spinner timeout in the
 * Init state. The success callback converts the response into scroll rows, applies league
 * thresholds when leagues are in use and starts the base fade-in coroutine, while the failure
 * callback marks Fail. Closing returns to the previous dialog.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using SyleRex.TG;
using SyleRex.TG.Leaderboards;
using SharedCore;
using UnityEngine;
using System;
using I2.Loc;

public class StarTournamentEventPopup : TournamentPopup<StarTournamentEvent>
{
    public const string SHOW_LITERAL = "StarTournamentLeaderboard";
    public const string NOT_ENROLLED_LITERAL = "StarTournamentNoStars";

    protected override LimitedTimeEventAssistant.EventType GetType()
    {
        return LimitedTimeEventAssistant.EventType.StarTournamentEvent;
    }

    public static void ShowEventAnnouncement(Action onComplete = null)
    {
        var tournamentEvent = GetEvent(LimitedTimeEventAssistant.EventType.StarTournamentEvent);
        if(tournamentEvent == null)
        {
            // With no started event no dialog opens, but onComplete is still invoked.
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }
        if (tournamentEvent.IsEnrolled())
        {
            // Only the enrolled path marks the announcement as seen.
            tournamentEvent.AnnouncementSeen = true;
            UIAssistant.Instance.ShowDialog(SHOW_LITERAL, tournamentEvent, onComplete);
        }
        else
        {
            UIAssistant.Instance.ShowDialog(NOT_ENROLLED_LITERAL, onComplete);
        }
    }

	protected override void LoadUsers()
	{
		// Update counts this down and marks Fail if no callback clears it first.
		spinnerTimeout = 10f;
		LeaderboardState = LeaderboardStateEnum.Init;
		_tournamentEvent.UpdateLeaderboardData
		(response =>
			{
				// Unity's object check makes a destroyed popup ignore a late reply.
				if (this  &&  enabled)
				{
					// Clearing the timeout stops Update from switching to Fail after the reply
					// arrived.
					spinnerTimeout = 0f;
					LeaderboardState = LeaderboardStateEnum.Success;
					if(LeaguesAssistant.HasInstance() &&_tournamentEvent.UsesLeagueSystem())
						SetLeagueThresholds(_tournamentEvent);
					
					LeaderboardInfiniteScroll.UserData keyUser;
				    List<LeaderboardInfiniteScroll.UserData> others;
				    ProcessLeaderboardResponse(response, out keyUser, out others);
					// StartCoroutine needs an active object, so rows are not drawn while hidden
					// even though the state is Success.
					if ( this && gameObject.activeInHierarchy )
					{
						StartCoroutine(OnLeaderbordDataUpdated(keyUser, others, _tournamentEvent.RewardPacks, _tournamentEvent.PromoteThreshold,_tournamentEvent.DemoteThreshold));
					}
				}
			},
		exception =>
			{
				if (this  &&  enabled)
				{
					LeaderboardState = LeaderboardStateEnum.Fail;
					spinner.SetTrigger("Fail");
					spinnerTimeout = 0f;
				}
			});
	}


    void ProcessLeaderboardResponse(TGLeaderboardUsersResponse<StarTournamentEvent.StarTournamentLeaderboardWrapper.UserData> response, 
        out LeaderboardInfiniteScroll.UserData keyUser, out List<LeaderboardInfiniteScroll.UserData> others)
    {
        // The key user and every other entry are copied field by field into the scroll's row type.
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
            var other = response.Others[i];
            others.Add(new LeaderboardInfiniteScroll.UserData
            {
                IdentityId = other.IdentityId,
                Name = other.UserData.Name,
                Avatar = other.UserData.Avatar,
                Rank = other.Rank,
                Score = other.Score
            });
        }
    }

    [UsedImplicitly]
    public void OnPlayButtonClick()
    {
        // The dialog closes before the broadcast goes out with true.
        Close();
        Messenger.Broadcast<bool>("MessengerEvents.RoyalTournamentGoToTournamentsImmidiately_Bool", true);
    }

    protected override bool ShowPrevious
    {
        get { return true; }
    }

    protected override string DialogLiteral
    {
        get
        {
            return SHOW_LITERAL;
        }
    }
}
