/*
 * When animating, opens the MapUI dialog with the same tween direction before running this panel's
 * own tween.
 */
using SharedCore;

public class DialogMapLoading : DialogPanelTweenAnimation
{
    protected override void AnimateOnEnable()
    {
        if (_animate)
        {
            // Show the map UI
            UIAssistant.Instance.ShowDialog("MapUI", null, _tweenDirection, null, null, null);

            base.AnimateOnEnable();
        }
    }
}
