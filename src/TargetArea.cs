/*
 * Shows the current level's collection targets and their pass/fail badges when enabled. The
 * animator plays the state named by the target count, e.g. "3 Targets". Targets beyond the length
 * of either list get no icon or badge. The animator is switched off two frames later, straight
 * away when there are no badges, otherwise after each badge is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TargetArea : MonoBehaviour {
	
	public List<Image> targetImages;
	public List<GameObject> targetPassFailIcons;

	private Animator _animator;
	
	private void Awake(){
		_animator = GetComponent<Animator>();
	}	
	
	private void OnEnable(){
		var targets = LevelProfile.Main.GetCollectionTargets();
		_animator.enabled = true;
		_animator.Play(targets.Count + " Targets");

		for (var i = 0; i < targets.Count; i++) {
			if (targetImages.Count > i) {
				targetImages[i].sprite = TargetAreaIcons.Instance.GetIcon(targets[i].type);	
			}

			if (targetPassFailIcons.Count > i) {
				// Each badge waits until it is active in the hierarchy before its Complete flag
				// and Init trigger are set.
				StartCoroutine(SetPassFail(targetPassFailIcons[i].GetComponent<Animator>(), SessionAssistant.main.IsTargetReached(targets[i])));
			}
		}

		if (targetPassFailIcons.Count == 0) {
			StartCoroutine(WaitFrameAndDisableAnimator());
		}
	}

	/// <summary>
	/// Disabling the animator after two frames keeps the pose it applied during those frames.
	/// </summary>
	public IEnumerator WaitFrameAndDisableAnimator() {
		
		yield return null;
		yield return null;
		
		_animator.enabled = false;
	}

	private IEnumerator SetPassFail(Animator animPassFail, bool isPassed){

		while(!animPassFail.gameObject.activeInHierarchy) {
			yield return null;
		}
		
		animPassFail.SetBool("Complete", isPassed);
		animPassFail.SetTrigger("Init");
		StartCoroutine(WaitFrameAndDisableAnimator());
	}

}
