/*
 * Plays repeated point-gain callouts on a map icon when a message asks for them, and shows the
 * leaderboard rank in a label. A request stores the points and repeat count and marks an animation
 * pending only when points are above zero. If the icon is inactive, OnEnable plays it later,
 * provided the tournament instance exists. Each play runs a coroutine that spawns one callout
 * prefab under FxRoot per repeat and waits AnimationDuration seconds between spawns. The rank
 * label is refreshed on enable and when the "BadgeCollectLBshow" message arrives.
 */
using UnityEngine;
using System.Collections;
using SharedCore;
using TMPro;

public class BadgeCollectionTournamentMapUIIcon : MonoBehaviour {

	public static string OnFXRequested = "BadgeCollectionTournamentMapUIIcon.OnStarTournamentFXRequested";

	[Header("Prefabs")]
	[Space]
	private GameObject CollectionFX              = null;

	public Transform FxRoot; 

	public  bool showLBrank;
	public  TMP_Text leaderboardRankLabel;

	private int  _pointsGained = 0;
	private int  _repeats      = 0;
	private bool _pendingAnimation;
	public float AnimationDuration = 1.7f;

	protected void Awake()
	{
		Messenger.AddListener<int, int>(OnFXRequested, RequestStarFXAnimation);
		Messenger.AddListener("BadgeCollectLBshow", UpdateRankLabel);
	}

	protected void OnDestroy()
	{
		Messenger.RemoveListener<int, int>(OnFXRequested, RequestStarFXAnimation);
		Messenger.RemoveListener("BadgeCollectLBshow", UpdateRankLabel);
	}

	protected void OnEnable()
	{
		if (BadgeCollectionTournament.main == null)
		{
			Log.Error("BadgeCollectionTournament.main == null");
			return;
		}
		BadgeCollectionTournament.main.LoadAudio();
		PlayStarsFX();
		UpdateRankLabel ();
	}

	private void UpdateRankLabel()
	{
		if(showLBrank && leaderboardRankLabel!=null)
		{
			string rank = string.Empty;
			if (BadgeCollectionTournament.main != null)
			{
				rank = "#" + BadgeCollectionTournament.main.CurrentRank.ToString();
			}
			leaderboardRankLabel.text = rank;
			leaderboardRankLabel.SetAllDirty();
		}
	}

	private void RequestStarFXAnimation(int points, int repeats)
	{
		_pointsGained     = points;
		_repeats          = repeats;
		// Zero or negative points leave nothing pending, so OnEnable plays nothing for them.
		_pendingAnimation = _pointsGained > 0;

		if (isActiveAndEnabled)
		{
			PlayStarsFX();
		}
	}

	private void PlayStarsFX()
	{
		if (_pendingAnimation)
		{
			PlayStarTournamentGainAnimation(_pointsGained, _repeats);
		}
	}

	public void PlayStarTournamentGainAnimation(int points, int repeats)
	{
		// Cleared before starting so a later OnEnable does not replay the same request.
		_pendingAnimation = false;
		StartCoroutine(PlayAnimatonRepeats(points, repeats));
	}

	protected IEnumerator PlayAnimatonRepeats(int points, int repeats)
	{
		for(int i = 0; i < repeats; i++ )
		{
			BadgeCollectionMapCallout callout = SpawnCallout();

			if( callout == null )
			{
				Debug.LogError ("_starFXAnimation prefab is null");
				yield break;
			}

			callout.SetCallout(points);

			// Time.time is scaled game time, so a time scale of 0 holds the coroutine here.
			float timeout = Time.time + AnimationDuration;

			while(  timeout > Time.time )
			{
				yield return null;
			}
		}		
	}

	private BadgeCollectionMapCallout SpawnCallout()
	{
		BadgeCollectionMapCallout callout = null;
		CollectionFX = BadgeCollectionTournament.main.GetBadgeMapCollectFxPrefab ();
		GameObject go = Instantiate(CollectionFX );
		if( go )
		{
			go.transform.SetParent(FxRoot);
			// Set after parenting so the callout sits at FxRoot's origin at unit local scale.
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			callout = go.GetComponent<BadgeCollectionMapCallout>();
		}
		else
		{
			Debug.LogError ("_starFXAnimation prefab is null");
		}

		return callout;
	}
}
