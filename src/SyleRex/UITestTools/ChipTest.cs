/*
 * Moves a chip's local position toward the origin one frame at a time, as a coroutine whose caller
 * steps it by hand. It marks the chip busy and fixes its speed at the project's maximum chip
 * velocity. Each step moves along the sign of x and y, and snaps an axis to zero when the step
 * lands farther out. The chip stays busy until both axes reach zero.
 */
using System.Collections;
using SyleRex.SlotControl;
using UnityEngine;

namespace SyleRex.UITestTools
{
    public class ChipTest
    {
        public static IEnumerator ChipPhysics(Chip chip)
        {
            chip.busy = true;

            Vector3 moveVector = default(Vector3);
            chip.velocity = ProjectParameters.main.chip_max_velocity;
            
            var previousChipPos = Vector3.zero;

            while (chip.transform.localPosition.x != 0 || chip.transform.localPosition.y != 0)
            {
            	// Add debug
                chip.ChipPhysicsDebugPosition = BreakLocation.ManualPhysicsUpdate_2;

                var localPos = chip.transform.localPosition;

                moveVector.Set(0, 0, 0);
                if (localPos.x < 0)
                {
                    moveVector.x = 1;
                }
                
                if (localPos.x > 0)
                {
                    moveVector.x = -1;
                }

                if (localPos.y < 0)
                {
                    moveVector.y = 1;
                }
                
                if (localPos.y > 0)
                {
                    moveVector.y = -1;
                }
                
                // Normalizing keeps diagonal moves at the same speed as straight ones: for
                // localPos (2, -3), the vector (-1, 1) becomes about (-0.707, 0.707) times
                // velocity.
                moveVector = moveVector.normalized * chip.velocity;
                
                previousChipPos = localPos;
                localPos += moveVector * Time.deltaTime;

                // If x is 0.1 and the step moves it by -0.3, it lands at -0.2, farther from zero,
                // so x becomes 0; a smaller overshoot is left for the next frame to correct.
                if (Mathf.Abs(localPos.x) > Mathf.Abs(previousChipPos.x))
                {
                    localPos.x = 0;
                }
                if (Mathf.Abs(localPos.y) > Mathf.Abs(previousChipPos.y))
                {
                    localPos.y = 0;
                }
                chip.transform.localPosition = localPos;

                yield return null;
            }

            chip.busy = false;
        }
    }
}
