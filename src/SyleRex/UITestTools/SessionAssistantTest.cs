/*
 * Replaces the scene's SessionAssistant with a subclass whose fall-and-spawn loop moves chips
 * frame by frame through ChipTest rather than through each chip's own coroutine.
 * ReplaceSessionAssistance copies public fields onto the new component like the other replace
 * helpers. FallAndSpawn first waits for busyCount to reach zero. It then repeats a pass: update
 * the gravity and generator slots, take the recorded chips that are off their slot centre, step a
 * ChipPhysics routine for each until all of them land, and call OnHit on chips that stopped since
 * the previous pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SyleRex;
using UnityEngine;

namespace SyleRex.UITestTools
{
    public class SessionAssistantTest : SessionAssistant
    {
        public static bool ReplaceSessionAssistance()
        {
            if (SessionAssistant.main && SessionAssistant.main.GetType() == typeof(SessionAssistantTest))
            {
                return true;
            }

            SessionAssistant oldSessionAssistant = null;

            if (!SessionAssistant.main)
            {
                oldSessionAssistant = UITestUtils.FindAnyGameObject<SessionAssistant>();
            }
            else
            {
                oldSessionAssistant = SessionAssistant.main;
            }

            if (oldSessionAssistant)
            {
                var newSessionAssistant = oldSessionAssistant.gameObject.AddComponent<SessionAssistantTest>();
                var oldComponent = oldSessionAssistant.GetComponent<SessionAssistant>();
                var oldSessionFields = oldComponent.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
                var newSessionFields = newSessionAssistant.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);

                foreach (var oldField in oldSessionFields)
                {
                    var newField = newSessionFields.First(f => f.Name == oldField.Name);
                    newField.SetValue(newSessionAssistant, oldField.GetValue(oldComponent));
                }

                Destroy(oldComponent);
                return true;
            }

            return false;
        }
        
        protected override IEnumerator FallAndSpawn()
        {
            bool playFallInCascade = false;
            int iterationsWithOutFalling = 0;
            int framesWithoutMovement = 0;

            // Waits for other routines that raise busyCount, such as the match meter fill, before
            // any gravity runs.
            while (busyCount > 0)
            {
                yield return null;
            }

            // Holds the chips moved in the last pass. A chip missing from the next pass's moving
            // set has come to rest, so it gets a fresh movement ID and OnHit.
            List<Chip> previouslyMovedChips = new List<Chip>();

            while (true)
            {
                if (ReshadingRequested)
                {
                    ReshadingRequested = false;
                    SlotGravity.Reshading();
                }

                playFallInCascade = false;
                for (int i = 0; i < gravitySlots.Length; i++)
                {
                    // The call is on the left of ||, so every slot is updated even after one
                    // reports falling. Swapping the operands would let short-circuiting skip the
                    // remaining slots.
                    playFallInCascade = gravitySlots[i].ManualUpdate() || playFallInCascade;
                }
                for (int i = 0; i < gravitySlots.Length; i++)
                {
                    playFallInCascade = gravitySlots[i].ManualLateUpdate() || playFallInCascade;
                }
                for (int i = 0; i < generatorSlots.Length; i++)
                {
                    playFallInCascade = generatorSlots[i].ManualUpdate() || playFallInCascade;
                }

                bool breakByIterations = false;
                bool breakByFrames = false;
                
                if (!playFallInCascade)
                {
                    iterationsWithOutFalling++;
                    // Both counters count consecutive passes. The loop ends only on a pass where
                    // each has passed 3, for example the fourth quiet pass in a row with busyCount
                    // at zero.
                    if (iterationsWithOutFalling > 3)
                        breakByIterations = true;
                }
                else
                {
                    iterationsWithOutFalling = 0;
                }

                if (busyCount == 0)
                {
                    framesWithoutMovement++;
                    if (framesWithoutMovement > 3)
                        breakByFrames = true;
                }
                else
                {
                    framesWithoutMovement = 0;
                }

                if (breakByFrames && breakByIterations)
                {
                    break;
                }

                var chips = FieldAssistentTest.Chips;

                // Iterating backward keeps RemoveAt from shifting entries not yet visited. This
                // prunes destroyed chips and chips without a slot from the shared list itself.
                for (int i = chips.Count - 1; i >= 0; i--)
                {
                    var chip = chips[i];
                    if(chip == null || chip.slot == null)
                        chips.RemoveAt(i);
                }
                // Where with ToList builds a new list, so the removals further down do not touch
                // FieldAssistentTest.Chips.
                chips = chips.Where(chip => chip.transform.localPosition.x != 0 || chip.transform.localPosition.y != 0).ToList();
                // Orders the chips by slot y and then by slot x, both ascending.
                chips.Sort((first, second) =>
                {
                    if (first.slot.y < second.slot.y)
                        return -1;

                    if (first.slot.y > second.slot.y)
                        return 1;

                    if (first.slot.x < second.slot.x)
                        return -1;

                    return 1;
                });

                foreach (var previouslyMovedChip in previouslyMovedChips)
                {
                    if (!chips.Contains(previouslyMovedChip))
                    {
                        previouslyMovedChip.movementID = SessionAssistant.main.GetMovementID();
                        previouslyMovedChip.OnHit();
                    }
                }
                
                previouslyMovedChips.Clear();

                var chipRoutines = new Dictionary<Chip, IEnumerator>();
                foreach (var chip in chips)
                {
                    previouslyMovedChips.Add(chip);
                    // Each routine is only created here. It is stepped by hand below and is not
                    // started as a Unity coroutine.
                    chipRoutines[chip] = ChipTest.ChipPhysics(chip);
                }

                // All moving chips advance one step per frame together. A chip leaves the list
                // once its routine returns false, which happens after it reaches zero and clears
                // busy.
                while (chips.Count > 0)
                {
                    for (int i = chips.Count - 1; i >= 0; i--)
                    {
                        var chip = chips[i];
                        var moveNext = chipRoutines[chip].MoveNext();
                        
                        if (!moveNext)
                        {
                            chips.RemoveAt(i);
                        }
                    }
                    
                    yield return null;
                }
            }
        }
    }
}
