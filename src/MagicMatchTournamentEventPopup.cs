/*
 * Leaderboard popup for the Magic Match tournament. ShowEventAnnouncement opens either the
 * leaderboard dialog or an announcement. LoadUsers fetches leaderboard data, updates league
 * thresholds, turns server records into scroll rows and starts the base display coroutine with the
 * event's rewards and thresholds. Request callbacks can arrive after the popup is gone, so each
 * one checks the component again before touching state.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG;
using SyleRex.TG.Leaderboards;
using SyleRex.TG.Mediator.Leaderboards;
using SharedCore;
using UnityEngine;

public class MagicMatchTournamentEventPopup : TournamentPopup<MagicMatchTournament>
{
    protected override LimitedTimeEventAssistant.EventType GetType()
    {
        return LimitedTimeEventAssistant.EventType.MagicMatchTournamentEvent;
    }

    public static string SHOW_LITERAL => "MagicMatchEventPopup";
    public static string NOT_ENROLLED_LITERAL => "MagicMatchAnnouncement";

    protected override bool ShowPrevious => true;

    protected override string DialogLiteral => SHOW_LITERAL;

    /// <summary>
    /// With no Magic Match event the callback runs at once. An enrolled player has the announcement
    /// marked seen and gets the leaderboard dialog bound to the event; anyone else gets the
    /// announcement dialog without the event.
    /// </summary>
    public static void ShowEventAnnouncement(Action onComplete = null)
    {
        var evt = GetEvent(LimitedTimeEventAssistant.EventType.MagicMatchTournamentEvent);
        if (evt == null)
        {
            onComplete?.Invoke();
            return;
        }

        if (evt.IsEnrolled())
        {
            evt.AnnouncementSeen = true;
            UIAssistant.Instance.ShowDialog(SHOW_LITERAL, evt, onComplete);
        }
        else
        {
            UIAssistant.Instance.ShowDialog(NOT_ENROLLED_LITERAL, onComplete);
        }
    }

    protected override void LoadUsers()
    {
        // The spinner gets 10 seconds while the request is pending, and both callbacks set it back
        // to zero.
        spinnerTimeout = 10f;
        LeaderboardState = LeaderboardStateEnum.Init;
        _tournamentEvent.UpdateLeaderboardData(response =>
        {
            // Unity's overloaded bool check is false for a destroyed popup, so a late response is
            // dropped instead of touching a dead component.
            if (this && enabled)
            {
                spinnerTimeout = 0f;
                LeaderboardState = LeaderboardStateEnum.Success;

                // update my league thresholds
                if (MonoService<LeaguesAssistant>.HasInstance() && _tournamentEvent.UsesLeagueSystem())
                {
                    SetLeagueThresholds(_tournamentEvent);
                }

                LeaderboardInfiniteScroll.UserData keyUser;
                List<LeaderboardInfiniteScroll.UserData> others;
                ProcessLeaderboardResponse(response, out keyUser, out others);

                // StartCoroutine cannot run on an inactive GameObject, hence this second check
                // after the state updates.
                if (this && gameObject.activeInHierarchy)
                {
                    StartCoroutine(OnLeaderbordDataUpdated(keyUser, others, _tournamentEvent.RewardPacks, _tournamentEvent.PromoteThreshold, _tournamentEvent.DemoteThreshold));
                }
            }
        }, exception =>
        {
            if (this && enabled)
            {
                LeaderboardState = LeaderboardStateEnum.Fail;
                // Failure switches the spinner to its Fail animation and leaves LeaderboardState
                // at Fail, which the recap subclass reads when it closes.
                spinner.SetTrigger("Fail");
                spinnerTimeout = 0;
            }
        });
    }

    private void ProcessLeaderboardResponse(
        TGLeaderboardUsersResponse<MagicMatchTournament.MagicMatchTournamentLeaderboardWrapper.UserData> response,
        out LeaderboardInfiniteScroll.UserData keyUser,
        out List<LeaderboardInfiniteScroll.UserData> others)
    {
        // Copies only identity, name, avatar, rank and score. Rank comes from the server, Others
        // keeps its order, and an empty Others gives an empty list.
        keyUser = new LeaderboardInfiniteScroll.UserData()
        {
            IdentityId = response.KeyUser.IdentityId,
            Name = response.KeyUser.UserData.Name,
            Avatar = response.KeyUser.UserData.Avatar,
            Rank = response.KeyUser.Rank,
            Score = response.KeyUser.Score,
        };

        others = new List<LeaderboardInfiniteScroll.UserData>();
        for (var i = 0; i < response.Others.Count; i++)
        {
            var userData = response.Others[i];
            others.Add(new LeaderboardInfiniteScroll.UserData
            {
                IdentityId = userData.IdentityId,
                Name = userData.UserData.Name,
                Avatar = userData.UserData.Avatar,
                Rank = userData.Rank,
                Score = userData.Score,
            });
        }
    }
}
