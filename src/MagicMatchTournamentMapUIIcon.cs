/*
 * Plays point-gain callouts on the map icon for the Magic Match tournament. A Messenger request
 * carries points and a repeat count. It plays at once if the icon is active; otherwise it stays
 * pending for the next OnEnable, which also loads the event's audio. Each repeat spawns a callout
 * from a bundle under FxRoot, sets its number, and waits AnimationDuration seconds before the
 * next.
 */
using System.Collections;
using SharedCore;
using UnityEngine;


public class MagicMatchTournamentMapUIIcon : MonoBehaviour
{
    public static string OnFXRequested = "MagicMatchTournamentMapUIIcon.OnStarTournamentFXRequested";


    [Header("Prefabs"), Space]
    public AssetByGuidBundleReference CollectionFX;

    public Transform FxRoot;

    private int _pointsGained;
    private int _repeats;

    /// <summary>
    /// Set only by a request with points above zero and cleared when playback starts, so a pending
    /// request plays at most once.
    /// </summary>
    private bool _pendingAnimation;

    public float AnimationDuration = 1.7f;

    protected void Awake()
    {
        Messenger.AddListener<int, int>(OnFXRequested, RequestStarFXAnimation);
    }

    protected void OnDestroy()
    {
        Messenger.RemoveListener<int, int>(OnFXRequested, RequestStarFXAnimation);
    }

    protected void OnEnable()
    {
        if (MagicMatchTournament.main == null)
        {
            Log.Error("MagicMatchTournament.main == null");
        }
        else
        {
            MagicMatchTournament.main.LoadMMAudio();
            PlayStarsFX();
        }
    }

    private void RequestStarFXAnimation(int points, int repeats)
    {
        _pointsGained = points;
        _repeats = repeats;
        _pendingAnimation = _pointsGained > 0;

        PlayStarsFX();
    }

    private void PlayStarsFX()
    {
        // Coroutines cannot start on an inactive object, so requests that arrive while inactive
        // wait for OnEnable.
        if (_pendingAnimation && gameObject.activeInHierarchy)
        {
            PlayStarTournamentGainAnimation(_pointsGained, _repeats);
        }
    }

    public void PlayStarTournamentGainAnimation(int points, int repeats)
    {
        _pendingAnimation = false;
        StartCoroutine(PlayAnimatonRepeats(points, repeats));
    }

    protected IEnumerator PlayAnimatonRepeats(int points, int repeats)
    {
        for (int i = 0; i < repeats; i++)
        {
            var callout = SpawnCallout();

            if (callout == null)
            {
                Debug.LogError("_starFXAnimation prefab is null");
                yield break;
            }

            callout.SetCallout(points);

            // Uses game time, so e.g. three repeats at 1.7 s spawn callouts at 0, 1.7 and 3.4 s
            // and finish at 5.1 s.
            var timeout = Time.time + AnimationDuration;

            while (timeout > Time.time)
                yield return null;
        }
    }

    private MagicMatchMapCallout SpawnCallout()
    {
        MagicMatchMapCallout calloutScript = null;

        var calloutObject = ContentAssistant.main.LoadFromBundleRectTranformSync(CollectionFX, FxRoot);

        if (calloutObject)
        {
            calloutScript = calloutObject.GetComponent<MagicMatchMapCallout>();
        }
        else
        {
            Debug.LogError("_starFXAnimation prefab is null");
        }

        return calloutScript;
    }
}
