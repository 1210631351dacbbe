/*
 * Fires a signal and, from a coroutine, holds until every pause requested through the pause signal
 * has been matched by a resume. SignalAndWait subscribes to both request signals by name through
 * Messenger before invoking the main signal, so listeners reacting synchronously can already
 * pause; it then yields each frame while the shared pause counter is nonzero and unsubscribes
 * afterwards.
 */
using System.Collections;
using SharedCore;

public class FlowSignalOperator
{
	private ScriptableObjectSignal _signal;
	private ScriptableObjectSignal _requestPauseInSequenceSignal;
	private ScriptableObjectSignal _requestResumeSequenceSignal;

	/// <summary>
	/// Raised by one for each pause request and lowered by one for each resume; zero means nothing
	/// is holding the sequence.
	/// </summary>
	private int _sequencePauseCount;


	public FlowSignalOperator(ScriptableObjectSignal signal, ScriptableObjectSignal requestPauseSignal,
		ScriptableObjectSignal requestResumeSignal)
	{
		_signal = signal;
		_requestPauseInSequenceSignal = requestPauseSignal;
		_requestResumeSequenceSignal = requestResumeSignal;
	}

	protected virtual void SubscribeSignalListeners()
	{
		if (_requestPauseInSequenceSignal)
			Messenger.AddListener(_requestPauseInSequenceSignal.name, OnPauseSignalReceived);
		if (_requestResumeSequenceSignal)
			Messenger.AddListener(_requestResumeSequenceSignal.name, OnResumeSignalReceived);
	}

	protected virtual void UnsubscribeSignalListeners()
	{
		if (_requestPauseInSequenceSignal)
			Messenger.RemoveListener(_requestPauseInSequenceSignal.name, OnPauseSignalReceived);
		if (_requestResumeSequenceSignal)
			Messenger.RemoveListener(_requestResumeSequenceSignal.name, OnResumeSignalReceived);
	}

	private void OnPauseSignalReceived()
	{
		++_sequencePauseCount;
	}

	private void OnResumeSignalReceived()
	{
		--_sequencePauseCount;
	}

	public void Signal()
	{
		_signal.Invoke();
	}

	public IEnumerator SignalAndWait()
	{
		SubscribeSignalListeners();
		Signal();

		// Because the test is != 0, a negative count also keeps the loop waiting.
		while (_sequencePauseCount != 0)
			yield return null;

		UnsubscribeSignalListeners();
	}
}
