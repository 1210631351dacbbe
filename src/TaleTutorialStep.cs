/*
 * Destroys its own GameObject whenever it is disabled, if IsDestroyWhenDisabled is set.
 */
using System;
using UnityEngine;

public class TaleTutorialStep : MonoBehaviour
{
	public bool IsDestroyWhenDisabled;

	public void OnDisable()
	{
		if (this.IsDestroyWhenDisabled)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
