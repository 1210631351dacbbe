/*
 * Tween directions toward the centre, numbered 0 to 3, with None set to -1.
 */
using UnityEngine;

public enum TweenType
{
    None = -1,
    LeftToCenter,
    RightToCenter,
    TopToCenter,
    BottomToCenter
}
