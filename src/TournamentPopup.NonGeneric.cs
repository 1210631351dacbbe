/*
 * Abstract base for tournament leaderboard dialogs. Subclasses load users, choose whether closing
 * returns to the previous dialog, and name the reward popup. When data arrives,
 * OnLeaderbordDataUpdated plays the spinner's success animation, fills the infinite scroll and
 * fades it in. If spinnerTimeout runs out first, Update plays the failure animation and sets the
 * state to Fail. The tournament event sits in a static field shared by every popup instance.
 * WaitShowPrizeEarned waits for dialogs and tweens to clear, shows the reward popup, waits for the
 * rank to reset, then runs the chest reward flow.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SyleRex.TG.Leaderboards;
using SharedCore;
using UnityEngine;

public abstract class TournamentPopup : DialogPanel
{
    protected enum LeaderboardStateEnum
    {
        Init,
        Success,
        Fail
    }

    private const float ANIMATION_DURATION = 0.2f;
    private const float FADE_DURATION = 0.05f;

    protected LeaderboardStateEnum LeaderboardState { get; set; }

    [SerializeField] private LeaderboardInfiniteScroll leaderboardScroll;
    [SerializeField] protected Animator spinner;

    protected System.Action onClose;
    protected bool _isClosing;
    public GameObject LeagueRibbonObject;

    protected abstract void LoadUsers();
    protected abstract bool ShowPrevious { get; }
    protected abstract string DialogLiteral { get; }
    private static TournamentBaseEvent tournamentEvent;
    public static int CachedLeagueId
    {
        // -1 when no event has been set.
        get { return tournamentEvent!=null ? tournamentEvent.GetCachedLeagueId() : -1; }
    }

    protected virtual IEnumerator OnLeaderbordDataUpdated(LeaderboardInfiniteScroll.UserData keyUser, System.Collections.Generic.List<LeaderboardInfiniteScroll.UserData> others, System.Collections.Generic.List<RewardPack> rewards, int promoteThreshold = 0, int demoteThreshold = 0)
    {
        spinner.SetTrigger("Success");
        // Zeroing the timeout stops Update from later firing the Fail trigger.
        this.spinnerTimeout = 0;

        float animationDuration = 0f;
        // Lets the success animation play for about 0.2 s before the list is filled. It always
        // lasts at least one frame.
        while (animationDuration < ANIMATION_DURATION)
        {
            animationDuration += Time.deltaTime;
            yield return null;
        }

        leaderboardScroll.Init(rewards, keyUser, others, promoteThreshold, demoteThreshold);

        animationDuration = 0f;
        var cg = this.leaderboardScroll.GetComponent<CanvasGroup>();
        while (animationDuration < FADE_DURATION)
        {
            // Alpha ramps from 0 toward 1 over 0.05 s; at 0.025 s it is 0.5. The loop exits before
            // reaching 1, so alpha is set to exactly 1 afterwards.
            cg.alpha = (animationDuration / FADE_DURATION);
            animationDuration += Time.deltaTime;
            yield return null;
        }

        cg.alpha = 1f;
    }


    public void ShowAsLeague(bool isLeague)
    {
        if (LeagueRibbonObject)
        {
            LeagueRibbonObject.SetActive(isLeague);
        }
    }

    public void SetTournamentBaseEvent(TournamentBaseEvent evt)
    {
        // The field is static, so this changes the event for every popup.
        tournamentEvent = evt;
    }

    public void SetLeagueThresholds(TournamentBaseEvent info)
    {
        tournamentEvent = info;
        // The ribbon is looked up once and cached.
        if (ribbon == null) ribbon = gameObject.GetComponentInChildren<LeagueRibbonScript>();
        if (ribbon != null) ribbon.UpdateStatus();
        leaderboardScroll.setLeaguePromoInfo(info);
    }

    public void OnLeagueInfoButtonPressed()
    {
        Log.Message("OnLeagueInfoButtonPressed");
        UIAssistant.Instance.ShowDialog("LeaguePopup", new object[] {true, true});
    }


    private LeagueRibbonScript ribbon = null;
    protected Action _earlyOut;

    private void Update()
    {
        // Counts down only while positive. Example: a timeout of 5 fires Fail after about 5
        // seconds of frames unless data arrives first.
        if (spinnerTimeout > 0)
        {
            spinnerTimeout -= Time.deltaTime;
            if (spinnerTimeout <= 0)
            {
                spinnerTimeout = 0;
                spinner.SetTrigger("Fail");
                LeaderboardState = LeaderboardStateEnum.Fail;
            }
        }
    }

    [UsedImplicitly]
    public override void Close()
	{
        // Later calls return at once, so navigation and onClose run only on the first Close.
        if (this._isClosing)
        {
            return;
        }
        this._isClosing = true;
        
        if (ShowPrevious)
        {
            UIAssistant.main.ShowPreviousDialog();
        }
        else
        {
            UIAssistant.main.HideCurrentPage();
        }

        // Invoked after the page change.
        onClose?.Invoke();
	}

	public float spinnerTimeout = 0;

	protected virtual IEnumerator WaitShowPrizeEarned()
	{
        // With no event, it ends without calling OnRewardingComplete.
        if (tournamentEvent == null) yield break;

		while (UIAssistant.Instance.CurrentDialog != null || UIAssistant.IsAnyTweenOrAnimations())
		{
			yield return null;
        }
        var rewardsPack = tournamentEvent.GetCurentRewardPackPair();
		
	    // An empty reward list skips the popup and goes straight to completion.
	    if (rewardsPack.Value.Rewards.Count>0)
		{
			// A null rank is stored as 0.
			LeaderboardRewardRank.CurrentRank = tournamentEvent.CurrentRank ?? 0;

            
            UIAssistant.Instance.ShowPopup(GetRewardDialogName());
			// Waits until something outside this method sets CurrentRank to -1 or below.
			while (LeaderboardRewardRank.CurrentRank > -1)
			{
				yield return null;
			}
 			// The success callback cancels the scheduled reward restore for this event's key, then
 			// marks rewarding complete.
 			MonoService<RewardAssistant>.Instance.RunChestRewardFlow(rewardsPack.Value, RewardAssistant.RewardMoment.RewardOnButtonClick, true,
				() =>
				{
					UnityEngine.Debug.Log("Reward given success!");
					MonoService<RewardAssistant>.Instance.UnscheduleRewardRestore(tournamentEvent.EventRewardKeyCode);
                    OnRewardingComplete();
				});
        }
		else
		{
		    Debug.Log("No rewards");
            OnRewardingComplete();
		}        
	}

    protected virtual void OnRewardingComplete()
    {
        // Sets the flag on the shared static event.
        tournamentEvent.RecapRewardCompleted = true;
    }

    protected virtual string GetRewardDialogName()
    {
        // The base returns null. Subclasses override it to name their reward popup.
        return null;
    }
}
