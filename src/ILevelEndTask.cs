/*
 * Base asset for level-end steps: a check for whether to run, a coroutine to run, and a Priority
 * value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class ILevelEndTask : ScriptableObject
{
    public int Priority;

    public abstract bool IsNeedToRunTask();
    public abstract IEnumerator Run();
}
