/*
 * On enable, records the current parent, points the canvas at the camera object named
 * "MapUICamera", and detaches this object to the scene root. It goes back under the recorded
 * parent, keeping its world position, when a level starts, when "ExitLTLEevent" arrives, or when
 * it is disabled.
 */
using UnityEngine;

/// <summary>
/// Moves ui out of any canvas, to avoid canvas updates when scene object is red-green test, change anything.
/// </summary>

    public class JumpOutUI : MonoBehaviour
    {
        /// <summary>
        /// Set only while null, so the parent captured on the first enable is the one restored
        /// every later time.
        /// </summary>
        private Transform MyParent;

        [Tooltip("canvas the camera for this Ui is rendering. Please leave this Null for SCC and SLTLE events")]
        public Canvas canv;

        private void OnEnable()
        {
            if (MyParent == null)
            {
                MyParent = transform.parent;
            }
            FindCamCanvas();
            // Assigning parent keeps the world position, so the UI stays where it was on screen.
            transform.parent = null;

            SharedCore.Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, JumpBack);
            SharedCore.Messenger.AddListener("ExitLTLEevent", JumpBack);
        }

        private void OnDisable()
        {
            SharedCore.Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, JumpBack);
            SharedCore.Messenger.RemoveListener("ExitLTLEevent", JumpBack);
            // Restores the parent even if no message came. It is skipped when the recorded parent
            // has been destroyed, since Unity's null check then reports it as null.
            JumpBack();
        }

        private void Start()
        {
            FindCamCanvas();
        }

        private void FindCamCanvas()
        {
            if (canv == null)
            {
                canv = GetComponent<Canvas>();
            }

            if (canv)
            {
                // GameObject.Find returns only active objects, so an inactive camera object leaves
                // worldCamera unchanged.
                GameObject cameraObject = GameObject.Find("MapUICamera");
                if (cameraObject)
                {
                    Camera component = cameraObject.GetComponent<Camera>();
                    if (component != null)
                    {
                        canv.worldCamera = component;
                    }
                }
            }
        }

        private void JumpBack()
        {
            if (MyParent != null)
            {
                transform.SetParent(MyParent, true);
            }
        }
    }
