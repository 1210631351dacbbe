/*
 * Recap popup that reuses the parent's leaderboard loading under its own dialog name and reward
 * dialog name, and does not show the previous results. Close does nothing while the leaderboard is
 * still loading. If loading failed, Close runs the early-out callback instead of the prize flow.
 * If loading succeeded, Close starts WaitShowPrizeEarned on the CharmKing singleton rather than on
 * this closing popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SyleRex.TG.Leaderboards;
using UnityEngine;

public class BadgeCollectionTournamentRecapPopup : BadgeCollectionTournamentEventPopup {
	/// <summary>
	/// This constant hides the parent's static SHOW_LITERAL inside this class, and
	/// ShowEventAnnouncement below likewise hides the parent's static method.
	/// </summary>
	private const string SHOW_LITERAL = "PirateTournLeaderboardRecap";
	private const string REWARD_LITERAL = "PirateTournRewardPopup";

	public static void ShowEventAnnouncement(BadgeCollectionTournament tournamentEvent, Action onComplete, Action earlyOut = null) {
		UIAssistant.Instance.ShowDialog(SHOW_LITERAL, tournamentEvent, onComplete, earlyOut);
	}
	
	protected override bool ShowPrevious { get { return false; } }
	protected override string DialogLiteral { get { return SHOW_LITERAL; } }

	public override void Close()
	{
		// While the state is Init, the close request is ignored, so the recap cannot be dismissed
		// before data arrives or fails.
		if (LeaderboardState == LeaderboardStateEnum.Init) return;
		base.Close();
		if (LeaderboardState == LeaderboardStateEnum.Fail)
		{
			Debug.Log("No internet connection. Will show next time.");
			if (_earlyOut != null) _earlyOut();
			return;
		}

		MonoSingleton<CharmKing>.Instance.StartCoroutine(WaitShowPrizeEarned());
	}

	protected override IEnumerator OnLeaderbordDataUpdated(LeaderboardInfiniteScroll.UserData keyUser, List<LeaderboardInfiniteScroll.UserData> others, List<RewardPack> rewards, int promoteThreshold = 0, int demoteThreshold = 0)
	{
		// The event is told the recap has loaded before the base coroutine fills the list.
		_tournamentEvent.OnRecapDialogLoaded();
		
		yield return base.OnLeaderbordDataUpdated(keyUser, others, rewards, promoteThreshold, demoteThreshold);

	}

	protected override string GetRewardDialogName()
	{
		return REWARD_LITERAL;
	}
}
