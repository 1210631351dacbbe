/*
 * Contract through which a test receives a booster button, target slot and booster logic.
 */
using UnityEngine;

namespace SyleRex.UITestTools
{
    public interface IBoosterTest
    {
        void SetData(BoosterButton button, Slot target,IBoosterLogic boosterLogic);
    }
}
