/*
 * Shows the current level number on a Royal Tournament level button, using a localized template.
 * Each OnEnable looks up the first active tournament event, rewires the click listener, and
 * extracts the brace placeholder from the label's localized term. UpdateUI replaces that
 * placeholder with ApiManager's current level, both after Init and whenever the region UI update
 * message arrives. The message listener lives from Awake to OnDestroy, so it also fires while the
 * object is disabled.
 */
using I2.Loc;
using Sirenix.OdinInspector;
using SharedCore;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class RoyalTournamentLevelButtonUI  : MonoBehaviour
{
    [Header("Buttons")]
    [Space]
    [SerializeField, Required]
    Button _levelButton;

    [SerializeField]
    TextMeshProUGUI _levelLabel;
    private string _locDefaultText;
    private string _locLevelNum;

    private RoyalTournamentEvent _event;

    [SerializeField]
    private ProgressionType _mapType = ProgressionType.RoyalTournament;

    //---------------------------------------
    // Unity Methods
    //---------------------------------------
    void Awake()
    {
        Messenger.AddListener("RegionManager.UpdateRegionUiEvent", UpdateUI);
    }    
    void OnDestroy()
    {
        Messenger.RemoveListener("RegionManager.UpdateRegionUiEvent", UpdateUI);    
    }
    void OnEnable()
    {
        InitEvent();
        Init();
    }

    //---------------------------------------
    // Methods
    //---------------------------------------
    private void InitEvent()
    {
        _event = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.RoyalTournamentEvent) as RoyalTournamentEvent;
        if (_event == null)
        {
            Debug.LogError("Cant find active RoyalTournament event");
        }
    }
    private void Init()
    {
        // OnEnable runs every time the object is enabled. Clearing first keeps the click handler
        // from stacking up across enable cycles.
        _levelButton.onClick.RemoveAllListeners(); // Clean to avoid duplications
        _levelButton.onClick.AddListener(OnLevelButtonClicked);
        if (_levelLabel != null)
        {
            Localize _levelLabelTerm = _levelLabel.gameObject.GetComponent<Localize>();
            if (_levelLabelTerm != null)
            {
                string _locTerm = _levelLabel.gameObject.GetComponent<Localize>().Term;
                if (LocalizationManager.TryGetTermTranslation(_locTerm, out _locDefaultText))
                {
                    // Only the first brace pair is taken. For example, "Level {0}" gives a start
                    // of 6 and an end of 8, so the substring of length 3 is "{0}".
                    int locCharStart = _locDefaultText.IndexOf("{");
                    int locCharEnd = _locDefaultText.IndexOf("}");

                    _locLevelNum = _locDefaultText.Substring(locCharStart, (locCharEnd - locCharStart) + 1);
                }
            }
        }
        else
        {
            Debug.LogError("Can't get TextMeshProUGUI - _levelLabel from region level button UI");
        }

        UpdateUI();
    }

    public void UpdateUI()
    {
        UpdateLevelButton();
    }
    private void UpdateLevelButton()
    {
        // This returns early until Init has found both a template and a placeholder. That happens,
        // for example, when the update message arrives before the first enable or the label has no
        // Localize term.
        if (_locDefaultText == null || string.IsNullOrEmpty(_locLevelNum))
        {
            return;
        }
        // The placeholder is replaced with the player's current level, so "Level {0}" becomes
        // "Level 42".
        _levelLabel.text = _locDefaultText.Replace(_locLevelNum, ApiManager.Instance.CurrentLevel.ToString());
        _levelLabel.gameObject.SetActive(true);
    }

    public void OnLevelButtonClicked()
    {
        if (_mapType == ProgressionType.RoyalTournament)
        {
        }
    }

    /// <summary>
    /// Broadcasts a request for the main map state.
    /// </summary>
    public void OnRegionCompletedClicked()
    {
        Messenger.Broadcast("MessengerEvents.MainMapStateOnMapStateRequest");
    }
}
