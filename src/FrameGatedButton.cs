using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A Button that takes at most one click per frame across all gated buttons, and none while a
/// lock is registered, while a group above it refuses, or (IsOnceClickButton) after its first
/// click until RequestClickStatusReset or until it is shown again.
/// </summary>
public class FrameGatedButton : Button
{
    private static int _lastClickFrame = -1;

    public bool IsOnceClickButton;

    private bool _clickedOnce;
    private readonly Dictionary<string, float> _locks = new Dictionary<string, float>();

    /// <summary>
    /// True when every FrameGatedButtonGroup above this button lets it be clicked.
    /// </summary>
    public bool GroupsCanClick
    {
        get
        {
            foreach (FrameGatedButtonGroup group in GetComponentsInParent<FrameGatedButtonGroup>(true))
            {
                if (!group.CanClick(this))
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Locks the button under the key for the given seconds, or until unregistered when negative.
    /// </summary>
    public void RegisterLockRequest(string key, float duration)
    {
        _locks[key] = duration < 0f ? float.MaxValue : Time.unscaledTime + duration;
    }

    public void UnregisterLockRequest(string key)
    {
        _locks.Remove(key);
    }

    public void RequestClickStatusReset()
    {
        _clickedOnce = false;
    }

    private void OnEnable()
    {
        _clickedOnce = false;
    }

    private bool IsLocked()
    {
        foreach (float until in _locks.Values)
        {
            if (Time.unscaledTime < until)
                return true;
        }
        return false;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (Time.frameCount == _lastClickFrame || (IsOnceClickButton && _clickedOnce) || IsLocked() || !GroupsCanClick)
            return;
        _lastClickFrame = Time.frameCount;
        _clickedOnce = true;
        foreach (FrameGatedButtonGroup group in GetComponentsInParent<FrameGatedButtonGroup>(true))
            group.OnChildClicked(this);
        base.OnPointerClick(eventData);
    }
}
