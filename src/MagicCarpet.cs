/*
 * MagicCarpet is a carpet block kept in a slot's blockBottom that moves once and is then
 * collected. On its first crush (isActive false), it picks a landing slot: the static
 * InitialTarget if one is set, otherwise a seeded random pick among free slots. It then moves
 * itself into that slot's blockBottom and animates take-off, turn, flight, turn back and landing.
 * A later crush waits for any flight to finish, plays Collect, and flies and shrinks the carpet
 * into the target area. It then increments the MagicCarpet collection count, clears the slot and
 * destroys itself. InitialTarget and NonLandingSlots are static, so every carpet shares them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Berry.Utils; // int2
using System;

public class MagicCarpet : IBlock
{
	// It flies around once.
	// The level goes down by one when it flies.
	// When the level reaches 0, it would be collected and give points.
	
	// cache
	private bool isActive;
	/// <summary>
	/// True from take-off until landing ends; a crush in the active branch waits on it before
	/// playing Collect.
	/// </summary>
	private bool flyAnimPlaying;
	
	private static readonly float RotationTime = 0.15f;
	private static readonly float FlySpeed = 0.1f; // seconds taken to travel between two adjacent slots
	
	/// <summary>
	/// One-shot landing slot: the next carpet to take off uses it and resets it to null.
	/// </summary>
	public static Slot InitialTarget = null;
	
	/// <summary>
	/// Slots excluded from the random landing search, shared by all carpets.
	/// </summary>
	public static List<Slot> NonLandingSlots = new List<Slot>();
	
	public MagicCarpet()
	{
	}
	
	#region overriding virtual methods
	
	public override void Initialize()
	{
		isActive = false;
		
		// Level is decremented on every crush, but the branch is chosen by isActive, not by Level.
		Level = 1;
		BlockName = "MagicCarpet";
	}
	
	protected override IEnumerator BlockCrushRoutine(List<Chip> chips, bool force)
	{
		// A null chip list or goo-affected chips make the carpet decline the crush for this turn.
		if (chips == null || FieldAssistant.main.isChipsGooEffected(chips)) 
		{
			DidntCrushThisTurn();
			yield break;
		}
		
		yield return new WaitForSeconds(0.2f); // wait a little so that other chips move around
		
		SessionAssistant.main.PauseChipDestroyFor(0.3f);
		
		Animator animator = GetComponent<Animator>();
		
		--Level;
		
		// active
		if (isActive)
		{
			SessionAssistant.busyCount++;
			
			// wait for fly animation
			
			while(flyAnimPlaying) yield return null;
			
			// start collection animation
			
			animator.SetTrigger("Collect");
            AudioAssistant.Shot("MagicCarpetCollect");

            // flyToTargetAnimCount stays raised while the carpet travels to the target area and is
            // lowered right after the collection count goes up.
            TargetAreaInGame.main.flyToTargetAnimCount++;
			
			yield return new WaitForSeconds (0.63f);
			
			Vector3 startPos = transform.position;
			Vector3 targetPos = TargetAreaInGame.main.GetCollectionTargetPosition(CollectionType.MagicCarpet);
			
			Vector3 startScale = transform.localScale;
			Vector3 targetScale = startScale * 0.65f;
			
			float t = 0;
			float collectDuration = 0.5f;
			// Position and scale are lerped together over 0.5 s; Vector3.Lerp clamps its factor to
			// 0..1, so the last frame lands exactly on the target position at 65% scale even when
			// t overshoots.
			while (t < collectDuration)
			{
				t += Time.deltaTime;
				transform.position = Vector3.Lerp(startPos, targetPos, t / collectDuration);
				transform.localScale = Vector3.Lerp(startScale, targetScale, t / collectDuration);
				
				yield return null;
			}
			
			SessionAssistant.main.IncrementCollectionCount(CollectionType.MagicCarpet);
            TargetAreaInGame.main.flyToTargetAnimCount--;
            // The slot's blockBottom is cleared before busyCount drops and the object is
            // destroyed.
            slot.blockBottom = null;
			
			SessionAssistant.busyCount--;
		
			Destroy(gameObject);
		}
		// inactive
		else 
		{
			// find the target slot
			
			int2 currentSlot = new int2(slot.coord.x, slot.coord.y);
			Slot targetSlot = null;
			if (InitialTarget)
			{
				targetSlot = InitialTarget;
				InitialTarget = null;
			}
			else
			{
				// Candidates must be outside NonLandingSlots and have no block, blockBottom or
				// blockTop, which also excludes the carpet's own slot.
				List<Slot> slots = Slot.GetFiltered(
					(Slot s) => 
					{
						return
							NonLandingSlots.Contains(s) == false &&
							s.block == null &&
							s.blockBottom == null &&
							s.blockTop == null;
					});
				// This second filter keeps slots that are empty or whose chip is simple or a
				// BuriedCrystal.
				slots = slots.FindAll(
					(Slot s) =>
					{
						return s.chip == null || 
							(s.chip != null && (s.chip.IsSimple() || s.chip.chipType == "BuriedCrystal"));
					}
					);
				targetSlot = slots.GetRandomSeeded();
			}
			
			// With no candidate, the routine ends with the carpet still inactive in its current
			// slot.
			if (!targetSlot) yield break;
			
			// Set before moving, so the next crush takes the collection branch even if it arrives
			// mid-flight.
			isActive = true;
			flyAnimPlaying = true;

			// change target slot
			targetSlot.blockBottom = this;
			// For one frame both slots reference the carpet: the new slot from here on, the old
			// one until it is released below.
			slot = targetSlot;

			// wait for the cache to update This.slot
			yield return null; // Note: without this wait, the fireall shot through crushing this block thinks this block is still on its cached slot;
			
			// now, release the current slot
			Slot.GetSlot(currentSlot).blockBottom = null;

            // start take off animation
            animator.SetTrigger("TakeOff");
            AudioAssistant.Shot("MagicCarpetActivate");

            // now in this turn, let me fly!
            #region *RA

            Vector3 startPos = transform.position;
			Vector3 targetPos = targetSlot.transform.position;
            
            // Duration scales with distance in slot units; for example, a target three
            // slot_offsets away gives 3 * 0.1 = 0.3 s.
            float flyDuration = Vector3.Distance(targetPos, startPos) 
                / ProjectParameters.main.slot_offset * FlySpeed;
			
            yield return new WaitForSeconds(0.43f);

            #region *RA fly
            // rotates the gameobject to target the destination
            float targetAngle = Mathf.Atan2(
                targetPos.y - startPos.y, -(targetPos.x - startPos.x)
                ) * Mathf.Rad2Deg - 90;
            // The angle from atan2 of dy and negated dx, minus 90, is applied about -Z; for a
            // target straight above, atan2(dy, 0) is 90, so the angle is 0 and no turn happens.
            Quaternion startQuaternion = transform.rotation;
            Quaternion targetQuaternion = Quaternion.AngleAxis(targetAngle, -Vector3.forward);

            float rt = 0;
            // Turn, flight and turn-back each run frame by frame, and since Slerp and Lerp clamp
            // their factor, each phase ends exactly at its target.
            while (rt < RotationTime)
            {
                rt += Time.deltaTime;
                transform.rotation = Quaternion.Slerp(startQuaternion, targetQuaternion, rt / RotationTime);
                yield return null;
            }

            // do the flying
            float t = 0;
            while (t < flyDuration)
            {
                t += Time.deltaTime;
                transform.position = Vector3.Lerp(startPos, targetPos, t / flyDuration);

                yield return null;
            }

            // rotate back
            startQuaternion = transform.rotation;
            // Turning back to identity rotation puts the carpet upright before the landing
            // animation.
            targetQuaternion = Quaternion.Euler(Vector3.zero);
            rt = 0;
            while (rt < RotationTime)
            {
                rt += Time.deltaTime;
                transform.rotation = Quaternion.Slerp(startQuaternion, targetQuaternion, rt / RotationTime);
                yield return null;
            }
            #endregion

            // start landing animation
            animator.SetTrigger("Landing");
            AudioAssistant.Shot("MagicCarpetLand");
            
            yield return new WaitForSeconds(0.23f);
			
			// Once landed, the carpet is reparented under the target slot's transform.
			gameObject.transform.SetParent(targetSlot.transform);
            #endregion
            // let me land!
			
			flyAnimPlaying = false;
		}
	}

    /// <summary>
    /// Neighbouring matches and capture bomb blasts never crush a carpet; it can hold a chip and
    /// does not block swaps.
    /// </summary>
    public override bool CanBeCrushedByNearSlot(bool isArrowShot)
    {
        return false;
    }

    public override bool CanBeCrushedByCaptureBombBlast()
    {
        return false;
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
		return false;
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
		// Only the four listed line boosts can target the carpet.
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
