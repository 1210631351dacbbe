/*
 * Sets which loading animation name the base dialog's show field holds: the fade-in when no tween
 * direction is set, the instant one otherwise.
 */
using UnityEngine;

public class LoadingTalesDialog : DialogPanelTweenAnimation
{
    [Header("Loading Animations")]
    public string LoadingInstant = "LoadingTalesShowInstant";
    public string LoadingFadeIn = "LoadingTalesShow";

    public override void ShowScreen(params object[] input)
    {
        base.ShowScreen(input);

        if(_tweenDirection == TweenType.None)
        {
            show = LoadingFadeIn;
        }
        else
        {
            show = LoadingInstant;
        }
    }
}
