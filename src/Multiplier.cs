/*
 * Multiplier is a block that holds no chip; when collectable chips are crushed in a neighbouring
 * slot on an open side, it raises their collection multiplier and plays a bump animation. wallCode
 * is mapped through four lookup tables to the sides that carry walls, and crushes from a walled
 * side are ignored; SetWall can add sides later. The crush routine first waits until no block
 * animation of higher priority is registered for the chips. It then pauses chip destruction,
 * registers its own priority, multiplies every chip, and after one second resumes destruction and
 * clears the priority. Slot gravity stays off while the block exists and is restored in OnDestroy.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Berry.Utils; // int2, Side

public class Multiplier : IBlock
{
	private SlotGravity gravity;
	
	/// <summary>
	/// A code listed in several tables walls several sides: 115 appears in left, top and bottom, so
	/// it gets three walls, while a code in no table gets none.
	/// </summary>
	private static readonly int[] wallLeft = {102, 106, 109, 111, 112, 114, 115};
	private static readonly int[] wallRight = {104, 107, 108, 111, 112, 113, 114};
	private static readonly int[] wallTop = {103, 106, 107, 110, 112, 113, 115};
	private static readonly int[] wallBottom = {105, 108, 109, 110, 113, 114, 115};
	
	/// <summary>
	/// Stops overlapping crushes in the same turn from restarting the bump animation; it is cleared
	/// after the one-second wait.
	/// </summary>
	private bool isPlaying;
	
	public GameObject multiplyAnim;
	public GameObject walls;
		
	public int wallCode;
	private List<Side> wallSides;

	public Multiplier()
	{
	}

	#region overriding virtual method
	
	private void OnDestroy()
	{
		gravity.enabled = true;
	}
	
	public override void Initialize()
	{
		gravity = slot.GetComponent<SlotGravity>();
		gravity.enabled = false;
		
		wallSides = new List<Side>();
		if (Array.IndexOf(wallLeft, wallCode) != -1) wallSides.Add(Side.Left);
		if (Array.IndexOf(wallRight, wallCode) != -1) wallSides.Add(Side.Right);
		if (Array.IndexOf(wallTop, wallCode) != -1) wallSides.Add(Side.Top);
		if (Array.IndexOf(wallBottom, wallCode) != -1) wallSides.Add(Side.Bottom);
		
		// show wall
		if (102 <= wallCode && wallCode <= 116)
		{
			// For codes 102 to 116, the walls prefab is placed under this block and wallCode is
			// passed to its animator.
			GameObject w = Instantiate(walls);
			w.transform.SetParent(gameObject.transform, false);
			Animator wallAnimator = w.GetComponent<Animator>();
			wallAnimator.SetInteger("wallCode", wallCode);
		}
	}
	
	protected override IEnumerator BlockCrushRoutine(List<Chip> chips, bool force)
	{
		// Waits while a higher-priority block animation is registered for these chips, so that
		// block runs first.
		while(SessionAssistant.main.GetBlockAnimationPriority(chips) > GetPriority())
			yield return null;
		
		if (chips == null || chips.Count == 0) yield break;
		
		var chip = chips[0];
		var cc = chip.collectableChip;
		// Only the first chip is checked: it must have a collectable component that is neither
		// goo-affected nor indirect, and then either some chip sits by a WishingWell or the chip
		// is a level target.
		if (!cc || cc.isGooEffected || cc.isIndirectType) yield break;
		
		// trigger multiplier when:
		// 1. any of the chips is near to the furnace wish well
		// 2. the chip is in the target list
		if (!chips.Any((Chip c) => { return c.slot.isHaveBlockType(typeof(WishingWell)); }) && !LevelProfile.Main.IsTarget(cc)) yield break;

        // collision animation
		string bumpAnimation = string.Empty;
		// Sides are scanned in Utils.straightSides order, skipping walled ones. The first side
		// with a crushed neighbour picks the animation for the opposite direction (a chip on the
		// left bumps it right) and ends the loop.
		foreach(Side side in Utils.straightSides)
		{
			if (wallSides.IndexOf(side) != -1) continue; // there's a wall
			int2 coord = slot.coord + side;
			if (chips.Find(c => c.slot.coord == coord))
			{
				switch(side)
				{
					case Side.Left: bumpAnimation = "Bumped right"; break;
					case Side.Right: bumpAnimation = "Bumped left"; break;
					case Side.Top: bumpAnimation = "Bumped down"; break;
					case Side.Bottom: bumpAnimation = "Bumped up"; break;
				}
				break;
			}
		}
		// No crushed chip on an open side means the block is not affected this time.
		if (bumpAnimation == string.Empty) yield break;

		// Paired with ResumeChipDestroy and ClearBlockAnimationPriority after the one-second wait.
		SessionAssistant.main.PauseChipDestroy();
		SessionAssistant.main.SetBlockAnimationPriority(chips, GetPriority());
				
		if (!isPlaying)
		{
			isPlaying = true;
			
			Animator animator = GetComponent<Animator>();
			animator.Play(bumpAnimation);
            AudioAssistant.Shot("Multiplier");
        }
		
		// Every chip in the list is multiplied, not only the one on the bumped side.
		foreach(Chip chip_ in chips)
		{
			StartCoroutine(PlayMultiplierAnimOnChip(chip_));
		}
		
		yield return new WaitForSeconds(1.0f);
		isPlaying = false;
		
		SessionAssistant.main.ResumeChipDestroy();
		SessionAssistant.main.ClearBlockAnimationPriority(chips);
	}
	
	private IEnumerator PlayMultiplierAnimOnChip(Chip chip)
	{
		var cc = chip.collectableChip;
		if (!cc || cc.isGooEffected) yield break;

		// The first multiplication doubles, 1 to 2, and later ones add 2, so three hits give 2, 4
		// and then 6.
		if (cc.collectionMultiplier == 1)
		{
			cc.collectionMultiplier = 2;
		}
		else
		{
			// only directly collected or indirectly collected chip will been here
			cc.collectionMultiplier += 2;
		}
		
		// One visual per chip at a time: the chip is moved under the animation's PIECE child for 1
		// s, then returned to its original parent before the animation is destroyed.
		if (cc.isMultiplierAnimPlaying == false)
		{
			cc.isMultiplierAnimPlaying = true;
			
			Transform chipParent = chip.gameObject.transform.parent;
			
			GameObject anim = Instantiate(multiplyAnim);
			anim.transform.SetParent(chipParent, false);

			Transform holder = anim.transform.Find("PIECE");
			chip.gameObject.transform.SetParent(holder, false);

			yield return new WaitForSeconds(1.0f);
				
			chip.gameObject.transform.SetParent(chipParent, false);

			Destroy(anim);
		}
	}

    /// <summary>
    /// Neighbouring crushes, arrow shots included, can hit it, and several hits in one turn each
    /// multiply again.
    /// </summary>
    public override bool CanBeCrushedByNearSlot(bool isArrowShot)
    {
        return true;
    }

    public override bool CanBeCrushedByCaptureBombBlast()
    {
        return false;
    }

    public override bool CanItContainChip()
    {
        return false;
    }
	
	public override bool ShouldContinueChipDestroy()
	{
		return false;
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
		return 2; // we've got to multiply chip before special effect occurs
	}
	
	public override bool CanBeCrushedMoreThanOnceSameTurn()
	{
		return true;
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
		// Returns false for every boost type, so no boost can target a multiplier.
		switch(boost)
		{
			case Boost.Type.IGBArrow:
			case Boost.Type.IGBSuperVolley:
			case Boost.Type.PGBArrowVolley:
			case Boost.Type.CRBLineClear:
				return false;
				
			default:
					return false;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Initialize creates wallSides, so this must run afterwards; it adds a side to the list but no
	/// wall visual.
	/// </summary>
	public void SetWall(Side side)
	{
		wallSides.Add(side);
	}
}
