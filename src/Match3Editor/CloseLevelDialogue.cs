using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
	public class CloseLevelDialogue : MonoBehaviour
	{
		public State state;

		/// <summary>
		/// Asks whether to save the level before it closes, and polls once per frame until a
		/// choice is made. As in QuitDialogue, Enter counts as Save and the dialogue becoming
		/// inactive counts as Cancel. Callers read state after the routine ends.
		/// </summary>
		public IEnumerator RunRoutine (string levelName)
		{
			state = State.Wait;
			transform.Find ("Body").GetComponent<Text> ().text = "Save changes to " + levelName + "?";
			Listen ("SaveButton", State.Save);
			Listen ("DontSaveButton", State.DontSave);
			Listen ("CancelButton", State.Cancel);

			while (state == State.Wait) {
				if (Input.GetKeyDown (KeyCode.Return) || Input.GetKeyDown (KeyCode.KeypadEnter)) {
					state = State.Save;
				} else if (!gameObject.activeInHierarchy) {
					state = State.Cancel;
				} else {
					yield return null;
				}
			}
		}

		private void Listen (string buttonName, State choice)
		{
			Button button = transform.Find (buttonName).GetComponent<Button> ();
			button.onClick.RemoveAllListeners ();
			button.onClick.AddListener (delegate {
				state = choice;
			});
		}

		public enum State
		{
			Wait,
			Save,
			DontSave,
			Cancel
		}
	}
}
