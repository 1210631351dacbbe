/*
 * Holds per-level gameplay statistics and collection-target progress in one lazily created shared
 * instance. Clear resets the counters and target data; a caller then assigns CollectionTargetData
 * and calls SetLevelStartData, which derives each target's goal and, for strength targets, a
 * strength goal and a block name to watch. During play, block-damage messages add damage to the
 * matching block target's strength total, while SetCurrentLevelStateData refreshes the per-target
 * collected counts from the session and copies them into strength totals for the non-block
 * strength targets. Up to four targets are tracked, each through its own numbered set of members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedCore;

public class GameplayData
{
    /// <summary>
    /// Clear resets this, AlreadyEarnedStarCount and LevelPassed to -1; the other counters it
    /// touches go back to 0.
    /// </summary>
    public int                     LevelId;
    public LevelCompletionState    LevelCompletionState;
    public int                     AlreadyEarnedStarCount;
    public int                     EarnedStarCount;
    public int                     LevelPassed;
    /// <summary>
    /// Goals are set by SetLevelStartData from each target's count and stay null for target
    /// positions the level does not have, or after Clear.
    /// </summary>
    public int? Target1Goal { get; protected set; }
    public int? Target2Goal { get; protected set; }
    public int? Target3Goal { get; protected set; }
    public int? Target4Goal { get; protected set; }
    public int                      TakenMovesCount;
    public int                      RemainingMovesCount;
    public int                      Score;
    public int                      DirectSwapMatchCount;
    public int                      CascadeMatchCount;
    public int                      MatchThreeCount;
    public int                      MatchFourCount;
    public int                      MatchTLCount;
    public int                      MatchFiveCount;
    public int                      BonusBarFillCount;
    public int                      BoardShuffleCount;
    public int                      IncrementalEarnedStarCount;

    public int                      ExtraMovesPurchasedCount;
    public int                      ExtraMovesFromAd;
    public int                      slotsLightningCleared;
    public int                      slotsThunderEnchanted;

    public int                      TotalInGameBoostCount;
    public int                      CRBUsedAmount;
    public int                      CRBColorBombActive;
    public int                      CRBLineClearActive;
    public int                      CRBEnchantmentPotionActive;
    public int?                     CRBActivatedOnLevel;

    /// <summary>
    /// Strength goals are set only for strength targets; a block target's goal may be built by
    /// summing per-slot strengths on the board, as traced in SetLevelStartData.
    /// </summary>
    public int? Target1StrengthGoal { get; protected set; }
    public int? Target2StrengthGoal { get; protected set; }
    public int? Target3StrengthGoal { get; protected set; }
    public int? Target4StrengthGoal { get; protected set; }

    /// <summary>
    /// Name fragments that ReactToBlockDamaged looks for inside a damaged block's name; null or
    /// empty means that position receives no damage.
    /// </summary>
    private string Target1BlockType;
    private string Target2BlockType;
    private string Target3BlockType;
    private string Target4BlockType;

    /// <summary>
    /// Reads the first value of TargetCollectionValues, which SetCurrentLevelStateData fills in
    /// target order, and gives null until that list has an entry at this position. The next three
    /// properties do the same for positions 1 to 3.
    /// </summary>
    public int? Target1Collected
    {
        get
        {
            if ((TargetCollectionValues != null) && (TargetCollectionValues.Count>0))
            {
                return TargetCollectionValues[0];
            }
            return null;
        }
    }
    public int? Target2Collected
    {
        get
        {
            if ((TargetCollectionValues != null) && (TargetCollectionValues.Count > 1))
            {
                return TargetCollectionValues[1];
            }
            return null;
        }
    }
    public int? Target3Collected
    {
        get
        {
            if ((TargetCollectionValues != null) && (TargetCollectionValues.Count > 2))
            {
                return TargetCollectionValues[2];
            }
            return null;
        }
    }
    public int? Target4Collected
    {
        get
        {
            if ((TargetCollectionValues != null) && (TargetCollectionValues.Count > 3))
            {
                return TargetCollectionValues[3];
            }
            return null;
        }
    }

    /// <summary>
    /// For block targets these totals grow with each damage event; for other strength targets
    /// SetCurrentLevelStateData overwrites them with the collected count. SetLevelStartData starts
    /// both kinds at 0.
    /// </summary>
    public int? Target1StrengthCollected { get; private set; }
    public int? Target2StrengthCollected { get; private set; }
    public int? Target3StrengthCollected { get; private set; }
    public int? Target4StrengthCollected { get; private set; }

    /// <summary>
    /// Gives the first target's collection type as a number, or null when there is no first target
    /// or its type is NONE; the enum value is cast to int and then widened to long. The next three
    /// properties repeat this for later positions.
    /// </summary>
    public long? Target1Type
    {
        get
        { 
            int? result = (CollectionTargetData != null && CollectionTargetData.Count > 0 && CollectionTargetData[0].type!=CollectionType.NONE) ? (int)CollectionTargetData[0].type : (int?)null;
            return result.HasValue ? (long?)result : (long?)null;
        }
    }

    public long? Target2Type
    {
        get
        {
            int? result = (CollectionTargetData != null && CollectionTargetData.Count > 1 && CollectionTargetData[1].type != CollectionType.NONE) ? (int)CollectionTargetData[1].type : (int?)null;
            return result.HasValue ? (long?)result : (long?)null;
        }
    }

    public long? Target3Type
    {
        get
        {
            int? result = (CollectionTargetData != null && CollectionTargetData.Count > 2 && CollectionTargetData[2].type != CollectionType.NONE) ? (int)CollectionTargetData[2].type : (int?)null;
            return result.HasValue ? (long?)result : (long?)null;
        }
    }

    public long? Target4Type
    {
        get
        {
            int? result = (CollectionTargetData != null && CollectionTargetData.Count > 3 && CollectionTargetData[3].type != CollectionType.NONE) ? (int)CollectionTargetData[3].type : (int?)null;
            return result.HasValue ? (long?)result : (long?)null;
        }
    }

    /// <summary>
    /// Must be assigned before SetLevelStartData, which reads its Count; Clear sets it back to
    /// null.
    /// </summary>
    public IList<CollectionTargetData>      CollectionTargetData;

    /// <summary>
    /// Filled by SetLevelStartData with the number of entries in PreGameBoostButton.bag.
    /// </summary>
    public int?                     PreGameBoostsUsed;

    static private GameplayData _instance = null;
    /// <summary>
    /// Creation, clearing and subscription to IBlockDamagedEvent happen together on first access,
    /// so the damage listener is added only once for the lifetime of the instance.
    /// </summary>
    static public GameplayData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameplayData();
                _instance.Clear ();
                Messenger.AddListener<IBlock, int>("IBlockDamagedEvent", _instance.ReactToBlockDamaged);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Collected counts per target position, rebuilt from scratch by SetCurrentLevelStateData and
    /// emptied by Clear; the initial capacity of 4 matches the four tracked positions.
    /// </summary>
    private List<int> TargetCollectionValues = new List<int>( 4 );

    /// <summary>
    /// Returns the instance to its pre-level state. The damage subscription made by Instance stays
    /// in place, but with every block name null afterwards, damage events change nothing until
    /// SetLevelStartData sets names again.
    /// </summary>
    public void Clear()
    {
        LevelId = -1;
        LevelCompletionState = LevelCompletionState.NotCompleted;
        AlreadyEarnedStarCount = -1;
        LevelPassed = -1;
        TakenMovesCount = 0;
        RemainingMovesCount = 0;
        DirectSwapMatchCount = 0;
        CascadeMatchCount = 0;
        IncrementalEarnedStarCount = 0;
        BoardShuffleCount = 0;

        MatchThreeCount = 0;
        MatchFourCount = 0;
        MatchTLCount = 0;
        MatchFiveCount = 0;
        Score = 0;
        BonusBarFillCount = 0;

        TotalInGameBoostCount = 0;

        CRBUsedAmount = 0;
        CRBColorBombActive = 0;
        CRBLineClearActive = 0;
        CRBEnchantmentPotionActive = 0;
        CRBActivatedOnLevel = null;

        TargetCollectionValues.Clear();

        ExtraMovesPurchasedCount = 0;
        ExtraMovesFromAd = 0;
        slotsLightningCleared = 0;
        slotsThunderEnchanted = 0;

        CollectionTargetData = null;
        Target1Goal = null;
        Target2Goal = null;
        Target3Goal = null;
        Target4Goal = null;
        Target1StrengthGoal = null;
        Target2StrengthGoal = null;
        Target3StrengthGoal = null;
        Target4StrengthGoal = null;
        Target1StrengthCollected = null;
        Target2StrengthCollected = null;
        Target3StrengthCollected = null;
        Target4StrengthCollected = null;
        Target1BlockType = null;
        Target2BlockType = null;
        Target3BlockType = null;
        Target4BlockType = null;

        PreGameBoostsUsed = null;
    }

    /// <summary>
    /// Targets whose progress is tracked as strength; the first eight also appear in the block set
    /// below, and the remaining five are counted through collection counts instead of damage.
    /// </summary>
    static readonly HashSet<CollectionType> _strengthTargets = new HashSet<CollectionType>{
        CollectionType.Chest, CollectionType.Torch, CollectionType.RainbowJar, CollectionType.HoneyJar,
        CollectionType.CrystalBall, CollectionType.Mirror, CollectionType.Runestone, CollectionType.MagicCarpet,
        CollectionType.Bubble, CollectionType.DragonCoin, CollectionType.SEGF, CollectionType.BeanSprout,
        CollectionType.WaterDrop
    };

    static readonly HashSet<CollectionType> _blockStrengthTargets = new HashSet<CollectionType>{
        CollectionType.Chest, CollectionType.Torch, CollectionType.RainbowJar, CollectionType.HoneyJar,
        CollectionType.CrystalBall, CollectionType.Mirror, CollectionType.Runestone, CollectionType.MagicCarpet
    };

    public static bool IsStrengthTarget(CollectionType collectionType)
    {
        return _strengthTargets.Contains(collectionType);
    }

    public static bool IsBlockTarget(CollectionType collectionType)
    {
        return _blockStrengthTargets.Contains(collectionType);
    }

    /// <summary>
    /// Adds the damage to the first target whose block name is a substring of the damaged block's
    /// name; the else-if chain means one damage event counts toward at most one target. Example:
    /// Target2BlockType "Chest", a block whose name contains Chest, Target2StrengthCollected 3 and
    /// damage 2 gives 5.
    /// </summary>
    private void ReactToBlockDamaged(IBlock block, int damage)
    {
        if (!string.IsNullOrEmpty(Target1BlockType) && block.BlockName.Contains(Target1BlockType))
        {
            // A null total is started at 0 because adding to a null int? would leave it null.
            if (!Target1StrengthCollected.HasValue)
            {
                Target1StrengthCollected = 0;
            }
            Target1StrengthCollected = Target1StrengthCollected + damage;
        }
        else if (!string.IsNullOrEmpty(Target2BlockType) && block.BlockName.Contains(Target2BlockType))
        {
            if (!Target2StrengthCollected.HasValue)
            {
                Target2StrengthCollected = 0;
            }
            Target2StrengthCollected = Target2StrengthCollected + damage;
        }
        else if (!string.IsNullOrEmpty(Target3BlockType) && block.BlockName.Contains(Target3BlockType))
        {
            if (!Target3StrengthCollected.HasValue)
            {
                Target3StrengthCollected = 0;
            }
            Target3StrengthCollected = Target3StrengthCollected + damage;
        }
        else if (!string.IsNullOrEmpty(Target4BlockType) && block.BlockName.Contains(Target4BlockType))
        {
            if (!Target4StrengthCollected.HasValue)
            {
                Target4StrengthCollected = 0;
            }
            Target4StrengthCollected = Target4StrengthCollected + damage;
        }
    }

    /// <summary>
    /// Derives goals for each present target from CollectionTargetData, so that list must be set
    /// first; the block names set here are what ReactToBlockDamaged matches, so damage is only
    /// counted once this has run.
    /// </summary>
    public void SetLevelStartData(LevelProfile levelProfile, Field field)
    {
        PreGameBoostsUsed = PreGameBoostButton.bag.Count;

        int targetsCount = CollectionTargetData.Count;

        // Lazy query over board slots holding a block with a level above 0; each foreach below
        // enumerates it again.
        var eligibleSlotTypes = field.slots.Values.Where(slot => !string.IsNullOrEmpty(slot.block_type) && slot.block_level > 0);

        if (targetsCount > 0) {
            Target1Goal = CollectionTargetData[0].count;

            // Strength targets start their collected total at 0 here rather than null.
            if (IsStrengthTarget(CollectionTargetData[0].type))
            {
                Target1StrengthCollected = 0;

                if (IsBlockTarget(CollectionTargetData[0].type))
                {
                    // MagicCarpet needs twice the target count in strength, so a count of 5 gives
                    // a strength goal of 10; Torch uses the count as is.
                    if (CollectionTargetData[0].type == CollectionType.MagicCarpet)
                    {
                        Target1StrengthGoal = Target1Goal * 2;
                        Target1BlockType = "MagicCarpet";
                    }
                    else if (CollectionTargetData[0].type == CollectionType.Torch)
                    {
                        Target1StrengthGoal = Target1Goal;
                        Target1BlockType = "Torch";
                    }
                    else
                    {
                        // Other block targets sum a strength per matching slot, using the enum
                        // name as the substring to match: Runestone contributes 3 minus the slot
                        // level, the rest contribute level plus 1, and Mirror adds 1 more.
                        // Example: two Chest slots at levels 1 and 2 give 2 + 3 = 5; one Runestone
                        // slot at level 1 gives 2; one Mirror at level 1 gives 3.
                        Target1BlockType = CollectionTargetData[0].type.ToString();
                        foreach (var slot in eligibleSlotTypes)
                        {
                            if (slot.block_type.Contains(Target1BlockType))
                            {
                                // The ?? treats a still-null goal as 0, so the first matching slot
                                // sets the goal and later ones add to it; with no matching slot
                                // the goal is left unchanged.
                                Target1StrengthGoal = (CollectionTargetData[0].type==CollectionType.Runestone ? 3-slot.block_level : slot.block_level + 1) + (Target1StrengthGoal ?? 0);
                                if (Target1BlockType == "Mirror")
                                {
                                    Target1StrengthGoal = Target1StrengthGoal + 1;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Non-block strength targets use the plain count as their strength goal; their
                    // progress comes from collection counts in SetCurrentLevelStateData.
                    Target1StrengthGoal = Target1Goal;
                }
            }
        }

        // Positions 2 to 4 repeat the same derivation on their own numbered members.
        if (targetsCount > 1) {
            Target2Goal = CollectionTargetData[1].count;
            if (IsStrengthTarget(CollectionTargetData[1].type))
            {
                Target2StrengthCollected = 0;

                if (IsBlockTarget(CollectionTargetData[1].type))
                {
                    if (CollectionTargetData[1].type == CollectionType.MagicCarpet)
                    {
                        Target2StrengthGoal = Target2Goal * 2;
                        Target2BlockType = "MagicCarpet";
                    }
                    else if (CollectionTargetData[1].type == CollectionType.Torch)
                    {
                        Target2StrengthGoal = Target2Goal;
                        Target2BlockType = "Torch";
                    }
                    else
                    {
                        Target2BlockType = CollectionTargetData[1].type.ToString();
                        foreach (var slot in eligibleSlotTypes)
                        {
                            if (slot.block_type.Contains(Target2BlockType))
                            {
                                Target2StrengthGoal = (CollectionTargetData[1].type == CollectionType.Runestone ? 3 - slot.block_level : slot.block_level + 1) + (Target2StrengthGoal ?? 0);
                                if (Target2BlockType == "Mirror")
                                {
                                    Target2StrengthGoal = Target2StrengthGoal + 1;
                                }
                            }
                        }
                    }
                }
                else
                {
                    Target2StrengthGoal = Target2Goal;
                }
            }
        }

        if (targetsCount > 2) {
            Target3Goal = CollectionTargetData[2].count;
            if (IsStrengthTarget(CollectionTargetData[2].type))
            {
                Target3StrengthCollected = 0;

                if (IsBlockTarget(CollectionTargetData[2].type))
                {
                    if (CollectionTargetData[2].type == CollectionType.MagicCarpet)
                    {
                        Target3StrengthGoal = Target3Goal * 2;
                        Target3BlockType = "MagicCarpet";
                    }
                    else if (CollectionTargetData[2].type == CollectionType.Torch)
                    {
                        Target3StrengthGoal = Target3Goal;
                        Target3BlockType = "Torch";
                    }
                    else
                    {
                        Target3BlockType = CollectionTargetData[2].type.ToString();
                        foreach (var slot in eligibleSlotTypes)
                        {
                            if (slot.block_type.Contains(Target3BlockType))
                            {
                                Target3StrengthGoal = (CollectionTargetData[2].type == CollectionType.Runestone ? 3 - slot.block_level : slot.block_level + 1) + (Target3StrengthGoal ?? 0);
                                if (Target3BlockType == "Mirror")
                                {
                                    Target3StrengthGoal = Target3StrengthGoal + 1;
                                }
                            }
                        }
                    }
                }
                else
                {
                    Target3StrengthGoal = Target3Goal;
                }
            }
        }

        if (targetsCount > 3) {
            Target4Goal = CollectionTargetData[3].count;
            if (IsStrengthTarget(CollectionTargetData[3].type))
            {
                Target4StrengthCollected = 0;

                if (IsBlockTarget(CollectionTargetData[3].type))
                {
                    if (CollectionTargetData[3].type == CollectionType.MagicCarpet)
                    {
                        Target4StrengthGoal = Target4Goal * 2;
                        Target4BlockType = "MagicCarpet";
                    }
                    else if (CollectionTargetData[3].type == CollectionType.Torch)
                    {
                        Target4StrengthGoal = Target4Goal;
                        Target4BlockType = "Torch";
                    }
                    else
                    {
                        Target4BlockType = CollectionTargetData[3].type.ToString();
                        foreach (var slot in eligibleSlotTypes)
                        {
                            if (slot.block_type.Contains(Target4BlockType))
                            {
                                Target4StrengthGoal = (CollectionTargetData[3].type == CollectionType.Runestone ? 3 - slot.block_level : slot.block_level + 1) + (Target4StrengthGoal ?? 0);
                                if (Target4BlockType == "Mirror")
                                {
                                    Target4StrengthGoal = Target4StrengthGoal + 1;
                                }
                            }
                        }
                    }
                }
                else
                {
                    Target4StrengthGoal = Target4Goal;
                }
            }
        }
    }

    /// <summary>
    /// Refreshes collected counts for every target in the profile, in the order
    /// GetCollectionTargets returns them, then copies them into strength totals for non-block
    /// strength targets.
    /// </summary>
    public void SetCurrentLevelStateData( LevelProfile levelProfile)
    {
        TargetCollectionValues.Clear();

        var targets = levelProfile.GetCollectionTargets();

        foreach (var targetData in targets)
        {
            // Each count comes from the session's running total for that collection type.
            TargetCollectionValues.Add(SessionAssistant.main.GetCollectionCount(targetData.type));
        }

        int targetsCount = Instance.TargetCollectionValues.Count;

        // CollectionTargetData is indexed at the same positions as the counts just gathered, so it
        // is expected to have at least as many entries in matching order. Block targets are
        // skipped because their totals come from damage events instead.
        if (targetsCount>0 && IsStrengthTarget(CollectionTargetData[0].type) && !IsBlockTarget(CollectionTargetData[0].type))
        {
            Target1StrengthCollected = Target1Collected;
        }
        if (targetsCount > 1 && IsStrengthTarget(CollectionTargetData[1].type) && !IsBlockTarget(CollectionTargetData[1].type))
        {
            Target2StrengthCollected = Target2Collected;
        }
        if (targetsCount > 2 && IsStrengthTarget(CollectionTargetData[2].type) && !IsBlockTarget(CollectionTargetData[2].type))
        {
            Target3StrengthCollected = Target3Collected;
        }
        if (targetsCount > 3 && IsStrengthTarget(CollectionTargetData[3].type) && !IsBlockTarget(CollectionTargetData[3].type))
        {
            Target4StrengthCollected = Target4Collected;
        }
    }

}
