/*
 * Recap version of the Magic Match leaderboard, shown after a tournament under its own dialog name
 * and without returning to a previous dialog. Closing it is ignored while the leaderboard is still
 * loading. After a failed load it ends the flow through the early-out callback; otherwise it opens
 * the reward dialog once the recap has faded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SyleRex.TG;
using SyleRex.TG.Leaderboards;
using SharedCore;
using UnityEngine;

public class MagicMatchTournamentRecapPopup : MagicMatchTournamentEventPopup
{
    private const string SHOW_LITERAL = "MagicMatchTournamentLeaderboardRecap"; 
    private const string REWARD_LITERAL = "MagicMatchRewardPopup";

    public static void ShowEventAnnouncement(MagicMatchTournament tournamentEvent, Action onComplete, Action earlyOut = null)
    {
        UIAssistant.Instance.ShowDialog(SHOW_LITERAL, tournamentEvent, onComplete, earlyOut);
    }

    protected override bool ShowPrevious => false;

    protected override string DialogLiteral => SHOW_LITERAL;

    public override void Close()
    {
        if (LeaderboardState == LeaderboardStateEnum.Init)
        {
            return;
        }

        base.Close();

        // After a failed load there is nothing to show, so the reward dialog is skipped and the
        // caller's flow ends here.
        if (LeaderboardState == LeaderboardStateEnum.Fail)
        {
            Debug.Log("No internet connection. Will show next time.");
            _earlyOut?.Invoke(); // end processing if there's no internet connection to show contents (player had earned rewards that needs to be displayed)
            return;
        }

        // Wait a second for the dialog to fade out before popping up the reward dialog
        CharmKing.Instance.StartCoroutine(WaitShowPrizeEarned());
    }
    
    /// <summary>
    /// Tells the event the recap has loaded before running the shared display coroutine, so this
    /// happens only after a successful fetch.
    /// </summary>
    protected override IEnumerator OnLeaderbordDataUpdated(LeaderboardInfiniteScroll.UserData keyUser, List<LeaderboardInfiniteScroll.UserData> others, List<RewardPack> rewards, int promoteThreshold = 0, int demoteThreshold = 0)
    {
        _tournamentEvent.OnRecapDialogLoaded();
        yield return base.OnLeaderbordDataUpdated(keyUser, others, rewards, promoteThreshold, demoteThreshold);
    }

    /// <summary>
    /// Names the dialog used for the reward step after the recap closes.
    /// </summary>
    protected override string GetRewardDialogName()
    {
        return REWARD_LITERAL;
    }
}
