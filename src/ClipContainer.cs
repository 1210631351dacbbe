/*
 * Component that only holds an array of animation clips assigned in the inspector.
 */
using UnityEngine;

public class ClipContainer : MonoBehaviour {
	public AnimationClip[] clips;

}
