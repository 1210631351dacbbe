using UnityEngine;
using Sirenix.OdinInspector;

public class MapUITweenAnimation : DialogPanelTweenAnimation
{
  public override void ShowScreen(params object[] input)
  {
    base.ShowScreen(input);

    // Tweens here because OnEnable does not fire again for an already active object.
    if (gameObject.activeInHierarchy && _animate)
    { //Core code could enable the map screen before showing the tween animation is needed to stop that behaviour
      AnimateOnEnable();
    }
  }

  protected override void AnimateOnEnable()
  {
    base.AnimateOnEnable();
  }
}
