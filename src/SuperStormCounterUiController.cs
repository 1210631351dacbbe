/*
 * Shows the superstorm charge counter as "count/threshold" text, a tinted cloud and a progress
 * bar, and animates recent charge gains. On enable, if superstorm is unlocked, always-show mode
 * displays the counter at once; a pending recent delta plays the gain sequence; otherwise a
 * one-shot listener waits for the charges-awarded message. The gain sequence first shows the count
 * before the gain, plays intro and increase clips, pads the display to _secondsToShow, then idles
 * or plays the outro. It finally clears the recent delta in SuperStormAssistant so the same gain
 * is not replayed.
 */
using System;
using System.Collections;
using SharedCore;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SuperStormCounterUiController : MonoBehaviour
{
    public const string SuperStormCounterUpdateText = "SuperStormCounterUpdateText";

    [Required]
    [SerializeField] private GameObject _superStormCounter;
    [Required]
    [SerializeField] private TextMeshProUGUI _boltAmountText;
    [SerializeField]
    [Required]
    private TextMeshProUGUI _boltAmountIncreaseText;
    [SerializeField] private Animation _animation;
    [SerializeField] private bool _alwaysShow = false;

    [Space]
    [Tooltip("We have to special-case the main map counter")]
    [SerializeField] private bool _onRegionLevelButton = false;
    [SerializeField] private Image _cloudImage;
    [SerializeField] private Scrollbar _progressBarFill;
    [SerializeField] private GameObject _tint;
    [SerializeField] private float _chargeIdleTimeOnRegionButtonInSeconds = 0.5f;

    [Space]
    [SerializeField] private float _secondsToShow = 1.5f;
    [SerializeField] public string _introAnimName = "SuperStorm_Intro";
    [SerializeField] public string _outroAnimName = "SuperStorm_Outro";
    [SerializeField] public string _progressIdleAnimName = "SuperStorm_ProgressIdle";
    [SerializeField] public string _chargedIdleAnimName = "SuperStorm_ChargedIdle";
    [SerializeField] public string _chargeIncreaseAnimName = "SuperStorm_ChargeIncrease";
    [SerializeField] private Color _noChargeColor = new Color(255, 255, 255, 255);
    [SerializeField] private Color _chargedColor = new Color(210, 214, 225, 255);

    /// <summary>
    /// True from the start of the gain sequence until its idle or outro finishes; disabling the
    /// object also clears it.
    /// </summary>
    public bool AnimationsInProgress => _animationsInProgress;
    private bool _animationsInProgress;
    
    private void Reset() {}

    private void Awake()
    {
        // Without the required references or a SuperStormAssistant the counter is left untouched.
        if (!_superStormCounter
            || !_boltAmountText
            || !_boltAmountIncreaseText
            || !MonoService<SuperStormAssistant>.HasInstance())
        {
            return;
        }

        if (MonoService<SuperStormAssistant>.Instance.IsUnlocked)
        {
            UpdateStormCounter();
        }
    }

    private void OnEnable()
    {
        if (!_superStormCounter
            || !_boltAmountText
            || !_boltAmountIncreaseText
            || !MonoService<SuperStormAssistant>.HasInstance())
        {
            return;
        }

        if (_tint)
        {
            _tint.SetActive(false);
        }
        // The counter starts hidden and is shown only by always-show mode or by the gain sequence.
        _superStormCounter.SetActive(false);

        if (MonoService<SuperStormAssistant>.Instance.IsUnlocked)
        {
            if (_alwaysShow)
            {
                _superStormCounter.SetActive(true);
                UpdateStormCounter();
                PlayIdleAnimation();
            }
            else if (MonoService<SuperStormAssistant>.Instance.RecentChargeDelta > 0)
            {
                PlayChargeMeterUpdate();
            }
            else
            {
                // This listener removes itself when it fires, so one award message plays the
                // sequence once.
                Messenger.AddListener("SuperStormAssistant.SuperStormChargesAwarded", PlayChargeMeterUpdateFromMessage);
            }
        }
        
        Messenger.AddListener(SuperStormCounterUpdateText, UpdateStormCounterFromMessage);
    }
    
    private void OnDisable()
    {
        _animationsInProgress = false;
        Messenger.RemoveListener(SuperStormCounterUpdateText, UpdateStormCounterFromMessage);
        Messenger.RemoveListener("SuperStormAssistant.SuperStormChargesAwarded", PlayChargeMeterUpdateFromMessage);
    }

    private void PlayIdleAnimation()
    {
        if (MonoService<SuperStormAssistant>.Instance.IsSuperStormActive)
            _animation.Play(_chargedIdleAnimName);
    }

    private void PlayChargeMeterUpdateFromMessage()
    {
        Messenger.RemoveListener("SuperStormAssistant.SuperStormChargesAwarded", PlayChargeMeterUpdateFromMessage);
        PlayChargeMeterUpdate();
    }
    
    private void PlayChargeMeterUpdate()
    {
        // Shows the count before the gain, e.g. current 7 and delta 2 display "5/threshold", while
        // the "+2" label is set for the increase clip.
        UpdateStormCounter(true);
        if (_animation)
        {
            StartCoroutine(PlayAnimations(true));
        }
    }

    private IEnumerator PlayAnimations(bool playCounterUpdate)
    {
        _animationsInProgress = true;

        // Wait until other character animations have ended
        yield return new WaitUntil(() => !UIAssistant.IsAnyTweenOrAnimations());
        
        _superStormCounter.SetActive(true);
        _animation.Play(_introAnimName);
        yield return new WaitWhile(() => _animation.IsPlaying(_introAnimName));

        // The time spent on the increase clip counts toward _secondsToShow, e.g. 1.5 seconds total
        // with a 1.0 second clip leaves a 0.5 second wait.
        double timeInSecondsBeforeCounterUpdate = System.DateTime.Now.TimeOfDay.TotalSeconds;
        
        if (playCounterUpdate)
        {
            _animation.Play(_chargeIncreaseAnimName);
            yield return new WaitWhile(() => _animation.IsPlaying(_chargeIncreaseAnimName));
        }

        double elapsedTimeInSeconds = System.DateTime.Now.TimeOfDay.TotalSeconds - timeInSecondsBeforeCounterUpdate;
        float timeToWaitInSeconds = (float) (_secondsToShow - elapsedTimeInSeconds);
        
        yield return new WaitForSeconds(timeToWaitInSeconds);
        
        // When superstorm is active, off the region button the counter stays on the charged idle
        // and the flag clears immediately; every other case ends with the outro, and the flag
        // clears once the animation stops.
        if (MonoService<SuperStormAssistant>.Instance.IsSuperStormActive)
        {
            if (!_onRegionLevelButton)
            {
                _animation.Play(_chargedIdleAnimName);
                _animationsInProgress = false;
            }
            else
            {
                _animation.Play(_chargedIdleAnimName);
                yield return new WaitForSeconds(_chargeIdleTimeOnRegionButtonInSeconds);
                _animation.Play(_outroAnimName);
                StartCoroutine(WaitForAnims());
            }
        }
        else
        {
            _animation.Play(_outroAnimName);
            StartCoroutine(WaitForAnims());
        }

        // Clearing the delta stops a later enable from replaying the same gain.
        MonoService<SuperStormAssistant>.Instance.ResetRecentChargeDelta();
    }

    private IEnumerator WaitForAnims()
    {
        yield return new WaitWhile(() => _animation.isPlaying);

        _animationsInProgress = false;
    }

    private void UpdateStormCounterFromMessage()
    {
        UpdateStormCounter();
    }

    private void UpdateStormCounter(bool showPrevValue = false)
    {
        if (!_superStormCounter)
            return;
        
        int chargeCountToShow = MonoService<SuperStormAssistant>.Instance.CurrentChargeCount;
        if (showPrevValue)
            chargeCountToShow -= MonoService<SuperStormAssistant>.Instance.RecentChargeDelta;
        
        SetStormCounterText(chargeCountToShow);
        SetCloudColor(chargeCountToShow);
        SetProgressBar(chargeCountToShow);
    }

    private void SetStormCounterText(int chargeCountToShow)
    {
        if (!_boltAmountText)
            return;

        if (_boltAmountIncreaseText)
        {
            _boltAmountIncreaseText.text = "+" + MonoService<SuperStormAssistant>.Instance.RecentChargeDelta;
        }
        
        int chargesNeededToActivate = MonoService<SuperStormAssistant>.Instance.ChargeActivationThreshold;
        _boltAmountText.text = chargeCountToShow + "/" + chargesNeededToActivate;
    }

    private void SetCloudColor(int chargeCountToShow)
    {
        if (!_cloudImage)
            return;

        int chargesNeededToActivate = MonoService<SuperStormAssistant>.Instance.ChargeActivationThreshold;
        // The tint moves toward the no-charge color by the share of charges still missing, e.g.
        // threshold 10 and count 7 give 0.3; count 0 gives the no-charge color and a full count
        // gives the charged color.
        float colorTransitionT = (float)(chargesNeededToActivate - chargeCountToShow) / chargesNeededToActivate;
        _cloudImage.color = Color.Lerp(_chargedColor, _noChargeColor, colorTransitionT);
    }

    private void SetProgressBar(int chargeCountToShow)
    {
        if (!_progressBarFill)
            return;
        // Fill is the charged fraction, e.g. 7 of 10 gives 0.7.
        _progressBarFill.size = (float)chargeCountToShow / MonoService<SuperStormAssistant>.Instance.ChargeActivationThreshold;
    }
}
