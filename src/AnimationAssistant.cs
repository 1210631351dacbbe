/*
 * Keeps the most recently awakened instance in a static field and animates chip teleports as
 * coroutines. The chip shrinks to zero width and height, snaps to local position zero and grows
 * back, while it is marked busy.
 */
using UnityEngine;
using System.Collections;

public class AnimationAssistant : MonoBehaviour {
	public static AnimationAssistant main;


	void Awake () {
		main = this;
	}
	
	public void Explode (Vector3 center, float radius, float force)
	{
	}

	public void TeleportChip (Chip chip, Slot target)
	{
		StartCoroutine (TeleportChipRoutine (chip, target));
	}
	
	IEnumerator TeleportChipRoutine (Chip chip, Slot target)
	{
		// The teleport is skipped if the chip has no slot, is being destroyed, or the target
		// already holds a chip or any block.
		if (!chip.slot) {
			yield break;
		}

		if (chip.Destroying) {
			yield break;
		}

		if (target.chip || target.blockBottom || target.block || target.blockTop) {
			yield break;
		}

		Vector3 scale_target = Vector3.zero;

		// Claims the target before the animation starts, so a second teleport to the same slot
		// fails the occupancy check.
		target.chip = chip;
		
		chip.busy = true;

		// Z stays at 1 so only x and y shrink. At 20 units per second, a scale of 1 reaches 0 in
		// about 0.05 seconds.
		scale_target.z = 1;
		while (chip.transform.localScale.x != scale_target.x) {
			chip.transform.localScale = Vector3.MoveTowards (chip.transform.localScale, scale_target, Time.deltaTime * 20);
			yield return 0;
			if (!chip) {
				yield break;
			}
		}

		chip.transform.localPosition = Vector3.zero;

		scale_target.x = 1;
		scale_target.y = 1;
		
		while (chip.transform.localScale.x != scale_target.x) {
			chip.transform.localScale = Vector3.MoveTowards (chip.transform.localScale, scale_target, Time.deltaTime * 20);
			yield return 0;
			if (!chip) {
				yield break;
			}
		}

		chip.busy = false;
	}
}
