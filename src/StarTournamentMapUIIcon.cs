/*
 * Plays star-gain animations on the map icon for the Star Tournament. A Messenger request with a
 * star count and a repeat count marks the animation as pending; it plays now if possible,
 * otherwise on the next OnEnable. The effect prefab is loaded once under FxRoot and reused. The
 * clip is picked by star count from AnimationForStarNames and played once per repeat.
 */
using System.Collections;
using SharedCore;
using UnityEngine;


public class StarTournamentMapUIIcon : MonoBehaviour
{
    public static string OnStarTournamentFXRequested = "StarTournamentMapUIIcon.OnStarTournamentFXRequested";

    [Header("Prefabs"), Space]
    public AssetByGuidBundleReference MapIconStarsSFX;

    public Transform FxRoot;

    private GameObject _starFXObject;
    private Animation _starFXAnimation;

    private int _starsGained;
    private int _repeats;
    private bool _isAnyStarsGained;
    private bool _pendingAnimation;

    [Header("Animation names"), Space]
    public string[] AnimationForStarNames = { "StarTournament_1StarAwarded", "StarTournament_2StarsAwarded", "StarTournament_3StarsAwarded" };
    private string _currentAnimationName = string.Empty;

    protected void Awake()
    {
        Messenger.AddListener<int, int>(OnStarTournamentFXRequested, RequestStarFXAnimation);
    }

    protected void OnEnable()
    {
        PlayStarsFX();
    }

    private void RequestStarFXAnimation(int stars, int repeats)
    {
        _starsGained = stars;
        _repeats = repeats;
        _isAnyStarsGained = _starsGained > 0;
        _pendingAnimation = _isAnyStarsGained;

        PlayStarsFX();
    }

    private void PlayStarsFX()
    {
        if (_pendingAnimation)
        {
            PlayStarTournamentGainAnimation(_starsGained, _repeats);
        }
    }

    public void PlayStarTournamentGainAnimation(int starsGained, int repeats)
    {
        SpawnStarFX();

        // Every early return keeps the request pending, so a missing effect, an out-of-range star
        // count or an inactive object leads to another try on the next OnEnable.
        if (_starFXAnimation == null)
        {
            Debug.LogError("_starFXAnimation prefab is null");
            return;
        }

        // Valid counts run from 1 to the number of clip names, which is 3 by default.
        if (AnimationForStarNames.Length < starsGained || starsGained <= 0)
        {
            Debug.LogError(" There no animation for " + starsGained + " stars gained");
            return;
        }

        _currentAnimationName = AnimationForStarNames[starsGained - 1];
        var animationLenght = _starFXAnimation[_currentAnimationName].length;

        // A coroutine cannot start on an inactive object, so the request stays pending for OnEnable.
        if (!gameObject.activeInHierarchy)
            return;

        StartCoroutine(PlayAnimationRepeats(_currentAnimationName, animationLenght, repeats));

        _isAnyStarsGained = _pendingAnimation = false;
    }

    public IEnumerator PlayAnimationRepeats(string animationName, float animationLenght, int repeats = 1)
    {
        // Each repeat rewinds the clip and waits one clip length; e.g. a length of 0.8 s with 2
        // repeats finishes 1.6 s after the start.
        var timer = Time.time + animationLenght;
        for (int i = 0; i < repeats; i++)
        {
            _starFXAnimation.Rewind(animationName);

            _starFXAnimation.Play(animationName);

            while (timer > Time.time)
                yield return null;
            timer = Time.time + animationLenght;
        }
    }

    private void SpawnStarFX()
    {
        // Loaded only on first use; later calls reuse the same object and its Animation component.
        if (_starFXObject == null)
        {
            _starFXObject =
                ContentAssistant.main.LoadFromBundleRectTranformSync(MapIconStarsSFX, FxRoot.transform);
            _starFXAnimation = _starFXObject.GetComponent<Animation>();
        }
    }
}
