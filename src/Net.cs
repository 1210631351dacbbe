/*
 * Covers a slot and turns off the slot's SlotGravity while it exists. When crushed, it plays its
 * Clear animation while the session is held busy. It then scores the slot, clears blockTop and
 * destroys itself, and OnDestroy turns gravity back on. The overrides fix which attacks and boosts
 * can reach it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Net : IBlock
{
	bool destroying = false;

	public new Animator animator;
	SlotGravity gravity;

	void OnDestroy()
	{
		// Restores the gravity that Initialize disabled, so the slot can refill once the net is
		// gone.
		gravity.enabled = true;
	}

	public override void Initialize()
	{
		if (animator == null)
			animator = gameObject.GetComponent<Animator>();

		if (animator == null)
			Log.Error("can't find Net animator. maybe disabled, assign it in the prefab please");
		else
			animator.enabled = false;

		gravity = slot.GetComponent<SlotGravity>();
		gravity.enabled = false;
	}

	protected override IEnumerator BlockCrushRoutine(List<Chip> chips, bool force)
	{
		if (destroying)
		{
			DidntCrushThisTurn();
			yield break;
		}

		// Waits one frame before looking at the slot's chip.
		yield return null;

		// When the chip below is a BuriedCrystal that is already being destroyed, the net is kept
		// for this turn.
		if (slot.chip && slot.chip.destroying && slot.chip.chipType == "BuriedCrystal")
		{
			DidntCrushThisTurn();
			yield break;
		}

		// Every path past this point ends with the matching decrement below, which keeps the
		// session busy until the clear animation has finished.
		SessionAssistant.busyCount ++;

		SessionAssistant.main.PauseChipDestroyFor(1f);
		if (animator == null)
			animator = GetComponent<Animator>();
		
		if (!animator.enabled)
		{
			animator.enabled = true;
		}

		animator.Play("Clear");
		AudioAssistant.Shot("NetClear");
		yield return null;

		// Loops until the Clear state on layer 0 has played through once, which is when
		// normalizedTime reaches 1.
		while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
			 yield return null;

		slot.SetScore(1f);
		slot.blockTop = null;

		SessionAssistant.ReshadingRequested = true;
		SessionAssistant.busyCount --;

		Destroy(gameObject);
	}

	public override bool CanBeCrushedByNearSlot(bool isArrowShot) { return false; }
	public override bool CanBeCrushedByCaptureBombBlast() { return true; }
	public override bool CanItContainChip() { return true; }
	public override bool ShouldContinueChipDestroy() { return true; }
	public override bool ShouldBlockSwap() { return true; }
	public override int GetLevels() { return 1; }
	public override int GetPriority() { return 2; }
	public override bool CanBeCrushedMoreThanOnceSameTurn() { return false; }
	public override bool CanBeCrushedByEnchant() { return false; }
	public override int GetCharmStarTargetPriority() { return -1; }
	/// <summary>
	/// Only the arrow-type boosts can target a net.
	/// </summary>
	public override bool CanBeTargetOfBoost(Boost.Type boost)
	{
		switch (boost)
		{
		case Boost.Type.IGBArrow:
		case Boost.Type.IGBSuperVolley:
		case Boost.Type.PGBArrowVolley:
			return true;
		default:
			return false;
		}
	}
}
