/*
 * Plays the clip named by IdleAnimationName on this object's Animation component when
 * OnTransitionToIdle is called, and does nothing if there is no such component.
 */
using UnityEngine;

public class GoldCharmIconAnimation : MonoBehaviour {

    Animation _animation;
    public string IdleAnimationName = "GoldenCharmOn";

    public void Awake() {
        _animation = GetComponent<Animation>();
    }

    public void OnTransitionToIdle() {
        if (_animation) {
            _animation.Play(IdleAnimationName);
        }
    }
}
