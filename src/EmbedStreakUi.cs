/*
 * Shows a sunshine-streak flavour object in a popup while a SunshineStreak limited-time event is
 * active and the player is on the level the popup belongs to, and hides the toHide objects while
 * it is up. On enable, the flavour area is spawned once through the asset spawner, its
 * SunshineWindow and Animator are cached, and the animation starts from the event's current
 * streak. Otherwise TurnOff shows the toHide objects again.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class EmbedStreakUi : MonoBehaviour
{
	public AssetByGuidSpawnObject GuidObjectSpawner;
	public GameObject[] toHide;
	private SunshineWindow sunny;
	private Animator sunnyAnim;
	public bool AnimateTransitions = true;

	/// <summary>
	/// Captured from LevelProfile.Main on each enable and compared with the API manager's current
	/// level.
	/// </summary>
	private int popupLevelID = -1;
	
	// Use this for initialization
	void Start () {
		if(GuidObjectSpawner == null)
		{
			GuidObjectSpawner = gameObject.GetComponentInChildren<AssetByGuidSpawnObject>();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		if(GuidObjectSpawner == null)
		{
			GuidObjectSpawner = gameObject.GetComponentInChildren<AssetByGuidSpawnObject>();
		}
		popupLevelID = LevelProfile.Main.level;
		if(checkSunnyStreakEvent())
		{
			// only run the animation if it's in the level the popup is on
			if(ApiManager.Instance.CurrentLevel == popupLevelID)
			{
				// The flavour area is spawned only the first time; later enables reuse the cached
				// window.
				if(sunny == null)
				{
					LoadFlavourArea();
				}
				DoStreakSetup();
				ShowOtherObjects(false);
				GuidObjectSpawner.NodeForObject.gameObject.SetActive(true);
			}
			else
			{
				// On a different level the flavour object is turned off only if it was already
				// loaded; otherwise the toHide objects are left as they are.
				if(sunny)
				{
					TurnOff ();
				}
			}
		}
		else
		{
			// With no active event, the window and spawner node are hidden and the toHide objects
			// shown again.
			TurnOff();
		}

	}

	void TurnOff()
	{
		if(sunny)
		{
			sunny.gameObject.SetActive(false);
		}
		GuidObjectSpawner.NodeForObject.gameObject.SetActive(false);
		ShowOtherObjects(true);
	}

	void OnDiasable()
	{
		sunny.gameObject.SetActive(false);
		GuidObjectSpawner.NodeForObject.gameObject.SetActive(false);
		ShowOtherObjects(true);
	}

    void ShowOtherObjects(bool show)
	{
		for(int i = 0; i < toHide.Length; i++)
		{
			toHide[i].SetActive(show);
		}
	}

	// do we have an active sunshine streak event?
	bool checkSunnyStreakEvent()
	{
		// The cast yields null when no event is active or when the event is not a
		// SunshineStreakEvent, and both cases count as no event.
		SunshineStreakEvent currEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SunshineStreak) as SunshineStreakEvent;
		if(currEvent != null)
		{
			return true;
		}
		else
			return false;
	}

	void LoadFlavourArea()
	{
		GameObject flavourArea = GuidObjectSpawner.LoadAndSpawnObject();
		if(flavourArea != null)
		{
			sunny = flavourArea.GetComponentInChildren<SunshineWindow>();
			// With AnimateTransitions off, the window is set to play idle animations only.
			if(!AnimateTransitions)
			{
				sunny.SetAnimIdlesOnly();
			}
			sunnyAnim = flavourArea.GetComponentInChildren<Animator>();
		}
		else
		{
			Log.Error("SunshineStreakDialog StreakEventFlavorArea failed to load");
		}
		if(sunnyAnim != null)
		{
			DoStreakSetup();
		}
	}
	
	void DoStreakSetup()
	{
		// now do streak stuff
		if(sunny)
		{			
			sunny.gameObject.SetActive(true);
			GuidObjectSpawner.NodeForObject.gameObject.SetActive(true);
		}
		
		// setup anims
		if(sunnyAnim != null)
		{
			// set anim
			int currentStreak = 0; // that's day 1 for now
			// The streak is read from the event on each call and falls back to 0 when no event is
			// active.
			SunshineStreakEvent currEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SunshineStreak) as SunshineStreakEvent;
			if(currEvent != null)
				currentStreak = currEvent.CurrentStreak;
			sunny.InitAnims(currentStreak);
		}	
	}
}
