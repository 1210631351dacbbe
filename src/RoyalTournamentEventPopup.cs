/*
 * Leaderboard popup for the Royal Tournament. ShowEventAnnouncement opens it for the first active
 * event, and LoadUsers fetches the leaderboard and maps its rows. Two button handlers broadcast
 * messenger events to start play. Unlike the Magic Match popup it passes no league thresholds, so
 * the display coroutine's defaults apply.
 */
using SyleRex.TG;
using SyleRex.TG.Leaderboards;
using SyleRex.TG.Mediator.Leaderboards;
using SharedCore;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoyalTournamentEventPopup : TournamentPopup<RoyalTournamentEvent>
{
    public const string SHOW_LITERAL = "RoyalTournamentLeaderboard";

    protected override LimitedTimeEventAssistant.EventType GetType()
    {
        return LimitedTimeEventAssistant.EventType.RoyalTournamentEvent;
    }

    /// <summary>
    /// Broadcasts the load request and leaves the popup open, unlike OnPlayButtonClick.
    /// </summary>
    public void OnLetsGoButtonClicked()
    {
        Messenger.Broadcast(MessengerEvents.GameFlow.RoyalTournamentLoadRequest);
    }

    public static void ShowEventAnnouncement(Action onComplete = null)
    {
        // The general event returned here is cast to RoyalTournamentEvent. If none is active, the
        // callback runs immediately and no dialog opens.
        var evt = (RoyalTournamentEvent) MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.RoyalTournamentEvent);
        if (evt == null)
        {
            onComplete?.Invoke();
            return;
        }

        UIAssistant.Instance.ShowDialog(SHOW_LITERAL, evt, onComplete);
    }

    protected override void LoadUsers()
    {
        // Gives the spinner 10 seconds while the request runs; both callbacks set it back to zero.
        spinnerTimeout = 10f;
        LeaderboardState = LeaderboardStateEnum.Init;
        _tournamentEvent.UpdateLeaderboardData(response =>
        {
            // A response that arrives after the popup is destroyed or disabled is ignored; Unity's
            // bool check is false for destroyed objects.
            if (this && enabled)
            {
                spinnerTimeout = 0f;
                LeaderboardState = LeaderboardStateEnum.Success;
                SetTournamentBaseEvent(_tournamentEvent);

                LeaderboardInfiniteScroll.UserData keyUser;
                List<LeaderboardInfiniteScroll.UserData> others;
                ProcessLeaderboardResponse(response, out keyUser, out others);

                // StartCoroutine fails on an inactive GameObject, so rows are shown only while the
                // popup is still active.
                if (this && gameObject.activeInHierarchy)
                {
                    StartCoroutine(OnLeaderbordDataUpdated(keyUser, others, _tournamentEvent.RewardPacks));
                }
            }
        }, exception =>
        {
            if (this && enabled)
            {
                // Failure plays the spinner's Fail animation and stops the timeout.
                LeaderboardState = LeaderboardStateEnum.Fail;
                spinner.SetTrigger("Fail");
                spinnerTimeout = 0;
            }
        });
    }

    private void ProcessLeaderboardResponse(TGLeaderboardUsersResponse<TGRoyalTournamentLeaderboard.UserData> response, 
        out LeaderboardInfiniteScroll.UserData keyUser, 
        out List<LeaderboardInfiniteScroll.UserData> others)
    {
        // Same mapping as the Magic Match popup but over the Royal Tournament record type. The
        // order of Others is kept, and an empty Others gives an empty list.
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

    [UsedImplicitly]
    public void OnPlayButtonClick()
    {
        // Closes the popup first, then broadcasts a bool event by its string name with the value
        // true.
        Close();
        Messenger.Broadcast<bool>("MessengerEvents.RoyalTournamentGoToTournamentsImmidiately_Bool", true);
    }

    protected override bool ShowPrevious => true;

    protected override string DialogLiteral => SHOW_LITERAL;
}
