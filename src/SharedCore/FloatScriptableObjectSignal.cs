/*
 * A float signal whose typed event is created as a FloatUnityEvent, only when it is still missing.
 */
using UnityEngine.Events;

namespace SharedCore
{
	public class FloatScriptableObjectSignal : ScriptableObjectSignal<float>
	{
		protected override void InitializeTypedOnSignalEvent()
		{
			if (_onSignalWithParameter == null)
				_onSignalWithParameter = new FloatUnityEvent();
		}
	}
}
