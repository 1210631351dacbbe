/*
 * Base for tutorial steps, each supplying its own Run coroutine.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using SharedCore;

public abstract class TutorialStepBase : MonoBehaviour, ITutorialBehaviour
{
    abstract public IEnumerator Run();
}
