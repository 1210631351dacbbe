/*
 * A play button for a Royal Tournament stage that also fires the stage-passed animator trigger
 * each time a scroll grant message arrives. If the button is inactive when a grant arrives, the
 * trigger waits for the next OnEnable. Several grants while inactive collapse into a single
 * trigger, because the pending state is one flag.
 */
using JetBrains.Annotations;
using SyleRex.TG.Tools;
using SharedCore;
using UnityEngine;

public class RoyalTournamentStageButton : RoyalTournamentPlayButton
{
    public static string OnRequestRewardAnimations = "RoyalTournamentStageButton.OnReguestAnimation";
    public LeaderboardMapButtonTitle ButtonText;

    public Animator StageAnimator;
    public string StagePassedTrigger = "StagePassed";
    private int _stagePassedTriggerHash;


    private bool _pendingAnimation;

    [Space, Header("FX")]
    public Transform FXRoot;
    public Transform ScrollFlyDestination;

    private GameObject RTeventButton;

    protected void Awake()
    {
        // Hashed once, so each play uses the cached id instead of the string.
        _stagePassedTriggerHash = Animator.StringToHash(StagePassedTrigger);
        if (StagePassedTrigger == null)
        {
            Debug.Log("Please assing animator in RoyalTournamentStageButton");
        }

        // Subscribed from Awake until OnDestroy, so grants are noticed even while the object is
        // inactive.
        Messenger.AddListener<int>("RoyalTournamentScrollGrantedEvent", OnScrollGranted);
    }


    protected void Start()
    {
        ButtonText.UpdateText();
    }

    protected void OnDestroy()
    {
        Messenger.RemoveListener<int>("RoyalTournamentScrollGrantedEvent", OnScrollGranted);
    }

    protected void OnEnable()
    {
        if (_pendingAnimation)
        {
            PlayStageCompletedAnimation();
        }
    }


    private void OnScrollGranted(int amount)
    {
        OnRewardAnimationsRequested();
    }


    public void OnRewardAnimationsRequested()
    {
        if (gameObject.activeInHierarchy)
        {
            PlayStageCompletedAnimation();
        }
        else
        {
            _pendingAnimation = true;
        }
    }

    /// <summary>
    /// Most useful way it to rigester this method in Animator -> Events
    /// </summary>
    public void OnUpdateText()
    {
        ButtonText.UpdateText();
    }

    public void PlayStageCompletedAnimation()
    {
        // The trigger fires whatever the animator's current state is; clearing the flag afterwards
        // stops OnEnable from playing it again.
        StageAnimator.SetTrigger(_stagePassedTriggerHash);
        _pendingAnimation = false;
    }
}
