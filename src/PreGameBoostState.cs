/*
 * Shows either the unlocked or the locked child view and hides the other; subclasses extend
 * SetState.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class PreGameBoostState : MonoBehaviour
{
    public Transform LockedState;
    public Transform UnLockedState;

    public virtual void SetState(bool unlocked)
    {

        // Both views must be assigned; otherwise neither is toggled and an error is logged.
        if (LockedState && UnLockedState)
        {
            UnLockedState.gameObject.SetActive(unlocked);
            LockedState.gameObject.SetActive(!unlocked);
        }
        else
        {
            Log.Error("PreGameBoostState component has null refs on gameObject " + gameObject.name);
        }
    }
}
