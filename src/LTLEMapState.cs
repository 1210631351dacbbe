/*
 * State whose enter coroutine broadcasts the go-to-cloudy-climb-map event and shows the
 * CloudyClimbMap dialog, and whose exit broadcasts the go-to-main-map event; each then yields one
 * frame on the CharmKing singleton.
 */
using UnityEngine;
using System.Collections;
using SharedCore;
using SharedCore.FiniteStateMachine;


/// <summary>
/// Map state
/// </summary>
public class LTLEMapState : CoroutineConcreteState
{
	
	public LTLEMapState() : base()
	{
		
	}
	
	protected override MonoBehaviour _coroutineOwner
	{
		get { return MonoSingleton<CharmKing>.Instance; }
	}
	
	protected override IEnumerator EnterStateCoroutine( State from )
	{
		Messenger.Broadcast( SessionAssistantEvents.OnGoToCloudyClimbMap );
		UIAssistant.main.ShowDialog("CloudyClimbMap");
		yield return null;
	}
	
	
	protected override IEnumerator ExitStateCoroutine( State to )
	{
		Messenger.Broadcast( SessionAssistantEvents.OnGoToMainMap );
		yield return null;
	}
}
