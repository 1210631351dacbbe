/*
 * Holds a scroller tween type chosen on this object.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

public class TweenObject : MonoBehaviour {

	public EnhancedScroller.TweenType tweenType;
}
