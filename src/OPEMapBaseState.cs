/*
 * Base for event map states that resolves the active skinnable limited-time event for the
 * subclass's progression type and builds the region from that event. Entry is refused when no such
 * event exists; after the base enter the event is marked as entered, and on exit the base exit
 * runs before the event's own exit coroutine. Loading the region also turns off the event prefab's
 * jump-out, gives its canvas the region camera, and broadcasts which level the map should animate
 * from.
 */
using SharedCore;
using SharedCore.FiniteStateMachine;
using UnityEngine;
using System.Collections;


public abstract class OPEMapBaseState : OffPathRegionBaseState
{
	protected OPEMapBaseState() { }

	/// <summary>
	/// Last current level the map was animated for; -1 means none yet.
	/// </summary>
	private int _lastLevelAnimatedOnMap = -1;
	protected SkinnableLimitedTimeLevelEvent currentEvent;
	/// <summary>
	/// Falls back to -1 when no event is resolved.
	/// </summary>
	protected int _eventId { get { return currentEvent == null ? -1 : currentEvent.Id; } }


	protected override IEnumerator EnterStateCoroutine( State from )
	{
		ProgressionType progressionType = GetProgressionType();
		// Resolved again here, as in IsEnterAllowed, so the event is current when the base enter
		// loads the region.
		currentEvent = Level.ActiveEventForProgression( progressionType ) as SkinnableLimitedTimeLevelEvent;

		yield return base.EnterStateCoroutine( from );
		currentEvent.MarkEnteredLTLE();
	}


	protected override RegionManager.RegionDefinition GetRegionDefinition()
	{
		if ( currentEvent != null )
		{
			return currentEvent.GetRegionDefinition();
		}

		return null;
	}


	public override bool IsEnterAllowed
	{
		get
		{
			// This getter has a side effect: it sets currentEvent, which later calls rely on.
			ProgressionType progrssionType = GetProgressionType();
			currentEvent = Level.ActiveEventForProgression( progrssionType ) as SkinnableLimitedTimeLevelEvent;

			if ( currentEvent == null )
			{
				Debug.LogError( string.Format( "[OPEMapBaseState] Can't load into the event with progression type {0} event is null", Level.CurrentProgressionType ) ); 
				return false;
			}

			return true;
		}
	}


	protected override IEnumerator ExitStateCoroutine( State to )
	{
		yield return base.ExitStateCoroutine( to );		
		yield return _coroutineOwner.StartCoroutine( currentEvent.ExitEvent() );
	}


	protected override void SetupRegionBeforeActivate()
	{
		// When OPE event visual block is spawned setup its data. 
		SkinnableDialogParams eventSkinnableDialogParams = eventRegionGo.GetComponentInChildren<SkinnableDialogParams>( true );
		if ( eventSkinnableDialogParams == null )
		{
			Debug.LogError( "[OPEMapBaseState] Can't get SkinnableDialogParams component from OPE map prefab. " );
			return;
		}

		eventSkinnableDialogParams.ShowScreen( currentEvent );
	}


	protected override IEnumerator LoadRegion()
	{
		yield return base.LoadRegion();

		if ( eventRegionGo == null )
		{
			string eventInfo = string.Empty;
			if ( currentEvent != null )
			{
				eventInfo = string.Format( "Event name: {0} Id: {1}", currentEvent.Title, currentEvent.Id );
			}

			Debug.LogError( "[OPEMapBaseState] eventRegionGo == null. Can't spawn or get OPE event prefab. " + eventInfo );
			yield break;
		}

		// OPE map JumpOut component disable
		JumpOutUI opeMapJumpOut = eventRegionGo.GetComponentInChildren<JumpOutUI>( true );
		if ( opeMapJumpOut != null )
		{
			opeMapJumpOut.enabled = false;
		}

		Camera regionCamera = MonoService<RegionManager>.Instance.CurrentCamera;
		Canvas opeCanvas = eventRegionGo.GetComponent<Canvas>();
		if ( opeCanvas != null )
		{
			opeCanvas.worldCamera = regionCamera;
			Debug.Log( "[OPEMapBaseState] regionCamera: " + regionCamera.name + " opeCanvas: " + opeCanvas.name );
		}
		else
		{
			Debug.LogError( "[OPEMapBaseState] Can't get root canvas from ope map prefab. OPECanvas == null" );
		}
		
		int currentLevel = MonoSingleton<ApiManager>.Instance.GetLTLECurrentLevel( _eventId );
		// A first load, or no level gain since the last one, steps back one level; a gain steps
		// back two. For example, a first load at level 5 gives 4, going from 4 to 5 gives 3, and
		// staying at 5 gives 4.
		int modifier = _lastLevelAnimatedOnMap < 0 || _lastLevelAnimatedOnMap >= currentLevel ? 1 : 2;
		int eventLevel = currentLevel - modifier;
		_lastLevelAnimatedOnMap = currentLevel;
		Debug.Log("[OPEMapBaseState] LoadedIntoEventMapMessage: " + eventLevel + " currentLevel " + currentLevel + " modifier  _lastLevelAnimatedOnMap " + _lastLevelAnimatedOnMap);

		//
		// Wait one frame to avoid UI position flickering on Live Css Event 
		//
		yield return null;
			
		// Selected node on within Skinnable each OPE event creates listeners for this message
		Messenger.Broadcast<int>("MessengerEvents.GameEventsLoadedIntoEventMap", eventLevel );
		// The same level is broadcast under two event names.
		Messenger.Broadcast<int>("SkinnableLimitedTimeLevelEvent.LoadedIntoEventMap", eventLevel);
	}
}
