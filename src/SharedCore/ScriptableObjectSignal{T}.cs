/*
 * Adds a typed value to the signal. ConstantValue decides which form is allowed: when it is set,
 * only the parameterless Invoke works and broadcasts ValueToBroadcast. Otherwise only Invoke(T)
 * works, using the given value, and calling the wrong form throws IllegalSignalValueException.
 * Both forms fire the parameterless and typed events and, if a message name is set, send a
 * one-argument Messenger broadcast. Subclasses create the concrete typed event in
 * InitializeTypedOnSignalEvent.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace SharedCore
{
	public abstract class ScriptableObjectSignal<T> : ScriptableObjectSignal
	{
		[SerializeField] bool ConstantValue = false;

		/// <summary>
		/// ShowIf shows this field in the inspector only while ConstantValue is ticked.
		/// </summary>
		[SerializeField]
		[ShowIf("ConstantValue", true)]
		private T ValueToBroadcast;
		
		protected UnityEvent<T> _onSignalWithParameter;

		protected abstract void InitializeTypedOnSignalEvent();

		public override void Invoke()
		{
			if (!ConstantValue)
			{
				throw new IllegalSignalValueException(string.Format("Attempted to send parameterless signal " +
				                              "without ConstantValue assigned!. Signal object: {0}.", name));
			}

			if (_onSignal == null)
				InitializeOnSignalEvents();

			// Parameterless listeners run before typed ones here, while Invoke(T) uses the
			// opposite order.
			_onSignal.Invoke();
			_onSignalWithParameter.Invoke(ValueToBroadcast);

			if (!string.IsNullOrEmpty(MessengerSignal))
				Messenger.Broadcast(MessengerSignal, ValueToBroadcast);
		}

		public void Invoke(T value)
		{
			if (ConstantValue)
			{
				throw new IllegalSignalValueException(string.Format("Attempted to send signal with parameters " +
				                                     "with ConstantValue assigned!. Signal object: {0}.", name));
			}

			if (_onSignal == null)
				InitializeOnSignalEvents();

			// ConstantValue is false by this point, so the passed value is what gets sent.
			_onSignalWithParameter.Invoke(ConstantValue ? ValueToBroadcast : value);
			_onSignal.Invoke();

			if (!string.IsNullOrEmpty(MessengerSignal))
				Messenger.Broadcast(MessengerSignal, ConstantValue ? ValueToBroadcast : value);
		}

		protected override void OnGameStart()
		{
			InitializeOnSignalEvents();
		}

		private void InitializeOnSignalEvents()
		{
			if (_onSignal == null)
				_onSignal = new UnityEvent();

			InitializeTypedOnSignalEvent();
		}

		public void SubscribeSignalListener(UnityAction<T> callback)
		{
			InitializeTypedOnSignalEvent();

			_onSignalWithParameter.AddListener(callback);
		}

		public void UnsubscribeSignalListener(UnityAction<T> callback)
		{
			InitializeTypedOnSignalEvent();

			_onSignalWithParameter.RemoveListener(callback);
		}
	}
}
