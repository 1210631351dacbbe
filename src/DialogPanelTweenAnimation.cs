/*
 * A dialog panel that flies in with a tween when shown with tween arguments, then broadcasts
 * OnDialogTweenFinished with its dialog name.
 */
using SharedCore;
using System;
using UnityEngine;

public class DialogPanelTweenAnimation : DialogPanel
{
    public RectTransformFlyInComponent Tween;

    public const string OnDialogTweenFinished = "DialogPanelTweenAnimation.OnDialogTweenFinished";

    protected TweenType _tweenDirection;
    protected bool _animate = false;

    protected Action _onFinished;
    protected Dialog _oldDialog;
    protected GameObject _dialogToPush;

    protected override void Awake()
    {
        base.Awake();

        if (Tween == null)
        {
            Tween = GetComponent<RectTransformFlyInComponent>();
        }
    }

    /// <summary>
    /// Input is positional: index 1 a boxed TweenType that turns animation on, 2 an Action run when
    /// the tween ends, 3 the old Dialog, 4 a GameObject passed to the tween; with one element or
    /// fewer nothing animates.
    /// </summary>
    public override void ShowScreen(params object[] input)
    {
        _tweenDirection = TweenType.None;
        base.ShowScreen(input);

        if (input.Length > 1)
        {
            _tweenDirection = (TweenType)input[1];
            _animate = true;
        }
        else
        {
            _animate = false;
        }

        _onFinished = null;
        if (input.Length > 2)
        {
            _onFinished = input[2] as Action;
        }

        if (input.Length > 3)
        {
            _oldDialog = input[3] as Dialog;
        }

        if (input.Length > 4)
        {
            _dialogToPush = input[4] as GameObject;
        }

        // Appended after the caller's callback, so the broadcast follows it; += on a null delegate
        // leaves just this handler.
        _onFinished += DialogTweenFinished;
    }

    private void DialogTweenFinished()
    {
        Messenger.Broadcast(OnDialogTweenFinished, MyDialog.Name);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        AnimateOnEnable();
    }

    protected virtual void AnimateOnEnable()
    {
        if (_animate)
        {
            Tween.Animate(gameObject, _tweenDirection, _dialogToPush, _onFinished);
            // Cleared so a later enable without a new ShowScreen does not replay the tween.
            _animate = false;
        }
    }
}
