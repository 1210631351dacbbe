/*
 * An int signal whose typed event is created as an IntUnityEvent, only when it is still missing.
 */
using UnityEngine.Events;

namespace SharedCore
{
	public class IntScriptableObjectSignal : ScriptableObjectSignal<int>
	{
		protected override void InitializeTypedOnSignalEvent()
		{
			if (_onSignalWithParameter == null)
				_onSignalWithParameter = new IntUnityEvent();
		}
	}
}
