/*
 * Game state that loads and starts a level when entered and tears it down when left, running each
 * step as a coroutine on the CharmKing singleton. Entering waits for UI animations, hides the map
 * region, reloads the level if new config was applied, builds the field, waits for background
 * baking, then starts the session and shows the Field dialog. Leaving reapplies any new config,
 * fades the music, waits, then hides the dialog, removes the field and unloads resources.
 * Reentering runs the full exit and then the full enter, passing this state as both origin and
 * target.
 */
using UnityEngine;
using System.Collections;
using SharedCore;
using SharedCore.FiniteStateMachine;

/// <summary>
/// Level gameplay state
/// </summary>
public class LevelGameplayState : CoroutineConcreteState
{
	protected override MonoBehaviour _coroutineOwner
	{
		get { return MonoSingleton<CharmKing>.Instance; }
	}
	
	protected override IEnumerator EnterStateCoroutine( State from )
	{
		yield return UIAssistant.WaitWhileAnyTweenOrAnimations( false );
		
		MonoService<RegionManager>.Instance.HideCurrentRegion( true );
		Messenger.Broadcast( SessionAssistantEvents.OnLevelStartedEarlyEvent );
		
		// Read once, so the config reload and the audio and games-played setup below all use the
		// same main-path versus event choice.
		bool isMainPath = Level.ProgressionIsMainPath();
		
		// When new config was applied, the cached level is dropped and the current level reloaded,
		// from the main map or from its event type, so the field below is built from the new data.
		if ( ApiManager.CheckConfigUpdates() )
		{
			Level.ClearLevelCache();
			if ( isMainPath )
			{
				Level.LoadMainMapLevel( LevelProfile.Main.level );
			}
			else
			{
				Level.LoadEventLevel( LevelProfile.Main.level, LevelProfile.Main.LevelEventType );
			}
			MonoSingleton<JALDATIX.Config>.Instance.CacheTgConfigValues();
		}
		
		Messenger.Broadcast( "MessengerEvents.GameEvents.OnLevelLoadingStarted" );
		FieldAssistant.main.SetContextGamesPlayedValues( LevelProfile.Main.level );
		FieldAssistant.main.SetGamesPlayedContextAndVariables( isMainPath );
		FieldAssistant.main.LevelStartSetAudio( isMainPath );
		SessionAssistant.main.TurnOffBakedBackdrop( true );
		
		// The session stays disabled while it is reset and the field is created, and is enabled
		// again only right before StartSession.
		SessionAssistant.main.enabled = false;
		SessionAssistant.Reset();
		SessionAssistant.main.InitializeRandomGenerator();
		
		
		// CreateField is blocking
		yield return _coroutineOwner.StartCoroutine( FieldAssistant.main.CreateField() );
		yield return _coroutineOwner.StartCoroutine( FieldAssistant.main.DoEventSpecificInitialization() );
		
		Messenger.Broadcast( SessionAssistantEvents.OnLevelStarted );
		
		if ( SessionAssistant.IsUserPlayingCurrentMaxLevel() )
		{
			Messenger.Broadcast<ProgressionType>( SessionAssistantEvents.OnMaxCompletedLevelStarted, Level.CurrentProgressionType );
		}
		
		// With background baking on, this waits frame by frame until the render buffers report
		// ready, so the session never starts before they are set up.
		if ( MonoService<GraphicsHelper>.Instance.UseBackgroundBake && BakeBackground.Instance )
		{
			BakeBackground.Instance.ReinitGraphicResources();
			while ( !BakeBackground.Instance.renderBuffersSetup )
			{
				yield return null;
			}
		}
		
		SessionAssistant.main.enabled = true;
		SessionAssistant.main.StartSession( LevelProfile.Main.target, LevelProfile.Main.limitation );
		UIAssistant.Instance.ShowDialog( "Field" );
		GameCamera.main.MoveCameraOutsideTheField();
		
		yield return null;
		// Started but not awaited, so this enter coroutine ends while level loading goes on after
		// the loading screen.
		_coroutineOwner.StartCoroutine( FieldAssistant.main.ContinueLevelLoadingAfterLoadingScreen() );
	}
	
	
	protected override IEnumerator ReenterCoroutine()
	{
		yield return _coroutineOwner.StartCoroutine( ExitStateCoroutine( this ) );
		yield return _coroutineOwner.StartCoroutine( EnterStateCoroutine( this ) );
	}
	
	
	protected override IEnumerator ExitStateCoroutine( State to )
	{
		if ( ApiManager.CheckConfigUpdates() )
		{
			Level.ClearLevelCache();
			MonoSingleton<JALDATIX.Config>.Instance.CacheTgConfigValues();
		}
		
		LimitedTimeEventAssistant.UpdateParsingOfLocalEvents();
		AudioAssistant.FadeMusicInOut( 0f, 1f );
		
		// The cached one-second wait gives the music fade time to run before the level visuals are
		// hidden.
		yield return _oneSecond;
		yield return _coroutineOwner.StartCoroutine( UIAssistant.WaitWhileAnyTweenOrAnimations( true ) );
		yield return _coroutineOwner.StartCoroutine( HideLevelVisual() );
	}
	
	private WaitForSeconds _oneSecond = new WaitForSeconds( 1f );
	
	
	private IEnumerator HideLevelVisual()
	{
		MonoService<GraphicsHelper>.Instance.RestoreBakeBackdrop();
		yield return null;
		
		UIAssistant.Instance.HideDialog( "Field" );
		
		if ( MonoService<ObjectPoolManager>.HasInstance() )
		{
			MonoService<ObjectPoolManager>.Instance.CleanThePool();
		}
		
		SessionAssistant.main.TurnOffBakedBackdrop( false );
		FieldAssistant.main.RemoveField();
		ContentAssistant.main.UnloadResourceCategories( FieldAssistant.main.GameBoardResourceCategories );
		yield return null;
		
		// Runs last, after the field is removed and its resource categories unloaded, so assets
		// they held can be freed.
		Resources.UnloadUnusedAssets();
	}
	
	
	protected void OnEnable()
	{
		Messenger.AddListener( "MessengerEvents.GameplayLoadLevel", LoadLevel );
	}
	
	protected void OnDisable()
	{
		Messenger.RemoveListener( "MessengerEvents.GameplayLoadLevel", LoadLevel );
	}
	
	
	private void LoadLevel()
	{
		if ( Level.ProgressionIsMainPath() )
		{
			Level.LoadAndStartMainMapLevel( LevelProfile.Main.level, true, false );
		}
		else
		{
			Level.LoadAndStartEventLevel( LevelProfile.Main.level, Level.EventTypeForProgression( Level.CurrentProgressionType ), true );
		}
	}
}
