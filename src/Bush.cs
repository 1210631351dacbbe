/*
 * Implements a bush obstacle that never matches, falls or swaps, is cleared by near matches and
 * line boosts, and spreads over BeanPlot slots. Every live Bush sits in the static all list. Two
 * statics link clearing to growth: clearing a bush stamps the current swap event, which blocks
 * Grow for that event, and Grow prefers slots next to the last bush it placed. Grow gathers
 * candidates, GetSlotWithMaximumBushAdjacent ranks them, and GrowBush places the chip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Berry.Utils;
using UnityEngine;

[RequireComponent(typeof(Chip))]
public class Bush : IChipLogic, IAnimateChip
{

  // STATIC
  public static List<Bush> all = new List<Bush>();
  /// <summary>
  /// Swap event of the last clear or growth attempt. While SessionAssistant's swapEvent still
  /// equals it, Grow returns 0, so there is at most one growth per swap event and none in an event
  /// that cleared a bush.
  /// </summary>
  public static int lastCrushSwapEvent = 0;
  /// <summary>
  /// Coordinate of the most recently grown bush, used to prefer adjacent growth; null when there is
  /// none or once that bush is cleared.
  /// </summary>
  public static int2 lastGrewCoord = null;

  // INTERNAL
  private Chip _chip;
  public override Chip chip { get { return _chip; } }

  void Awake()
  {
    _chip = GetComponent<Chip>();
    all.Add(this);
  }

  void OnDestroy()
  {
    all.Remove(this);
  }

  public override List<Chip> GetDangeredChips(List<Chip> stack)
  {
    stack.Add(chip);
    return stack;
  }

  protected override IEnumerator DestroyingRoutine(bool forced, bool isCaptureBombTarget)
  {
    // A bush inside a solution led by another chip survives when that head has no collectable chip
    // or is goo-affected; Destroying is reset so the chip stays in play.
    if (chip.solution != null && chip.solution.chips.Count > 0 && chip.solution.head != chip)
    {
        CollectableChip head = chip.solution.head.collectableChip;
        if (!head || head.isGooEffected)
        {
            chip.Destroying = false;
            yield break;
        }
    }

    chip.Destroying = true;
    chip.busy = true;

    // Drops the growth anchor if this was the last grown bush, so Grow no longer spreads from a
    // cleared spot.
    if (chip.slot.coord == lastGrewCoord)
    {
      lastGrewCoord = null;
    }

    lastCrushSwapEvent = SessionAssistant.main.swapEvent;
    Animator animator = GetComponent<Animator>();
    animator.Play("Explode");

    AudioAssistant.Shot("BushClear");
    yield return new WaitForSeconds(1);
    // Busy is released and the chip leaves its slot after one second; the object itself lingers
    // until layer 0's normalizedTime reaches 1.
    chip.busy = false;
    chip.ParentRemove();
    while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
    {
      yield return null;
    }

    SessionAssistant.ReshadingRequested = true;
    all.Remove(this);
    Destroy(gameObject);
  }


  /// <summary>
  /// Returns 1 when a bush was placed and 0 otherwise. Example: lastGrewCoord is set, but no
  /// straight neighbour is a BeanPlot passing CanGrowBush, so every BeanPlot slot becomes a
  /// candidate.
  /// </summary>
  public static float Grow()
  {
    if (BeanPlot.all.Count == 0)
    {
      return 0;
    }

    if (all.Count == 0)
    {
      return 0;
    }

    if (SessionAssistant.main.swapEvent == lastCrushSwapEvent)
    {
      return 0;
    }

    lastCrushSwapEvent = SessionAssistant.main.swapEvent;

    List<Slot> candidateSlots = new List<Slot>();

    if (lastGrewCoord != null)
    {
      // Prefer to grow in adjacent Slots
      foreach (Side sd in Utils.straightSides)
      {
        Slot ns = Slot.GetSlot(lastGrewCoord, sd);
        if (ns && ns.isHaveBlockType(typeof(BeanPlot)) && Bush.CanGrowBush(ns))
        {
          candidateSlots.Add(ns);
        }
      }
    }

    if (candidateSlots.Count == 0)
    {
      // Find all Slots as possible candidate to grow, if failed to find any in adjencent Slots
      foreach(var bp in BeanPlot.all)
      {
        if (Bush.CanGrowBush(bp.slot))
        {
          candidateSlots.Add(bp.slot);
        }
      }      
    }

	Slot targetSlot = Bush.GetSlotWithMaximumBushAdjacent(candidateSlots);
	if (targetSlot != null)
	{
		Bush.GrowBush(targetSlot);
		return 1;
	}

	return 0;
  }

	private static void GrowBush(Slot target)
	{
		if (target.chip)
		{
			target.chip.HideChip();
		}

		Bush bush = ContentAssistant.main.GetItem<Bush>("Bush");
		bush.transform.position = target.transform.position;
		bush.name = "Bush";
		bush.transform.SetParent(target.transform);
		target.chip = bush.chip;
		bush.chip.slot = target;
		lastGrewCoord = target.coord;
		SessionAssistant.ReshadingRequested = true;
		
		Animator animator = bush.GetComponent<Animator>();
		animator.Play("Grow");
		AudioAssistant.Shot("BushGrow");
	}

	private static Slot GetSlotWithMaximumBushAdjacent(List<Slot> candidateSlots)
	{
		if (candidateSlots.Count == 0)
		{
			return null;
		}
	  
	    // Starts from a seeded random candidate and replaces it only on a strictly higher count.
	    // Example: counts A=1, B=3, C=3; if A is drawn, B wins and C cannot beat it; if C is
	    // drawn, C stays.
	    Slot targetSlot = Utils.GetRandomSeeded(candidateSlots);
	    int maxBushAdjacent = GetAdjacentBushCount(targetSlot.coord);
	    
	    foreach (var slot in candidateSlots)
	    {
	    	int adjacent = GetAdjacentBushCount(slot.coord);
	    	if (adjacent > maxBushAdjacent)
	    	{
	    		targetSlot = slot;
	    		maxBushAdjacent = adjacent;
	    	}
	    }
	    
	    return targetSlot;
	}
	
	private static int GetAdjacentBushCount(int2 coord)
	{
	  int count = 0;
	  
      // Counts over Utils.allSides, while Grow's adjacency step uses Utils.straightSides.
      foreach (Side sd in Utils.allSides)
      {
        Slot ns = Slot.GetSlot(coord, sd);
        if (ns && ns.chip && ns.chip.chipType == "Bush")
        {
          count++;
        }
      }
      
      return count;
	}

  public static void Reset()
  {
    foreach (Bush b in all)
    {
      Destroy(b);
    }
    all.Clear();
    lastCrushSwapEvent = 0;
    lastGrewCoord = null;
  }

  public static bool CanGrowBush(Slot s)
  {
    // Needs no block and no top block, plus no chip, a simple chip or a BuriedCrystal, which
    // GrowBush hides.
    return s.block == null && s.blockTop == null 
      && (s.chip == null || s.chip.IsSimple() || s.chip.chipType == "BuriedCrystal");
  }

  // SUB
  public override string GetChipType() { return "Bush"; }

  // PROP
  public override int GetPotencial() { return 1; }
  public override bool IsMatchable() { return false; }
  public override bool IsDestroyableByEnchant() { return false; }
  /// <summary>
  /// Near matches clear a bush unless the hit comes from an arrow shot.
  /// </summary>
  public override bool IsDestroyableByNearMatch(bool isArrowShot) { return !isArrowShot; }
  public override bool IsGravityEnabled() { return false; }
  public override bool IsSwappable() { return false; }

  public string[] GetClipNames()
  {
    return new string[] { };
  }

  public override bool CanBeTargetOfBomb() { return false; }
  public override int GetCharmStarTargetPriority() { return -1; }
  public override int GetCRBTargetPriority() { return -1; }

  public override bool CanBeTargetOfBoost(Boost.Type boost)
  {
    switch (boost)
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
}
