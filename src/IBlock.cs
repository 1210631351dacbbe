using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every board obstacle (a layer of a slot: block, blockTop or blockBottom). A block is
/// crushed at most once a turn unless it allows more or the crush is forced; the flag clears once
/// the board is idle again (SessionAssistant.busyCount back to 0).
/// </summary>
public abstract class IBlock : MonoBehaviour
{
    public const string IBlockDamagedEvent = "IBlock.IBlockDamagedEvent";

    public Slot slot;
    public bool IsCrushedThisTurn;

    public string BlockName { get; set; }
    public int Level { get; set; }

    public void BlockCrush(List<Chip> chips, bool force = false)
    {
        if (IsCrushedThisTurn && !force && !CanBeCrushedMoreThanOnceSameTurn())
        {
            return;
        }
        IsCrushedThisTurn = true;
        StartCoroutine(BlockCrushRoutine(chips, force));
    }

    /// <summary>
    /// Called by a crush routine that did nothing, so the block can still be crushed this turn.
    /// </summary>
    protected void DidntCrushThisTurn()
    {
        IsCrushedThisTurn = false;
    }

    void Update()
    {
        if (IsCrushedThisTurn && SessionAssistant.busyCount == 0)
        {
            IsCrushedThisTurn = false;
        }
    }

    protected abstract IEnumerator BlockCrushRoutine(List<Chip> chips, bool force);

    public abstract void Initialize();
    public abstract int GetPriority();
    public abstract int GetLevels();
    public abstract int GetCharmStarTargetPriority();
    public abstract bool ShouldContinueChipDestroy();
    public abstract bool ShouldBlockSwap();
    public abstract bool CanItContainChip();
    public abstract bool CanBeTargetOfBoost(Boost.Type boost);
    public abstract bool CanBeCrushedMoreThanOnceSameTurn();
    public abstract bool CanBeCrushedByNearSlot(bool isArrowShot);
    public abstract bool CanBeCrushedByEnchant();
    public abstract bool CanBeCrushedByCaptureBombBlast();
}
