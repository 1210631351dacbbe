/*
 * Drives one card in the level-up dialog, a single reward tier with a progress slider, labels,
 * chest sprite and state animations. Init must run first: it stores the dialog, the tier data and
 * the previous tier's threshold, and every later progress check reads the live collection value
 * through that dialog. Init then starts WaitInitAnimState, which settles the card into its locked,
 * in-progress, claimable or completed look before the intro plays. Claiming runs from ClaimUpgrade
 * through LevelUpManager's callback to PlayOnClaimed, which hands control back to the dialog's
 * post-claim flow. The dialog can then run UpdatePostClaim on each card to advance its state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class LevelUpCard : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _thresholdLabel;
    [SerializeField] private TextMeshProUGUI _levelLabel;
    public Localize UpgradeNameLocalizeComponent;
    [SerializeField] private Slider _slider;
    [SerializeField] private TextMeshProUGUI _sliderHandleLabel;
    [SerializeField] private TextMeshProUGUI _tapMessageLabel;
    private float _cachedSliderPos;
    [SerializeField] private Image _chestVisual;
    [SerializeField] private Animation _animations;
    [SerializeField] private string _intro_Anim;
    [SerializeField] private string _locked_Idle;
    [SerializeField] private string _inProgress_Idle;
    [SerializeField] private string _inProgress_Transition;
    [SerializeField] private string _claimable_Idle;
    [SerializeField] private string _claimable_Transition;
    [SerializeField] private string _completed_Idle;
    [SerializeField] private string _tap_Anim;
    [SerializeField] private TMP_Text _labelAbilityDescription;
    
    public LevelUpgradeRewardData Data { get; private set; }

    /// <summary>
    /// Reads through _dialog on every access, so it is only usable after Init has assigned the
    /// dialog.
    /// </summary>
    private int CurrentCollectionValue => _dialog.CurrentCollectionValue;
    public bool IsPlayingIntro { get; private set; }

    /// <summary>
    /// The translated term must contain "{0}", which Init replaces with the level number, e.g.
    /// level 3 gives "Level 3" from "Level {0}".
    /// </summary>
    [SerializeField] private string _levelLocKey = "Collections_Btn_Level";  // LOC_LEVEL {0}
    [SerializeField] private string _chestPreviewLocKey = "Upgrades_Claude_Gift";

    private int _level;
    private int _previousThreshold;
    private LevelUpDialog _dialog;

    private const string _sliderAnimFinished = "LevelUpCard._sliderAnimFinished";
    
    private enum LevelUpRewardType
    {
        none,
        lightning_bolt,
        thunder_enchant,
        emote
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        // Stopping the animation and pending coroutines means no intro, claim or post-claim
        // sequence continues while the card is inactive.
        StopAllCoroutines();
        _animations.Stop();
    }

    public void Init(LevelUpDialog dialog, LevelUpgradeRewardData data, bool isFirstClaimable, int previousThreshold,
        int level, int descRewardAmount)
    {
        _dialog = dialog;
        Data = data;
        _previousThreshold = previousThreshold;
        _level = level;

        // The slider spans only this tier, from the previous threshold to this one, e.g. previous
        // 100, threshold 250 and current 180 puts the handle at 180 within 100–250.
        InitSlider(_previousThreshold, Data.Threshold);
        SetSliderToCurrent(CurrentCollectionValue);
        
        _thresholdLabel.text = Data.Threshold.ToString();
        string levelStr = "LOC_LEVEL {0}";
        LocalizationManager.TryGetTermTranslation(_levelLocKey, out levelStr);
        _levelLabel.text = levelStr.Replace("{0}", _level.ToString());

        // The sprite is only replaced when the data names a chest visual and the card has an
        // image; an unspecified type or a missing sprite is logged and the card carries on.
        if (!string.IsNullOrEmpty(Data.ChestVisual) && _chestVisual)
        {
            var rewardVisual = Data.ChestVisualType;
            if (rewardVisual != RewardVisual.unspecified)
            {
                _chestVisual.sprite = _dialog.GetChestVisual(rewardVisual);
                if (_chestVisual.sprite == null)
                {
                    Log.Error("LevelUpCard chest visual sprite is null, ID: " + Data.Id);
                }
            }
            else
            {
                Log.Error("LevelUpCard is using unspecified chest visual, ID: " + Data.Id);
            }
        }

        SetDescriptionData(descRewardAmount);

        StartCoroutine(WaitInitAnimState(isFirstClaimable));
    }

    private void SetDescriptionData(int descRewardAmount)
    {
        // Only a description still holding a "{0}" placeholder is filled, so once replaced, later
        // calls leave the text unchanged.
        if (_labelAbilityDescription && !string.IsNullOrEmpty(_labelAbilityDescription.text) &&
            _labelAbilityDescription.text.Contains("{0}"))
        {
            // With descRewardAmount 5 the label shows 4 when any reward reduces the superstorm
            // charge threshold, and 6 otherwise.
            int descAmountToShow = Data.Rewards.Any(rd => rd.Type == RewardType.superstorm_reduce_charge_threshold)
                ? descRewardAmount - 1
                : descRewardAmount + 1;
            _labelAbilityDescription.text = _labelAbilityDescription.text.Replace("{0}", descAmountToShow.ToString());
        }
    }

    /// <summary>
    /// The state is chosen in priority order: owned, then first claimable, then progress at or past
    /// the previous threshold, else locked. The card is kept at zero scale while that state clip
    /// plays, then restored before the intro; with onlyIntro the state step is replaced by a
    /// two-frame wait. IsPlayingIntro stays true until the intro clip ends.
    /// </summary>
    public IEnumerator WaitInitAnimState(bool isFirstClaimable, bool onlyIntro = false)
    {
        IsPlayingIntro = true;

        Vector3 cachedScale = transform.localScale;
        transform.localScale = Vector3.zero;

        if (!onlyIntro)
        {
            if (Data.IsOwned)
            {
                _animations.Play(_completed_Idle);
            }
            else if (isFirstClaimable)
            {
                _animations.Play(_claimable_Idle);
            }
            else if (CurrentCollectionValue >= _previousThreshold)
            {
                _animations.Play(_inProgress_Idle);
            }
            else
            {
                _animations.Play(_locked_Idle);
            }
            
            yield return new WaitWhile(() => _animations.isPlaying);
        }
        else
        {
            yield return null;
            yield return null;
        }

        transform.localScale = cachedScale;
        _animations.Play(_intro_Anim);
        yield return new WaitWhile(() => _animations.isPlaying);
        IsPlayingIntro = false;
    }

    public void UpdateData(LevelUpgradeRewardData data)
    {
        Data = data;
    }

    public void InitSlider(int minValue, int maxValue)
    {
        _slider.minValue = minValue;
        _slider.maxValue = maxValue;
    }

    public void SetSliderToCurrent(int value)
    {
        _slider.value = value;
        _sliderHandleLabel.text = value.ToString();
        // The handle is hidden at or beyond the top of the range and below its bottom, e.g. range
        // 100–250 hides it at 250 or 90 and shows it at 180.
        _slider.handleRect.gameObject.SetActive(!(value >= _slider.maxValue || value < _slider.minValue));
    }

    private void AnimateSliderToCurrent()
    {
        StartCoroutine(DoAnimateSlider());
    }

    private IEnumerator DoAnimateSlider()
    {
        yield return null;
    }

    private void OnSliderAnimFinished(float prevEndPos)
    {
        // The slider is re-animated only once progress has reached this tier's start and the
        // previous end position did not pass the tier threshold.
        if (CurrentCollectionValue >= _previousThreshold && prevEndPos <= Data.Threshold) {
            AnimateSliderToCurrent();
        }
    }

    public void ClaimUpgrade()
    {
        // PendingClaim is raised before the manager call, and OnUpgradeClaimed runs as the
        // manager's callback.
        _dialog.PendingClaim = true;
        MonoService<LevelUpManager>.Instance.ClaimUpgrade(Data, OnUpgradeClaimed, false);
    }

    private void OnUpgradeClaimed()
    {
        StartCoroutine(PlayOnClaimed());
    }

    private IEnumerator PlayOnClaimed()
    {
        // The claimable-to-completed transition must finish before the completed idle and the
        // dialog's post-claim flow start.
        _animations.Play(_claimable_Transition);
        yield return new WaitWhile(() => _animations.isPlaying);
        _animations.Play(_completed_Idle);
        _dialog.StartPostClaimFlow();
    }

    public IEnumerator UpdatePostClaim()
    {
        // Owned cards keep their completed state and are skipped.
        if (Data.IsOwned)
        {
            yield break;
        }
        yield return StartCoroutine(DoUpdatePostClaim());
    }

    private IEnumerator DoUpdatePostClaim()
    {
        // Progress at or above this tier's threshold moves the card from in-progress into
        // claimable; otherwise it only replays the in-progress idle.
        if (CurrentCollectionValue >= Data.Threshold)
        {
            _animations.Play(_inProgress_Transition);
            yield return new WaitWhile(() => _animations.isPlaying);
            _animations.Play(_claimable_Idle);
        }
        else
        {
            _animations.Play(_inProgress_Idle);
            yield return new WaitWhile(() => _animations.isPlaying);
        }
    }

    public void OnLocalizeLockedMessage()
    {
        // Inserts this tier's threshold into the translation currently being produced by the
        // Localize component.
        Localize.MainTranslation = Localize.MainTranslation.Replace("{0}", Data.Threshold.ToString());
    }

    public void OnLockedTap()
    {
        // A tap is ignored while any clip is playing, so repeated taps do not restart the tap
        // animation.
        if (!_animations.isPlaying)
        {
            _animations.Play(_tap_Anim);
        }
    }

    public void ShowRewardPreview()
    {
        // The popup shows this tier's rewards under the chest name translated from
        // _chestPreviewLocKey.
        string chestName = string.Empty;
        LocalizationManager.TryGetTermTranslation(_chestPreviewLocKey, out chestName);
        UIAssistant.Instance.ShowPopup("GenericRewardPreviewPopup", new RewardData.RewardSet {
            LocalizedName = chestName, 
            Rewards = Data.Rewards
        });
    }
}
