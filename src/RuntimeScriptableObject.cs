/*
 * Turns a ScriptableObject's OnEnable and OnDisable into overridable OnGameStart and OnGameEnd
 * hooks for subclasses.
 */
using UnityEngine;

public abstract class RuntimeScriptableObject : ScriptableObject
{
    private void OnEnable()
    {
        OnGameStart();
    }

    private void OnDisable()
    {
        OnGameEnd();
    }

    protected virtual void OnGameStart()
    {
    }

    protected virtual void OnGameEnd()
    {
    }
}
