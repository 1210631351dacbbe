/*
 * Base for dialogs shown with loosely typed arguments and a close callback.
 */
using UnityEngine;

public abstract class SkinnableDialogParams : MonoBehaviour
{
    public System.Action ScreenOnClosed { get; set; }

    public abstract void ShowScreen(params object[] input);
}
