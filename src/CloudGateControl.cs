/*
 * Plays a gate's "Clear" animation as a coroutine and destroys any clear particles spawned by
 * CreateGateClearParticles once that animation reaches its end.
 */
using System.Collections;
using UnityEngine;

public class CloudGateControl : MonoBehaviour
{
	private const string clearState = "Clear";

	public GameObject GateClearParticlesPrefab;

	[SerializeField]
	private Animator _animator;

	private GameObject _clearGateParticles;

	/// <summary>
	/// Unity calls this when the component is reset in the editor, filling the animator from the
	/// same object.
	/// </summary>
	private void Reset()
	{
		_animator = GetComponent<Animator>();
	}

	public void CreateGateClearParticles()
	{
		if (GateClearParticlesPrefab)
		{
			_clearGateParticles = Object.Instantiate(GateClearParticlesPrefab, base.transform);
		}
	}

	public IEnumerator ClearGateRoutine()
	{
		_animator.Play(clearState);
		// Waits one frame so the animator has entered the clear state before its normalized time
		// is read; otherwise the previous state's time could end the loop at once.
		yield return null;
		while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
		{
			yield return null;
		}
		if (_clearGateParticles)
		{
			Object.Destroy(_clearGateParticles);
			_clearGateParticles = null;
		}
	}
}
