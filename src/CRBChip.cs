/*
 * Abstract base for a board piece that sits on a Chip component. It cannot be matched, enchanted,
 * bombed or boosted, but it falls with gravity and can be swapped. Spawning creates its boost
 * visual. When the piece replaces an existing chip, spawning also plays an effect that carries the
 * visual while the replaced chip is destroyed. Activate stores the touch flag and swap partner and
 * registers the piece in the static allActive list, and DestroyingRoutine unregisters it.
 * Subclasses decide which neighbours it can swap with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Berry.Utils;
using UnityEngine;

[RequireComponent(typeof(Chip))]
public abstract class CRBChip : IChipLogic, IAnimateChip
{
	public GameObject SpawnEffect;
	public GameObject BoostVisual;
	[HideInInspector]
	public Chip ReplacedChip;
	protected GameObject _boostVisualHolder;

	/// <summary>
	/// Shared by all instances: entries are added in Activate and removed only at the end of
	/// DestroyingRoutine.
	/// </summary>
	public static List<CRBChip> allActive = new List<CRBChip>();
    
	protected GameObject _boostVisual;
	private Chip _chip;
    public override Chip chip { get { return _chip; } }
    
    protected bool _touched;
    protected Chip _swappedWith;
    
    abstract public bool IsSwappableWith(Chip other);
    
    protected virtual void Awake(){
	    _chip = GetComponent<Chip>();
	    // Requires the object to have at least two children, because the second child is used as
	    // the holder for the boost visual.
	    _boostVisualHolder = transform.GetChild(1).gameObject;
    }
    public virtual System.Collections.IEnumerator SpawnRoutine()
    {
	    
	    _boostVisual = Instantiate(BoostVisual,_boostVisualHolder.transform);
	    
	    if (ReplacedChip)
	    {
		    MonoService<AudioAssistant>.Instance.ShotDelay("BombSpawn", 0.2f, 0.3f);
		    
		    var spawnEffectVisual = Instantiate(SpawnEffect, gameObject.transform);
		    Transform bombHolder = spawnEffectVisual.transform.Find("bomb");
		    Transform chipHolder = spawnEffectVisual.transform.Find("GAME PIECE");
		    
		    // The visual is moved under the effect's "bomb" node, keeping its local pose, so it
		    // follows the spawn animation.
		    _boostVisual.transform.SetParent(bombHolder, false);
		    
		    yield return new WaitForSeconds(0.73f);
		    
		    AudioAssistant.BlockShot("Match",45);
		    
		    // The replaced chip gets a one-chip solution containing itself and is flagged as
		    // replacing, without match pop, before it is destroyed.
		    ReplacedChip.solution = new Solution();
		    ReplacedChip.solution.chips.Add(ReplacedChip);
		    
		    
		    ReplacedChip.dontPlayMatchPop = true;
		    ReplacedChip.Replacing = true;
		    ReplacedChip.DestroyChip(false, false, false);
		    
		    yield return new WaitForSeconds(.5f);
		    
		    // After 0.73 s plus 0.5 s, the visual returns to its holder. Any object still under
		    // the effect's "GAME PIECE" node is unparented first, because destroying the effect
		    // would otherwise destroy that object too.
		    _boostVisual.transform.SetParent(_boostVisualHolder.transform, false);
			if (chipHolder.transform.childCount > 0)
			{
				chipHolder.transform.GetChild(0).SetParent(null);
			}

			Destroy(spawnEffectVisual);
	    }

	    // Remaps sorting layers on the whole visual (Boost to Chips, BoostParticle to
	    // ChipParticle). This runs whether or not a chip was replaced.
	    Game3Utility.ConvertSortingLayersRecursive(_boostVisual, new Dictionary<string, string>
	    {
		    {"Boost","Chips"},
		    {"BoostParticle","ChipParticle"},
	    });
    }
    public virtual void Activate(bool touched, Chip swappedWith)
    {
        _touched = touched;
        _swappedWith = swappedWith;
        allActive.Add(this);
    }
    
    override protected System.Collections.IEnumerator DestroyingRoutine(bool forced, bool isCaptureBombTarget)
    {
        // The chip stays busy for the 0.2 s destroy animation. After that it calls ParentRemove,
        // leaves allActive, and the GameObject is destroyed last.
        chip.busy = true;
        chip.Play("Destroying");
        yield return new WaitForSeconds(0.2f);
        chip.busy = false;
        chip.ParentRemove();
        
        allActive.Remove(this);
        
        Destroy(gameObject);
    }

    public override List<Slot> GetSwappableSlots()
    {
        if (!chip.logic.IsSwappable())
        {
            return new List<Slot>();
        }
        // Checks each straight neighbour of the chip's slot and keeps those that exist, hold a
        // chip and pass the subclass IsSwappableWith test.
        return Utils.straightSides.Select(side => Slot.GetSlot(chip.slot.coord, side))
                .Where(s => s != null && s.chip && IsSwappableWith(s.chip)).ToList();
    }
    
    public override List<Chip> GetDangeredChips(List<Chip> stack)
    {
        // Appends only itself and returns the caller's own list, so that list is changed in place.
        stack.Add(chip);
        return stack;
    }
    
    override public string GetChipType()
    {
        return "CRBChip";
    }
    override public int GetPotencial() { return 1; }
    public override bool IsMatchable()
    {
        return false;
    }

    public override bool IsDestroyableByEnchant()
    {
        return false;
    }

    public override bool IsDestroyableByNearMatch(bool isArrowShot)
    {
        return false;
    }

    public override bool IsGravityEnabled()
    {
        return true;
    }

    public override bool IsSwappable()
    {
        return true;
    }

    public string[] GetClipNames()
    {
        return new[]
        {
            "ShuffleStart",
            "ShuffleFinish",
            "Destroying"
        };
    }

    public override bool CanBeTargetOfBomb()
    {
        return false;
    }

    public override int GetCharmStarTargetPriority()
    {
        return -1;
    }

    public override int GetCRBTargetPriority()
    {
        return -1;
    }

    public override bool CanBeTargetOfBoost(Boost.Type boost)
    {
        return false;
    }
}
