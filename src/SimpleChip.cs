/*
 * Logic for a plain matchable piece that sits next to a Chip and can wear a bubble. AddBubble
 * moves the piece sprite into a bubble prefab and raises the session bubble counters. PopBubble
 * counts a Bubble collection, moves the sprite back and lowers the field counter.
 * DestroyingRoutine pops any bubble, waits out session pauses, then either flies a target piece to
 * the target area or plays the plain destroy clip, and finally destroys the GameObject. The
 * priority and boost methods rank or filter this piece as a target for boosts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(Chip))]
public class SimpleChip : IChipLogic, IAnimateChip
{
	public static readonly string key = "SimpleChip";
	public bool canBeBubble = true;
	public bool hasBubble = false;
	/// <summary>
	/// True only while PopBubble runs.
	/// </summary>
	public bool isPopBubblePlaying = false;
	
	private GameObject bubble;
	/// <summary>
	/// Cached in Start; PopBubble puts the sprite back under it, so Start must have run before a
	/// bubble pops.
	/// </summary>
	private GameObject _pieceGO;

	private Chip _chip;

	public override Chip chip {
		get {
			if (_chip == null) {
				_chip = GetComponent<Chip> ();
			}
			return _chip;
		}
	}

	void Start ()
	{
		_pieceGO = this.gameObject.transform.Find ("piece").gameObject;
	}

	public override List<Chip> GetDangeredChips (List<Chip> stack)
	{
		// A plain chip puts only itself in danger.
		stack.Add (chip);
		return stack;
	}

	protected override IEnumerator DestroyingRoutine (bool forced, bool isCaptureBombTarget)
	{
		// Stays busy until it has been removed from its slot in either branch below.
		chip.busy = true;

		var cc = chip.collectableChip;
		yield return new WaitForSeconds (0.05f);

		// A bubble is popped first unless goo or a jar affects the collectable; the routine waits
		// for the pop coroutine to finish.
		if (hasBubble && cc && !cc.isGooEffected && !cc.isJarAffected) {
			yield return StartCoroutine (PopBubble ());
		}
		yield return null;

		// A forced destroy skips the pause wait, but the wait on animation priority below still
		// applies.
		while (SessionAssistant.main.isChipDestroyPaused() && !forced) {
			yield return null;
		}

		while (SessionAssistant.main.GetBlockAnimationPriority (chip) > 0) {
			yield return null;
		}

		// If the destruction was called off meanwhile, the routine stops here and the piece stays.
		if (!chip.Destroying) {
			yield break;
		}

		if (cc && !cc.isGooEffected && LevelProfile.Main.IsTarget (cc)
		    && TargetAreaInGame.main) {

			if (chip.solution != null && chip.solution.pattern != null && !chip.solution.isMatchSFXPlayed && !chip.solution.IsSpecialMatch ()) {
				// Example: TargetCascadeLevel 0 plays MatchTarget1, and 4 or more plays
				// MatchTarget5. The flag allows one per solution.
				AudioAssistant.Shot ("MatchTarget" + Mathf.Min (SessionAssistant.main.TargetCascadeLevel + 1, 5));
				AudioAssistant.Shot ("Match", 1.0f, 1);
				chip.solution.isMatchSFXPlayed = true;
				SessionAssistant.main.TargetCascadeLevel++;
			}

			if (chip.solution != null && !chip.solution.isMatchCountAnimPlayed && chip.solution.chips.Count > 0) {
				var chips = chip.solution.chips;
				// Changes the solution's own list, dropping chips that are no longer being
				// destroyed before they are counted.
				chips.RemoveAll (c => !c.Destroying);

				int charmBraceletCount = Game3Utility.CalculateCollectionCountOfCharmBraceletForDisplay (chips);
				int colectionCount = Game3Utility.CalculateCollectionCountOfChipsForDisplay (chips);
				FieldAssistant.main.ShowMatchCount (Game3Utility.CalculateCenterOfChips (chips), colectionCount, charmBraceletCount);

				chip.solution.isMatchCountAnimPlayed = true;
			}

			if (!chip.dontPlayMatchPop) {
				chip.Play ("DestroyingPop");
				while (chip.IsPlaying("DestroyingPop")) {
					yield return null;
				}
			}

			chip.busy = false;
			chip.ParentRemove ();

			// Raised for the length of the flight and lowered after it, so the count shows the
			// flights in progress.
			TargetAreaInGame.main.flyToTargetAnimCount++;
			Game3Utility.SetSortingLayerRecursive (this.gameObject, "ChipFlyTargetArea", 100);
			chip.Play ("DestroyingFly");
			var startPos = this.transform.position;
			var targetPos = TargetAreaInGame.main.GetCollectionTargetPosition (cc.type);
			var duration = 0.6f;
			var t = 0f;
			while (t < duration) {
				t += Time.deltaTime;
				// Example: at t = 0.3 the piece is halfway. Vector3.Lerp clamps t / duration above
				// 1, so the last frame lands on the target.
				this.transform.position = Vector3.Lerp (startPos, targetPos, t / duration);
				yield return null;
			}
		
			TargetAreaInGame.main.flyToTargetAnimCount--;

		} else {
			// Non-target pieces show only the bracelet count.
			if (cc && !cc.isGooEffected && chip.solution != null && !chip.solution.isMatchCountAnimPlayed && chip.solution.chips.Count > 0) {
				FieldAssistant.main.ShowMatchCountCharmBraceletAnim (Game3Utility.CalculateCenterOfChips (chip.solution.chips), Game3Utility.CalculateCollectionCountOfCharmBraceletForDisplay (chip.solution.chips));
				chip.solution.isMatchCountAnimPlayed = true;
			}

			if (chip.solution != null && !chip.solution.IsSpecialMatch () && !chip.solution.isMatchSFXPlayed) {
				AudioAssistant.Shot ("Match", 1.0f, 1);
				chip.solution.isMatchSFXPlayed = true;
			}

			chip.Play ("Destroying");
			yield return new WaitForSeconds (.2f);
			chip.busy = false;
			chip.ParentRemove ();
		}
		// Destroys the whole piece GameObject after either branch.
		Destroy (this.gameObject);
	}

	public  string[] GetClipNames ()
	{
		return new string[3]{ "Destroying", "ShuffleStart", "ShuffleFinish" };
	}
	
	public void AddBubble ()
	{
		// Does nothing if a bubble is already on, so the counters are not raised twice.
		if (hasBubble) {
			return;
		}

		bubble = ContentAssistant.main.GetItem("Bubble");
		bubble.name = "bubble";

		var pieceTransform = this.gameObject.transform.Find("piece");
		var holderTransform = bubble.transform.Find("game_piece");
		var pieceImageTransform = pieceTransform.Find("sprite");
		// Moves the sprite into the bubble's holder, keeping its local transform.
		pieceImageTransform.SetParent(holderTransform, false);

		bubble.transform.SetParent(pieceTransform, false);
		hasBubble = true;
		// totalBubbleCount counts every bubble ever added; fieldBubbleCount counts those on the
		// board now and is lowered only in PopBubble.
		SessionAssistant.main.totalBubbleCount++;
		SessionAssistant.main.fieldBubbleCount++;

		var collectableChip = chip.collectableChip;
		if (collectableChip) {
			// The collectable's enchanted holder follows the sprite into the bubble.
			collectableChip.enchantedHolder = holderTransform;
		}
	}

	public IEnumerator PopBubble (bool putPieceBackInstantly = false)
	{
		isPopBubblePlaying = true;
		// Holds other chip destruction while the pop plays; DestroyingRoutine waits on this pause.
		SessionAssistant.main.PauseChipDestroyFor(1);

		bubble.GetComponent<Animator>().Play("Pop");
		AudioAssistant.Shot ("BubblePop");

		// bubble count
		SessionAssistant.main.IncrementCollectionCount(CollectionType.Bubble, 1);

		// Cleared before the wait, so other checks already treat the piece as unbubbled during the
		// pop clip.
		hasBubble = false;

		// A one-second wait lets the pop clip play before the sprite returns.
		if (!putPieceBackInstantly)
			yield return new WaitForSeconds(1f);

		// The holder's first child is the sprite that AddBubble moved in.
		var pieceSprite = bubble.transform.Find ("game_piece").GetChild (0);
		pieceSprite.transform.SetParent (_pieceGO.transform);

		var collectableChip = chip.collectableChip;
		if (collectableChip) {
			collectableChip.enchantedHolder = _pieceGO.transform;
		}

		// The bubble is detached from the piece but not destroyed by this method.
		bubble.transform.SetParent(null);
		bubble = null;

		SessionAssistant.main.fieldBubbleCount--;
		isPopBubblePlaying = false;
	}

	public override string  GetChipType () {
		return "SimpleChip";
	}

	public override int GetPotencial () {
		return 1;
	}
	
	public override bool IsMatchable ()
	{
		return true;
	}
	
	public override bool IsDestroyableByEnchant ()
	{
		return false;
	}
	
	public override bool IsDestroyableByNearMatch (bool isArrowShot)
	{
		return false;
	}
	
	public override bool IsGravityEnabled ()
	{
		return true;
	}
	
	public override bool IsSwappable ()
	{
		// A Net block on the slot prevents swaps.
		return !chip.slot.isHaveBlockType (typeof(JALDATIX.Net));
	}
	
	public override bool CanBeTargetOfBomb ()
	{
		return true;
	}

	/// <summary>
	/// Returns -1 when excluded (busy, bubbled, the Pink colour, under a Net, or without a
	/// collectable), 0 for a plain collectable and 1 for an enchanted one.
	/// </summary>
	public override int GetCRBTargetPriority()
	{
		if (chip.busy)
		{
			return -1;
		}
		if (hasBubble)
		{
			return -1;
		}
		if (Chip.chipTypes[chip.id] == Chip.Pink)
		{
			return -1;
		}
		if (chip.slot.isHaveBlockType(typeof(JALDATIX.Net)))
		{
			return -1;
		}
		var cc = chip.collectableChip;
		if (cc != null && !cc.isEnchanted())
		{
			return 0;
		}
		if (cc != null && cc.isEnchanted())
		{
			return 1;
		}
		return -1;
	}
	
	/// <summary>
	/// Returns -1 when bubbled or without a collectable. Otherwise an unenchanted bean sprout that
	/// is a target, or an unenchanted target, gives 0, an enchanted target 1, and a non-target 2.
	/// </summary>
	public override int GetCharmStarTargetPriority()
	{
		if (hasBubble)
		{
			return -1;
		}
		var cc = chip.collectableChip;
		if (!cc)
		{
			return -1;
		}
		if (cc.type == CollectionType.BeanSprout && LevelProfile.Main.IsTarget(CollectionType.BeanSprout) && !cc.isEnchanted())
		{
			// we want to prioritize beans sprouts if they are in the level
			return 0;
		}
		else if (!LevelProfile.Main.IsTarget(cc))
		{
			// non-targets with lower priority than non-enchanted targets
			return 2;
		}
		else if (cc.isEnchanted())
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}
	
	public override bool CanBeTargetOfBoost(Boost.Type boost)
	{
		CollectableChip cc = chip.collectableChip;
		switch (boost)
		{
			// all chips
			case Boost.Type.IGBArrow:
			case Boost.Type.IGBCharmBomb:
			case Boost.Type.CRBLineClear:
				return true;
				
			// Bean eligible chips  
			//  - Targets
			//  - Encased Targets
			//  - Bean Sprouts
			//  - Chips with an active BeanPlot
			case Boost.Type.IGBSuperVolley:
			case Boost.Type.PGBArrowVolley:
				// Goo excludes the piece. Otherwise a target counts, as does a bean sprout on a
				// BeanPlot slot while sprouts are a target, and any bubbled piece while bubbles
				// are a target.
				return cc != null
				&& !cc.isGooEffected
				&& (LevelProfile.Main.IsTarget(cc)
				|| (cc.type == CollectionType.BeanSprout && LevelProfile.Main.IsTarget(CollectionType.BeanSprout) && chip.slot.isHaveBlockType(typeof(BeanPlot)))
				|| (hasBubble && LevelProfile.Main.IsTarget(CollectionType.Bubble)));
			
			// Magic Wand eligible chips  
			//  - Targets
			//  - Encased Targets
			//  - Beans
			//  - Encased Beans
			//  - NOT Sprouts
			//  - NO Plots
			case Boost.Type.IGBSuperCharmStar:
			case Boost.Type.PGBMagicWand:
				// Like the volley rule, but a sprout needs no BeanPlot and a bubble alone does not
				// qualify.
				return cc != null
					&& !cc.isGooEffected
					&& (LevelProfile.Main.IsTarget(cc)
					|| (cc.type == CollectionType.BeanSprout && LevelProfile.Main.IsTarget(CollectionType.BeanSprout)));
			
			default:
				return false;
		}
	}

	/// <summary>
	/// An inspector button that calls AddBubble; the bool itself holds no state.
	/// </summary>
	[CkButtonAttribute("AddBubble")] public bool buttonDummy;

}
