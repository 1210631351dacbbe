/*
 * Net is an obstacle stored in a slot's blockTop that keeps slot gravity off while it exists. When
 * crushed, it waits one frame, then either declines (a BuriedCrystal in the same slot is still
 * being destroyed) or plays its Clear animation to the end. After the animation it scores the
 * slot, detaches from the slot, requests reshading and destroys itself. OnDestroy then turns
 * gravity back on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Berry.Utils; // int2

namespace JALDATIX {
	
	public class Net : IBlock
	{
		// When a crushable chip appears above this obstacle,
		// it would be cleared.
	
	private SlotGravity gravity;
	/// <summary>
	/// Checked first in the crush routine; while true, every crush is declined for the turn.
	/// </summary>
	private bool destroying;
	/// <summary>
	/// May be assigned in the prefab, otherwise looked up in Initialize; it stays disabled until
	/// the crush routine plays Clear.
	/// </summary>
	public Animator animator;
	
	public Net()
	{
	}
	
	#region overriding virtual methods
	private void OnDestroy()
	{
		// Restores the gravity that Initialize switched off, so chips can fall through the slot
		// once the net is gone.
		gravity.enabled = true;
	}
	
	public override void Initialize()
	{
		if(animator == null) {
			animator = gameObject.GetComponent<Animator>();
		}
		if(animator == null) {
			Log.Error("can't find Net animator. maybe disabled, assign it in the prefab please");
		} else {
			animator.enabled = false;
		}
		gravity = slot.GetComponent<SlotGravity>();
		gravity.enabled = false;
	}
	
	protected override IEnumerator BlockCrushRoutine(List<Chip> chips, bool force)
	{
		if (this.destroying) {
			this.DidntCrushThisTurn();
			yield break;
		} else {
			
			yield return null; // wait until crystal gets destroyed
			// After that single frame, a BuriedCrystal in this slot still marked Destroying makes
			// the net decline the crush and stay for this turn.
			if (slot.chip && slot.chip.Destroying && slot.chip.chipType == "BuriedCrystal")
			{
				this.DidntCrushThisTurn();
				yield break;
			} else {
				// busyCount stays raised for the whole clear animation and is lowered just before
				// the object is destroyed.
				SessionAssistant.busyCount++;
				SessionAssistant.main.PauseChipDestroyFor(1f);
				if (animator == null) {
					animator = this.GetComponent<Animator>();
				}
				if(!animator.enabled) {
					animator.enabled = true;
				}
				animator.Play("Clear");
				AudioAssistant.Shot("NetClear");
				// One frame passes so Play takes effect before layer 0's normalizedTime is read;
				// the loop ends once Clear has run to its end (normalizedTime 1).
				yield return 0;
				while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
					yield return 0;
				}
				slot.SetScore(1f);
				// The net is detached from the slot before its GameObject is destroyed.
				slot.blockTop = null;
				SessionAssistant.ReshadingRequested = true;
				SessionAssistant.busyCount--;
				Object.Destroy(this.gameObject);
			}
		}
	}

    /// <summary>
    /// Matches in neighbouring slots never crush a net, but capture bomb blasts do; the net can
    /// still hold a chip and blocks swaps.
    /// </summary>
    public override bool CanBeCrushedByNearSlot(bool isArrowShot)
    {
        return false;
    }

    public override bool CanBeCrushedByCaptureBombBlast()
    {
        return true;
    }

    public override bool CanItContainChip()
	{
		return true;
	}

	public override bool ShouldContinueChipDestroy()
	{
		return true;
	}

	public override bool ShouldBlockSwap()
	{
		return true;
	}

	public override int GetLevels()
	{
		return 1;
	}
	
	public override int GetPriority()
	{
		return 2;
	}
	
	public override bool CanBeCrushedMoreThanOnceSameTurn()
	{
		return false;
	}
	
	public override bool CanBeCrushedByEnchant()
	{
		return false;
	}
	
	public override int GetCharmStarTargetPriority()
	{
		return -1;
	}
	
	public override bool CanBeTargetOfBoost(Boost.Type boost)
	{
		// Only the four listed line boosts can target a net; every other boost type returns false.
		switch(boost)
		{
			case Boost.Type.IGBArrow:
			case Boost.Type.IGBSuperVolley:
			case Boost.Type.PGBArrowVolley:
			case Boost.Type.CRBLineClear:
				return true;
				
			default:
					return false;
		}
	}
	
	#endregion
	}
}
