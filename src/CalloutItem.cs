/*
 * Shows or hides a callout GameObject from two delegates: visible only when both exist and return
 * true, with the condition delegate checked first so the state delegate is skipped when it fails.
 */
using SharedCore;
using System;
using UnityEngine;

public class CalloutItem
{
    public GameObject CalloutGo;

    private Func<bool> _isVisibleConditionsMet;
    private Func<bool> _isVisibleForState;

    public CalloutItem(Func<bool> isVisibleForState, Func<bool> isVisibleConditionsMet, GameObject calloutGo)
    {
        _isVisibleForState = isVisibleForState;
        _isVisibleConditionsMet = isVisibleConditionsMet;
        CalloutGo = calloutGo;
    }

    public void UpdateCallout()
    {
        // A null callout object is skipped; visibility can still be queried.
        if (CalloutGo != null)
        {
            CalloutGo.SetActive(IsVisible());
        }
    }

    public bool IsVisible()
    {
        return IsVisibleConditionsMet() && IsVisibleForState();
    }

    public bool IsVisibleConditionsMet()
    {
        return (_isVisibleConditionsMet != null) && _isVisibleConditionsMet();
    }

    public bool IsVisibleForState()
    {
        return (_isVisibleForState != null) && _isVisibleForState();
    }
}
