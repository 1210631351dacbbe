/*
 * Plays named legacy Animation clips on a chest visual and starts in the idle clip. The shop
 * switches it to the show, hide or checked clip during purchase and fly animations.
 */
using UnityEngine;

public class TTchestChild : MonoBehaviour {

	public string animIdle = "idle";
	public string animShow = "show";
	public string animHide = "hide";
	public string animChecked = "checked";

	public Animation anim;

	TTchest parentChestContainer;

	void Start () {
		if(anim == null) {
			anim = GetComponentInChildren<Animation> ();
		}
		parentChestContainer = GetComponentInParent<TTchest>();
		SetState (animIdle);
	}

	public void SetState(string animName){
		// With no Animation set or found, state changes are silently ignored.
		if (anim != null) {
			anim.Play (animName);
		}
	}
}
