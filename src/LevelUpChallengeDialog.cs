/*
 * Opens the level-up challenge announcement at most once while the static shown flag stays set,
 * and keeps its progress text and timer current. ShowEventAnnouncement decides whether to open the
 * dialog; Show opens it, and ShowScreen then starts the progress meter. While enabled, the dialog
 * listens for target value changes and rewrites the timer and the text. Close and OK clicks use
 * ControlAssistant.BackTimeOut and button interactability so that one press does not act twice.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

using SharedCore;

public class LevelUpChallengeDialog : GameEventMapDialog
{
    private static bool shown = false;

    [Header("LevelUpChallengeDialog")]

    [Header("ProgressMeter")]
    [Space]
    public ChallengeEventProgressMeter ProgressMeter;

    private ChallengeEvent _challengeEvent;

    /// <summary>
    /// Casts the base _activeEvent once and caches it. Later changes to _activeEvent are not seen.
    /// </summary>
    private ChallengeEvent challengeEvent
    {
        get
        {
            if (_challengeEvent == null)
            {
                _challengeEvent = (ChallengeEvent)_activeEvent;
            }
            return _challengeEvent;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        Messenger.AddListener(ChallengeEventEvents.OnTargetValueChanged, OnTargetValueChanged);

        // Re-enables close buttons that OnCloseClick disabled, so the dialog can be closed again
        // after it reopens.
        for (int i = 0; i < CloseButtons.Length; i++)
        {
            if (CloseButtons[i] == null)
            {
                continue;
            }
            FrameGatedButton btn = CloseButtons[i].GetComponentInChildren<FrameGatedButton>();
            if (btn != null)
            {
                btn.interactable = true;
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener(ChallengeEventEvents.OnTargetValueChanged, OnTargetValueChanged);
    }

    public static void ShowEventAnnouncement(LimitedTimeEventAssistant.EventType EventType, Action SequenceComplete = null)
    {
        ChallengeEvent ev = MonoService<ChallengeEventAssistant>.Instance.GetEvent(EventType);
        if (ev != null)
        {
            // A finished event, or a session that has already started levels, skips the dialog for
            // good: shown is set and SequenceComplete runs right away.
            if (ev.GetEventProgress().IsFinished || (SessionAssistant.main && SessionAssistant.main.levelsStarted > 0))
            {
                shown = true;
                if (SequenceComplete != null)
                {
                    SequenceComplete();
                }
                return;
            }
                       
            if (!shown)
            {
                Show(ev, SequenceComplete);
                return;
            }
        }

        // Reached when no event exists or the dialog was already shown. The caller's sequence
        // still continues.
        if (SequenceComplete != null)
        {
            SequenceComplete();
        }
    }

    public static void Show(ChallengeEvent activeEvent, Action SequenceComplete = null)
    {
        // Repeat calls never reopen the dialog but still run the callback, so callers are not left
        // waiting.
        if (shown)
        {
            if (SequenceComplete != null)
            {
                SequenceComplete();
            }
            return;
        }
        UIAssistant.Instance.ShowDialog("LevelUpChallengeDialog",activeEvent, SequenceComplete);
        // Set after ShowDialog, so from here on the flag marks the dialog as already requested.
        shown = true;
    }

    public override void ShowScreen(params object[] input)
    {
        base.ShowScreen(input);

        if (ProgressMeter)
        {
            // Started on UIAssistant rather than on this component, so disabling this dialog does
            // not stop the meter coroutine.
            UIAssistant.Instance.StartCoroutine(ProgressMeter.SetMeterForEvent(challengeEvent));
        }
    }

    public void OnCloseClick()
    {
        // Clicks are ignored while BackTimeOut is above zero; OnOkButtonClicked sets it to 1.
        if (ControlAssistant.BackTimeOut > 0) return;
        
        // Only the second close button is disabled here. OnEnable turns it back on.
        if (CloseButtons.Length > 1 && CloseButtons[1] != null)
        {
            FrameGatedButton btn = CloseButtons[1].GetComponentInChildren<FrameGatedButton>();
            if(btn != null)
            {
                btn.interactable = false;
            }
        }
        
        UIAssistant.Instance.ShowPreviousDialog();
    }

    public void OnClaimClicked()
    {
        UIAssistant.Instance.ShowPreviousDialog();
    }

    public void OnOkButtonClicked()
    {
        ControlAssistant.BackTimeOut = 1f;
        UIAssistant.Instance.ShowPreviousDialog();
    }

    public void OnTargetValueChanged()
    {
        SetTimer();
        SetContentText();
    }

    public override void SetContentText()
    {
        if (_activeEvent == null)
        {
            if (TextTargetsToReward)
                TextTargetsToReward.text = "0";
            return;
        }

        bool completed = _activeEvent.IsEventCompleted();

        if (TextTargetsToRewardCompleted)
            TextTargetsToRewardCompleted.gameObject.SetActive(completed);

        if (TextTargetsToReward)
            TextTargetsToReward.gameObject.SetActive(!completed);

        if (!completed)
        {
            int levelCount = challengeEvent.GetTargetsLeftToNextInterval();

            // The plural form applies only above one. With 3 levels left, I2TargetPluralKey is
            // used and "3" replaces the placeholder; with 1 or 0 the singular key is used.
            bool isPluralForm = (levelCount > 1);

            var termKey = isPluralForm ? I2TargetPluralKey : I2TargetSingularKey;

            if (!LocalizationManager.TryGetTermTranslation(termKey, out _textTargetsToRewardLocalized))
            {
                // A missing term shows as the key wrapped in ## markers, so it stands out on
                // screen.
                _textTargetsToRewardLocalized = "## " + termKey + " ##"; //indicating that something wrong with loc keys
            }

            _textTargetsToRewardLocalized = _textTargetsToRewardLocalized.Replace("{[LEVEL_COUNT]}", levelCount.ToString());

            if (TextTargetsToReward)
                TextTargetsToReward.text = _textTargetsToRewardLocalized; 
        }
    }



    public static bool IsNeedToShowEventAnnounceGameStart(bool isCheckForMapTask, LimitedTimeEventAssistant.EventType eventType)
    {
        // Delegates to ChallengeEventAssistant's check that the event is active, unlocked and not
        // complete.
        return MonoService<ChallengeEventAssistant>.Instance.IsEventActiveUnlockedAndNotComplete(eventType);
    }
}
