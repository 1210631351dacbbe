/*
 * Shows the royal tournament's end-of-event leaderboard recap and then, when loading did not fail,
 * the earned reward. Its ShowPrevious is false, and it tells the event that the recap loaded
 * before the base coroutine draws the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SyleRex.TG.Leaderboards;
using System;
public class RoyalTournamentRecapPopup : RoyalTournamentEventPopup
{
    const string SHOW_LITERAL = "RoyalTournamentLeaderboardRecap";
    const string REWARD_LITERAL = "RoyalTournamentRewardPopup";

    public static void ShowEventAnnouncement(RoyalTournamentEvent tournamentEvent, Action onComplete, Action earlyOut = null)
    {
        UIAssistant.Instance.ShowDialog(SHOW_LITERAL, tournamentEvent, onComplete, earlyOut);
    }

    protected override bool ShowPrevious
    {
        get { return false; }
    }

    protected override string DialogLiteral
    {
        get
        {
            return SHOW_LITERAL;
        }
    }

    public override void Close()
    {
        // Close does nothing while the leaderboard is still loading; the spinner timeout moves the
        // state to Fail.
        if(LeaderboardState == LeaderboardStateEnum.Init)
		{
            return;
        }

        base.Close();

        // On failure only the early-out callback runs, and no reward is shown.
        if(LeaderboardState == LeaderboardStateEnum.Fail)
        {
            Debug.Log("No internet connection. Will show next time.");
            if(_earlyOut != null)
            {
                _earlyOut();
            }
        }
        else
        {
            // The coroutine runs on CharmKing.Instance, so it is not tied to this closing dialog
            // staying active.
            CharmKing.Instance.StartCoroutine(WaitShowPrizeEarned());
        }
    }

	protected override IEnumerator OnLeaderbordDataUpdated(LeaderboardInfiniteScroll.UserData keyUser, List<LeaderboardInfiniteScroll.UserData> others, List<RewardPack> rewards, int promoteThreshold = 0, int demoteThreshold = 0)
    {
        _tournamentEvent.OnRecapDialogLoaded();
        yield return base.OnLeaderbordDataUpdated(keyUser, others, rewards, promoteThreshold, demoteThreshold);
    }

    protected override string GetRewardDialogName()
    {
        return REWARD_LITERAL;
    }
}
