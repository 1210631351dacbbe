/*
 * Announces this object's transform under FlyingTargetName through the Messenger each time it is
 * enabled, for listeners to that target event.
 */
using UnityEngine;
using SharedCore;

public class FlyingTarget : MonoBehaviour 
{
	public string FlyingTargetName = "Please assign flying target type, like cherry target.";
	
	protected virtual void OnEnable() 
	{
		Messenger.Broadcast<string, Transform>("MessengerEvents.FlyingTargetAddFlyingTarget_string_transform", FlyingTargetName, transform);
	}
}
