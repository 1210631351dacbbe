/*
 * Keeps at most one dialogue open. Opening one clicks any "Blocker" button, resets the toolbox
 * tool, closes the current dialogue and turns on this object's Image raycasting to block clicks to
 * the level. Escape, a click outside or a direct call closes the dialogue and unblocks the level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class UIAssistant : MonoSingleton<UIAssistant>
    {
        private GameObject activeDialogue;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && activeDialogue != null)
            {
                CloseDialogue(activeDialogue);
            }
        }

        public void OpenDialogue(GameObject dialogue)
        {
            // Click Blocker
            var blocker = GameObject.Find("Blocker");
            if (blocker) { blocker.GetComponent<Button>().onClick.Invoke(); }

            // Clear tool
            MonoSingleton<ToolboxAssistant>.Instance.ChooseTool(Tool.None);

            // Close active dialogue if exists
            if (activeDialogue)
            {
                CloseDialogue(activeDialogue);
                activeDialogue = null;
            }

            // Open new dialogue
            dialogue.SetActive(true);
            activeDialogue = dialogue;

            // Block level
            gameObject.GetComponent<Image>().raycastTarget = true;
        }

        /// <summary>
        /// Clears activeDialogue whichever dialogue is passed, since only one is tracked.
        /// </summary>
        public void CloseDialogue(GameObject dialogue)
        {
            dialogue.SetActive(false);
            activeDialogue = null;

            // Unblock level
            gameObject.GetComponent<Image>().raycastTarget = false;
        }

        public void OnClickOutside()
        {
            if (activeDialogue == null) { return; }
            CloseDialogue(activeDialogue);
        }
    }
}
