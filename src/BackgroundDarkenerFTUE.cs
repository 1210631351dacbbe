/*
 * When AutoAlightSizeOfHole is set, enabling this finds a BackgroundDarkener (the serialized one
 * or the first in its children). It then starts a coroutine that moves this object onto the
 * darkener's named target and refreshes the darkener one frame later.
 */
using System.Collections;
using UnityEngine;

public class BackgroundDarkenerFTUE : MonoBehaviour
{
    [SerializeField] private BackgroundDarkener _darkener;
    public bool AutoAlightSizeOfHole = true;

    protected void OnEnable ()
    {
        if (AutoAlightSizeOfHole)
        {
            if (!_darkener)
            {
                _darkener = GetComponentInChildren<BackgroundDarkener>();
            }

            if (_darkener)
            {
                StartCoroutine(AutoResize());
            }
        }
    }

    IEnumerator AutoResize()
    {
        if (_darkener == null)
        {
            yield break;
        }
        var transformToHightlight = GameObject.Find(_darkener.AutoTargetGameObjectName);
        // If positioning with false reports failure, it is retried with true; a target that is not
        // found skips positioning but the darkener is still refreshed.
        if (transformToHightlight != null && !TutorialHelper.TargetTutorialPosition(gameObject, transformToHightlight, false))
        {
            TutorialHelper.TargetTutorialPosition(gameObject, transformToHightlight, true);
        }        
        yield return null;
        TutorialHelper.RefreshDarkenerAfterMove(gameObject); // refresh darkener in the context of FTUE (it will know it occured if FTUE)
    }

}
