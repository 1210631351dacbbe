/*
 * Base dialog for tournament leaderboards. ShowScreen takes an optional event, close callback and
 * early-out callback. It falls back to the first started event of the subclass's type, then to the
 * event from the last show, and calls LoadUsers. While loading, Update counts down spinnerTimeout
 * and marks Fail if it expires. When data arrives, the coroutine plays the spinner's success
 * trigger, waits, fills the scroll and fades it in. Close returns to the previous dialog or hides
 * the page and runs onClose; recap subclasses then use WaitShowPrizeEarned to show and grant the
 * reward.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using SyleRex.TG;
using SyleRex.TG.Leaderboards;
using UnityEngine;
using System;

public abstract class TournamentPopup<T> : DialogPanel where T : TournamentBaseEvent
{
    protected enum LeaderboardStateEnum
    {
        Init,
        Success,
        Fail
    }
	
	protected T _tournamentEvent;
    protected T _cachedTournamentEvent;
    protected LeaderboardStateEnum LeaderboardState { get; set; }
    protected bool _isClosing;

    protected static T GetEvent(LimitedTimeEventAssistant.EventType type)
    {
        // The as cast gives null when the started event is not a T.
        return MonoService<LimitedTimeEventAssistant>.Instance.GetFirstStarted(type) as T;
    }

    [SerializeField]
    private LeaderboardInfiniteScroll leaderboardScroll;

    [SerializeField]
    protected Animator spinner;

    /// <summary>
    /// Seconds waited after the success trigger before the scroll is filled.
    /// </summary>
    private const float ANIMATION_DURATION = 0.2f;

    private const float FADE_DURATION = 0.05f;

    protected System.Action onClose = null;

    public GameObject LeagueRibbonObject;

    /// <summary>
    /// Returns -1 when no base event is set. Static fields of a generic class are separate for each
    /// T: SetLeagueThresholds also sets the event of TournamentPopup&lt;TournamentBaseEvent&gt;,
    /// whose value the league ribbon and the league dialog read.
    /// </summary>
    public static int CachedLeagueId {
        get {
            return _baseTournamentEvent!=null?_baseTournamentEvent.GetCachedLeagueId():-1;
        }
    }
    private static TournamentBaseEvent _baseTournamentEvent;
    protected Action _earlyOut;

    protected virtual IEnumerator OnLeaderbordDataUpdated(LeaderboardInfiniteScroll.UserData keyUser, List<LeaderboardInfiniteScroll.UserData> others, List<RewardPack> rewards, int promoteThreshold = 0, int demoteThreshold = 0)
    {
        spinner.SetTrigger("Success");
        spinnerTimeout = 0f;
        var animationDuration = 0f;
        // Counts frame deltas, so the wait ends on the first frame past 0.2 seconds.
        while (animationDuration < ANIMATION_DURATION)
        {
            animationDuration += Time.deltaTime;
            yield return null;
        }
        leaderboardScroll.Init(rewards, keyUser, others, promoteThreshold, demoteThreshold);

        animationDuration = 0f;
        var cg = leaderboardScroll.GetComponent<CanvasGroup>();
        while (animationDuration < FADE_DURATION)
        {
            // Alpha rises with elapsed time, e.g. 0.5 at 0.025 seconds; the loop can exit below 1,
            // hence the final assignment.
            cg.alpha = animationDuration / FADE_DURATION;
            animationDuration += Time.deltaTime;
            yield return null;
        }
        cg.alpha = 1f;
    }

    public void ShowAsLeague(bool isLeague)
    {
        if(LeagueRibbonObject)
            LeagueRibbonObject.SetActive(isLeague);
    }

    public void SetTournamentBaseEvent(TournamentBaseEvent evt)
    {
        _baseTournamentEvent = evt;
    }

    public void SetLeagueThresholds(TournamentBaseEvent info)
    {
        _baseTournamentEvent = TournamentPopup<TournamentBaseEvent>._baseTournamentEvent = info;

        // The ribbon is looked up once and reused.
        if(ribbon == null)
            ribbon = gameObject.GetComponentInChildren<LeagueRibbonScript>();
        if(ribbon!=null)
            ribbon.UpdateStatus();

        leaderboardScroll.setLeaguePromoInfo(info);
    }
    
    public void OnLeagueInfoButtonPressed()
    {
        Log.Message("OnLeagueInfoButtonPressed");
        UIAssistant.Instance.ShowDialog("LeaguePopup",true,true);
    }

    [NonSerialized]
    public float spinnerTimeout;
    private LeagueRibbonScript ribbon;
    void Update()
    {
        // With 10 seconds set by LoadUsers and no reply, about 10 seconds later the spinner gets
        // Fail.
        if(spinnerTimeout > 0f)
        {
            spinnerTimeout -= Time.deltaTime;
            if(spinnerTimeout <= 0f)
            {
                spinnerTimeout = 0f;            
                spinner.SetTrigger("Fail");
                
                LeaderboardState = LeaderboardStateEnum.Fail;
            }
        }
    }

    protected abstract LimitedTimeEventAssistant.EventType GetType();

    protected abstract void LoadUsers();

    protected abstract bool ShowPrevious { get; }

    protected abstract string DialogLiteral { get; }

    [UsedImplicitly]
    public override void Close()
    {
        // Blocks a second Close in one show; ShowScreen clears the flag.
        if(_isClosing)
        {
            return;
        }
        _isClosing = true;
        if (ShowPrevious)
        {
            UIAssistant.main.ShowPreviousDialog();
        }
        else
        {
            UIAssistant.main.HideCurrentPage();
        }
        if (onClose != null)
        {
            onClose();
        }
    }

    private void OnDisable()
    {
        // Disabling without Close still runs onClose, so the caller is notified either way.
        if (!_isClosing && onClose != null)
        {
            onClose();
        }
    }

    protected virtual IEnumerator WaitShowPrizeEarned()
    {
        if (_baseTournamentEvent == null)
        {
            yield break;
        }

        // Waits for no open dialog and no running tween or animation before the reward popup
        // opens.
        while (UIAssistant.Instance.CurrentDialog != null || UIAssistant.IsAnyTweenOrAnimations())
        {
            yield return null;
        }

        KeyValuePair<int, RewardPack> rewardsPack = _baseTournamentEvent.GetCurentRewardPackPair();

        if (rewardsPack.Value.Rewards.Count > 0) 
        {
            // A null rank shows as 0. The loop below waits until CurrentRank is back at -1, as
            // LeaderboardRewardRank sets it when disabled.
            LeaderboardRewardRank.CurrentRank = (_baseTournamentEvent.CurrentRank.HasValue ? _baseTournamentEvent.CurrentRank.Value : 0);
            UIAssistant.Instance.ShowPopup(GetRewardDialogName());
            while (LeaderboardRewardRank.CurrentRank > -1)
            {
                yield return null;
            }
                
            MonoService<RewardAssistant>.Instance.RunChestRewardFlow(rewardsPack.Value,
                RewardAssistant.RewardMoment.RewardOnButtonClick, true,
                () => {
                    Debug.Log("Reward given success!");
                    // The restore unschedule and the completion flag happen only in the grant
                    // callback.
                    MonoService<RewardAssistant>.Instance.UnscheduleRewardRestore(_baseTournamentEvent.EventRewardKeyCode);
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
        // Set after the reward flow, or at once when the pack is empty.
        _baseTournamentEvent.RecapRewardCompleted = true;
    }

    protected virtual string GetRewardDialogName()
    {
        // Null here; recap subclasses return their reward popup's name.
        return null;
    }

    public override void ShowScreen(params object[] input)
    {        
        _isClosing = false;      
        if (input != null)
        {
            // A non-T first input sets the field to null, so the started event of GetType is used;
            // with empty input the previous event stays unless it is null.
            if (input.Length > 0)            
                _tournamentEvent = input[0] as T;                            

            if (_tournamentEvent == null)            
                _tournamentEvent = GetEvent(GetType());
            
            if (input.Length > 1)
            {
                // A non-Action second input sets onClose to null, dropping an earlier callback.
                onClose = input[1] as System.Action;
            }
            if(input.Length > 2)
            {
                _earlyOut = input[2] as System.Action;
            }
        }
        if (_tournamentEvent == null)
            _tournamentEvent = _cachedTournamentEvent;

        if (_tournamentEvent == null)
        {
            Debug.LogError("TournamentEvent type: " + typeof(T) + " parameter is null "
            + "in ShowScreen method of TournamentPopup and no cached event found to display");
            return;
        }

        // Cached so a later show without a usable event redraws this one.
        _cachedTournamentEvent = _tournamentEvent;

        LoadUsers();
    }
}
