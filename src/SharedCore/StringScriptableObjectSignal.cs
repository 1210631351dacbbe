/*
 * A string signal whose typed event is created as a StringUnityEvent, only when it is still
 * missing.
 */
using UnityEngine.Events;

namespace SharedCore
{
	public class StringScriptableObjectSignal : ScriptableObjectSignal<string>
	{
		protected override void InitializeTypedOnSignalEvent()
		{
			if (_onSignalWithParameter == null)
				_onSignalWithParameter = new StringUnityEvent();
		}
	}
}
