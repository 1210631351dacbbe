/*
 * Forwards any of a list of signal assets to one inspector-configured UnityEvent. It subscribes
 * that event's Invoke to each signal when the asset is enabled and unsubscribes on disable.
 * Nothing is wired when either the list or the event is null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SharedCore
{
	public class ScriptableObjectSignalReactor : RuntimeScriptableObject
	{
		[SerializeField] List<ScriptableObjectSignal> ScriptableObjectSignals;
		[SerializeField] UnityEvent Reactor;

		protected override void OnGameStart()
		{
			if (Reactor != null && ScriptableObjectSignals != null)
			{
				for (int i = 0; i < ScriptableObjectSignals.Count; i++)
				{
					ScriptableObjectSignals[i].SubscribeSignalListener(Reactor.Invoke);
				}
			}
		}

		protected override void OnGameEnd()
		{
			if (Reactor != null && ScriptableObjectSignals != null)
			{
				for (int i = 0; i < ScriptableObjectSignals.Count; i++)
				{
					ScriptableObjectSignals[i].UnsubscribeSignalListener(Reactor.Invoke);
				}
			}
		}
	}
}
