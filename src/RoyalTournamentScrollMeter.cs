/*
 * Shows today's granted Royal Tournament scrolls against the daily maximum, as text and as a bar.
 * Grant messages raise a lag, and each scroll-amount change lowers it by one. The shown count is
 * the server's granted total minus that lag, so the count catches up one change at a time.
 */
using SharedCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RoyalTournamentScrollMeter : MonoBehaviour
{
    public TextMeshProUGUI CounterText;
    public Scrollbar MeterBar;
    public float UpdateTickLength = 1f;
    /// <summary>
    /// Shared by every meter instance; -1 means the server count has not been read yet.
    /// </summary>
    public static int _cachedScrolls = -1;
    /// <summary>
    /// Points at the meter that ran Awake most recently.
    /// </summary>
    public static RoyalTournamentScrollMeter m;

    private float _timer;
    private float _rtScrollIncrementLag;

    private void Awake()
    {
        m = this;
    }

    protected void OnEnable()
    {
        if (_cachedScrolls < 0)
        {
            _cachedScrolls = ApiManager.Instance.RoyalTournamentScrollsGrantedToday;
        }

        SetValues(true);

        Messenger.AddListener(TalesManager.Events.OnScrollsAmountChanged, ResetScrollLagAndSetValues);
        Messenger.AddListener<int>("RoyalTournamentScrollGrantedEvent", ReactToRtScrollGranted);
    }

    protected void OnDisable()
    {
        Messenger.RemoveListener(TalesManager.Events.OnScrollsAmountChanged, ResetScrollLagAndSetValues);
        Messenger.RemoveListener<int>("RoyalTournamentScrollGrantedEvent", ReactToRtScrollGranted);
    }

    public void UpdateUI()
    {
        _cachedScrolls = ApiManager.Instance.RoyalTournamentScrollsGrantedToday;
        SetValues(false);
    }

    private void ReactToRtScrollGranted(int change)
    {
        _rtScrollIncrementLag += change;
    }

    private void ResetScrollLagAndSetValues()
    {
        // Never drops below 0, so extra changes with no pending grants do not push the count above
        // the server total.
        _rtScrollIncrementLag = Mathf.Max(0, _rtScrollIncrementLag - 1);
        SetValues(false);
    }

    private void SetValues(bool useCached = false)
    {
        if (gameObject == null)
        {
            Debug.LogError("gameObject == null. Meter has been destroyed but some script still hold the reference to it");
            return;
        }

        int max = MonoService<TalesManager>.Instance.MaximumRoyalTournamentScrollsPerDay;
        // e.g. with 5 granted today, a lag of 2 and a max of 10: current is 3, the text reads
        // "3/10" and the bar size is 0.3.
        float current = useCached ? _cachedScrolls : Mathf.Max(0, Mathf.Min(max, ApiManager.Instance.RoyalTournamentScrollsGrantedToday - _rtScrollIncrementLag));
        _cachedScrolls = (int)current;
        CounterText.text = $"{current}/{max}";

        MeterBar.size = (current / max);
    }
}
