/*
 * Booster that waits for a tap on a targetable slot and then drops a temporary Bomb powerup there.
 * UI input is blocked for 1.5 seconds, and isEffectPlaying stays set for 2 more seconds.
 * ActivateCaptureBomb can also be started directly with a coordinate, which skips the touch loop.
 */
using System.Collections;
using Berry.Utils;
using UnityEngine;

public class IGBCaptureBomb : IBoosterLogic
{
    public int2 Position { get; private set; }

    public override IEnumerator ActivateRoutine()
    {
        ShowOverlayOnNonTargetSlots(Boost.Type.IGBCharmBomb);
        SessionAssistant.main.StopHint();

        Slot target = null;

        while (true)
        {
            if (InputCheck())
            {
                target = ControlAssistant.main.GetSlotFromTouch();
            }

            // target keeps the last touched slot, so an ineligible slot is rechecked every frame
            // until a new tap replaces it.
            if (target && CanBeTarget(target, Boost.Type.IGBCharmBomb))
            {
                yield return ActivateCaptureBomb(target.coord);
                break;
            }

            yield return null;
        }
    }

    public IEnumerator ActivateCaptureBomb(int2 position)
    {
        Position = position;

        isEffectPlaying = true;

        ControlAssistant.main.EnableUIInput(false);
        boosterButton.Deactivate(false);

        Chip chip = FieldAssistant.main.AddPowerup(position, "Bomb");

        yield return new WaitForSeconds(1.5f);

        chip.DestroyChip();

        ControlAssistant.main.EnableUIInput(true);

        SessionAssistant.main.startTurnWithBoost = true;

        yield return new WaitForSeconds(2.0f);

        isEffectPlaying = false;
    }

    public override IEnumerator DeactivateRoutine()
    {
        HideShownOverlays();

        yield break;
    }
}
