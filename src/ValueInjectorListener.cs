/*
 * While enabled, listens on the Messenger for a two-argument message of types T and U. The message
 * is named by MessageToListenFor, or by _messageToListenForFallback when that is empty. Each
 * message is checked by the overridable DetectInjectionRequirementsMet and, if it passes, handed
 * to the overridable InjectValue.
 */
using UnityEngine;

public abstract class ValueInjectorListener<T, U> : MonoBehaviour where T : class
{
    public string MessageToListenFor;

    protected string _messageToListenForFallback;

	protected string GetMessageToListenFor 
	{ 
		get
		{
			if (string.IsNullOrEmpty(MessageToListenFor))
				return _messageToListenForFallback;
			return MessageToListenFor;
		}
    }
	
	protected virtual void OnEnable()
	{
		if ( !string.IsNullOrEmpty( GetMessageToListenFor ) )
		{
			SharedCore.Messenger.AddListener<T, U>( GetMessageToListenFor, ReactToMessage );
		}
	}
	
	protected virtual void OnDisable()
	{
		if ( !string.IsNullOrEmpty( GetMessageToListenFor ) )
		{
			// The name is resolved again here, so it must stay the same while the component is
			// enabled for the removal to match the added listener.
			SharedCore.Messenger.RemoveListener<T, U>( GetMessageToListenFor, ReactToMessage );
		}
	}

	private void ReactToMessage(T value, U data)
	{
		if (DetectInjectionRequirementsMet(data))
			InjectValue(ref value, data);
	}

	protected virtual bool DetectInjectionRequirementsMet(U data)
	{
		return true;
	}

	protected virtual void InjectValue(ref T value, U data)
	{
        value = null;
	}
}
