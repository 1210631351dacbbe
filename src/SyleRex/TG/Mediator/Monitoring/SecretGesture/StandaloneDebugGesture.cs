/*
 * Recognizes a keyboard gesture from a list of keys, passing once each key has been pressed and
 * released since the last success. Each key has its own tracker polled inside Check. Unity reports
 * key-down and key-up only during the frame they happen, so Check has to run every frame to see
 * them.
 */
using UnityEngine;

namespace SyleRex.TG.Mediator.Monitoring.SecretGesture
{
    public class StandaloneDebugGesture : IDebugGesture
    {
        private class KeyProcess
        {
            public bool IsDone { get; private set; }

            private readonly KeyCode key;

            public KeyProcess(KeyCode key)
            {
                this.key = key;
            }

            public void Reset()
            {
                IsDone = false;
            }

            /// <summary>
            /// A press clears IsDone and a release sets it, so a key counts only after a full
            /// press-release, and holding it keeps it undone.
            /// </summary>
            public void Update()
            {
                if (Input.GetKeyDown(key))
                {
                    IsDone = false;
                }
                else if (Input.GetKeyUp(key))
                {
                    IsDone = true;
                }
            }
        }

        private readonly KeyProcess[] kpArray;

        /// <summary>
        /// With no keys the tracker array is empty, so Check returns true on every call.
        /// </summary>
        public StandaloneDebugGesture(params KeyCode[] keys)
        {
            kpArray = new KeyProcess[keys.Length];
            
            for (var i = 0; i < keys.Length; i++)
                kpArray[i] = new KeyProcess(keys[i]);
        }

        public bool Check()
        {
            var gesturePassed = true;
            // The loop never stops early, because skipping a tracker's Update would miss its key
            // events for this frame.
            for (var i = 0; i < kpArray.Length; i++)
            {
                kpArray[i].Update();
                gesturePassed &= kpArray[i].IsDone;
            }
            
            // Resetting after a pass means the next pass needs every key released again.
            if (gesturePassed)
                for (var i = 0; i < kpArray.Length; i++)
                    kpArray[i].Reset();
            
            return gesturePassed;
        }
    }
}
