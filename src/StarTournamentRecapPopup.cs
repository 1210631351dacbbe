/*
 * Shows the star tournament's end-of-event leaderboard recap, reusing the star popup's LoadUsers,
 * and then the earned reward unless loading failed. ShowPrevious is false, so closing hides the
 * page instead of returning to the previous dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SyleRex.TG.Leaderboards;
using System;
public class StarTournamentRecapPopup : StarTournamentEventPopup
{
    const string SHOW_LITERAL = "StarTournamentLeaderboardRecap";
    const string REWARD_LITERAL = "StarTournamentRewardPopup";

    public static void ShowEventAnnouncement(StarTournamentEvent tournamentEvent, Action onComplete,
        Action earlyOut = null)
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
        // Close does nothing while the leaderboard is still loading.
        if (LeaderboardState == LeaderboardStateEnum.Init)
        {
            return;
        }

        // base.Close is TournamentPopup.Close, which hides the page and runs onClose.
        base.Close();

        if (LeaderboardState == LeaderboardStateEnum.Fail)
        {
            Debug.Log("No internet connection. Will show next time.");
            if (_earlyOut != null)
            {
                _earlyOut();
            }
        }
        else
        {
            // Started on CharmKing.Instance, so the reward coroutine is not tied to this dialog
            // staying active.
            CharmKing.Instance.StartCoroutine(WaitShowPrizeEarned());
        }
    }

    protected override IEnumerator OnLeaderbordDataUpdated(LeaderboardInfiniteScroll.UserData keyUser, List<LeaderboardInfiniteScroll.UserData> others, List<RewardPack> rewards, int promoteThreshold = 0, int demoteThreshold = 0)
    {
        // The event is told the recap loaded before the list is drawn.
        _tournamentEvent.OnRecapDialogLoaded();
        yield return base.OnLeaderbordDataUpdated(keyUser, others, rewards, promoteThreshold, demoteThreshold);
    }

    protected override string GetRewardDialogName()
    {
        return REWARD_LITERAL;
    }
}
