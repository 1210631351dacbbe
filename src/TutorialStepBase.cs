using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Dummies;
using SharedCore;
using SharedCore.UI;
using Resources = SharedCore.Resources;

public abstract class TutorialStepBase : MonoBehaviour, ITutorialBehaviour
{
    /// <summary>
    /// Subclasses implement Run as a coroutine that spans the whole step.
    /// </summary>
    abstract public IEnumerator Run();
}
