/*
 * Waits as a coroutine for the quit dialogue's answer and leaves Quit or Cancel in state for the
 * caller that runs it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
	public class QuitDialogue : MonoBehaviour
	{
		public State state;

		public IEnumerator RunRoutine ()
		{
			state = State.Wait;

			Button btnQuit = this.gameObject.transform.Find ("QuitButton").GetComponent<Button> ();
			// Old listeners are removed so that repeated runs do not stack handlers on the same
			// buttons.
			btnQuit.onClick.RemoveAllListeners ();
			btnQuit.onClick.AddListener (delegate {
				state = State.Quit;
			});

			Button btnCancel = this.gameObject.transform.Find ("CancelButton").GetComponent<Button> ();
			btnCancel.onClick.RemoveAllListeners ();
			btnCancel.onClick.AddListener (delegate {
				state = State.Cancel;
			});

			while (state == State.Wait) {
				if (Input.GetKeyDown (KeyCode.Return) || Input.GetKeyDown (KeyCode.KeypadEnter)) {
					state = State.Quit;
					break;
				}
				// Hiding the dialogue by any other means counts as Cancel and ends the loop.
				if (!this.gameObject.activeInHierarchy) {
					state = State.Cancel;
					break;
				}
				yield return null;
			}

			yield break;
		}

		public enum State
		{
			Wait,
			Quit,
			Cancel
		}
	}
}
