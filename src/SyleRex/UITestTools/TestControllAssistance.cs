/*
 * Feeds one swap chosen by a test to the game. SetNextMove remembers the base ControlAssistant,
 * builds a Move from a cell and a swipe direction, and creates a GameObject that carries this
 * component holding that move. The next CheckMove puts the remembered assistant back as main,
 * destroys its own GameObject and returns the move, so one queued move is used by one CheckMove.
 */
using UnityEngine;

namespace SyleRex.UITestTools
{
    public class TestControllAssistance : ControlAssistant
    {
        public Move NextMove;

        private static ControlAssistant oldControlAssistant = null;

        public override Move CheckMove()
        {
            ControlAssistant.main = oldControlAssistant;
            Destroy(this.gameObject);
            return NextMove;
        }

        public static Move SetNextMove(int x, int y, Interact.SwipeCellClass.SwipeDirection direction)
        {
            // Only an instance of exactly the base type is stored, so a pending test instance is
            // never remembered as the assistant to restore.
            if (ControlAssistant.main.GetType() == typeof(ControlAssistant))
            {
                oldControlAssistant = ControlAssistant.main;
            }

            Berry.Utils.int2 secondCoord;

            switch (direction)
            {
                case Interact.SwipeCellClass.SwipeDirection.Top:
                    // Top means y + 1: a Top swipe from (2, 3) pairs (2, 3) with (2, 4).
                    secondCoord = new Berry.Utils.int2(x, y + 1);
                    break;
                case Interact.SwipeCellClass.SwipeDirection.Right:
                    secondCoord = new Berry.Utils.int2(x + 1, y);
                    break;
                case Interact.SwipeCellClass.SwipeDirection.Down:
                    secondCoord = new Berry.Utils.int2(x, y -1);
                    break;
                case Interact.SwipeCellClass.SwipeDirection.Left:
                    secondCoord = new Berry.Utils.int2(x -1, y);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("direction", direction, null);
            }
            
            Move move = new Move(new Berry.Utils.int2(x,y), secondCoord);
            var newControlAssistant = new GameObject();
            newControlAssistant.AddComponent<TestControllAssistance>().NextMove = move;
            return move;
        }

        public override void EnableUIInput(bool isEnabled)
        {
            // Input toggles go to the remembered base assistant, so SetNextMove must have stored
            // one before this is called.
            oldControlAssistant.EnableUIInput(isEnabled);
        }
    }
}
