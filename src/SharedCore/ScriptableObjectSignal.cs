/*
 * A parameterless signal asset. Invoke fires its UnityEvent listeners and, when a message name is
 * set, also broadcasts that name on the Messenger. The event is created on enable and again lazily
 * on subscribe or unsubscribe, so listeners can attach before the asset is enabled.
 */
using SharedCore;
using UnityEngine;
using UnityEngine.Events;

namespace SharedCore
{
	public class ScriptableObjectSignal : RuntimeScriptableObject
	{
		[SerializeField] protected string MessengerSignal;

		protected UnityEvent _onSignal;

		public string GetMessengerSignal { get { return MessengerSignal; } }

		public virtual void Invoke()
		{
			_onSignal.Invoke();

			if (!string.IsNullOrEmpty(MessengerSignal))
				Messenger.Broadcast(MessengerSignal);
		}

		protected override void OnGameStart()
		{
			InitializeOnSignalEvent();
		}

		private void InitializeOnSignalEvent()
		{
			if (_onSignal == null)
				_onSignal = new UnityEvent();
		}

		public void SubscribeSignalListener(UnityAction callback)
		{
			InitializeOnSignalEvent();

			_onSignal.AddListener(callback);
		}

		public void UnsubscribeSignalListener(UnityAction callback)
		{
			InitializeOnSignalEvent();

			_onSignal.RemoveListener(callback);
		}
	}
}
