/*
 * Test-scene helper that starts the cutscene controller at a chosen 1-based sequence and can
 * advance it automatically. With auto-advance on, once the chapter animator's layer 0 state
 * reaches normalizedTime 1, it records that moment and triggers the next sequence after the wait
 * time.
 */
using UnityEngine;

public class TestSceneInitialSequenceSelectorScript : MonoBehaviour {
	public int _initialSequence = 1;
	public bool _autoAdvance;
	public float _advanceWaitTime = 0.1f;
	private float _animationEndTime;
	private float _currentTime;
	private bool _waitingToAdvance;
	private TalesCutsceneController _currentTalesCutsceneController;
	private Animator _currentTalesCutsceneControllerAnimator;

	void Awake() {
		_currentTalesCutsceneController = FindObjectOfType<TalesCutsceneController>();

		if (_initialSequence < 1) {
			_initialSequence = 1;
		}

		Animator[] animators = FindObjectsOfType<Animator>();
		foreach (var animator in animators) {
			if (animator.name.Contains("Chapter")) {
				_currentTalesCutsceneControllerAnimator = animator;
			}
		}
	}

	void Start() {
		// Converts the 1-based inspector value to the controller's 0-based selector; Awake has
		// already raised any value below 1 to 1.
		_currentTalesCutsceneController.SequenceSelector = _initialSequence-1;
	}

	void Update () {
		if (_autoAdvance) {
			if (_currentTalesCutsceneControllerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) {
				if (!_waitingToAdvance) {
					StartWaiting();
				}

				// A negative wait time counts as its absolute value, so -0.5 waits half a second.
				if ((_animationEndTime + Mathf.Abs(_advanceWaitTime)) <= Time.time) {
					Advance();
				}
			}
		}
	}

	private void StartWaiting() {
		_waitingToAdvance = true;
		_animationEndTime = Time.time;
	}

	private void Advance() {
		_waitingToAdvance = false;
		_currentTalesCutsceneController.OnTriggerAdvanceSequence();
	}
}
