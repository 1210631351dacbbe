/*
 * Caches the star's Animator on Awake so DisableAnimator can switch it off, if there is one.
 */
using UnityEngine;

public class FieldScoreBarStar : MonoBehaviour
{
	private Animator _animator;
	// Use this for initializing.
	void Awake () {
		_animator = GetComponent<Animator>();
	}

	public void DisableAnimator()
	{
		if (_animator)
		{
			_animator.enabled = false;
		}
	}
}
