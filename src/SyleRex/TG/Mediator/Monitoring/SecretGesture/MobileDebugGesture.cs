/*
 * Recognizes a touch gesture on each call: exactly three touches present, each reporting a tap
 * count of two.
 */
using UnityEngine;

namespace SyleRex.TG.Mediator.Monitoring.SecretGesture
{
    public class MobileDebugGesture : IDebugGesture
    {
        private const int MINIMAL_TOUCH_COUNT = 3;
        
        public MobileDebugGesture() { }

        public bool Check()
        {
            if (Input.touchCount != MINIMAL_TOUCH_COUNT)
                return false;

            var gesturePassed = true;
            // The AND accumulates, so one touch with any other tap count fails the whole gesture.
            foreach (var touch in Input.touches)
                gesturePassed &= (touch.tapCount == 2);

            return gesturePassed;
        }
    }
}
