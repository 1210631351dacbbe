/*
 * ScriptableObject base whose subclasses implement a parameterless Initialize step.
 */
using UnityEngine;

public abstract class IBundleInitialize : ScriptableObject
{
	public abstract void Initialize();
}
