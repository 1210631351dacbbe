using UnityEngine;
using UnityEngine.UI;
using Match3Editor;

namespace Match3Editor {
	/// <summary>
	/// The context menu pop up when right-click on tile.
	/// 
	/// Attach to Context Menu.
	/// </summary>
	public class ContextMenuAssistant : MonoSingleton<ContextMenuAssistant> {
		#region Private Fields

		private Button copyButton;
		private Button pasteButton;
		private Button inspectButton;

		#endregion

		#region Public Fields

		public GameObject BlockerPrefab;

		#endregion

		#region Private Fields
		// invisible blocker to button behind contexxt menu.
		private GameObject _blocker;

		#endregion

		#region Public Fields

		[HideInInspector]
		// record last right-clicked or tapped hold tile. 
		public Tile lastClickedTile;

		#endregion

		/// <summary>
		/// Children are looked up by the names "Copy", "Paste" and "Inspect", so renaming them in
		/// the hierarchy breaks this lookup.
		/// </summary>
		protected override void Awake() {
			base.Awake();

			// find all buttons
			copyButton = transform.Find("Copy").GetComponent<Button>();
			pasteButton = transform.Find("Paste").GetComponent<Button>();
			inspectButton = transform.Find("Inspect").GetComponent<Button>();
		}

		// hide context meu while other UI is active.
		private void Update() {
			// Any key or mouse press except a left click hides the menu, including a new right
			// click. Left clicks are let through so the menu's own buttons still receive them.
			if (Input.anyKeyDown) {
				if (Input.GetMouseButtonDown(0))
					return;

				HideContextMenu();
			}
		}

		#region Menu Item Calls

		// copy selected objects to clipboard
		public void Copy() {
			MonoSingleton<CopyPasteAssistant>.Instance.Copy();
			HideContextMenu();
		}

		// paste copied object to current location
		public void Paste() {
			MonoSingleton<CopyPasteAssistant>.Instance.Paste();
			HideContextMenu();
		}

		// open inspect panel to look at tile details
		public void InspectTile() {
			MonoSingleton<EditorAssistant>.Instance.OpenInspectPanel();
			HideContextMenu();
		}

		#endregion

		// enable paste button if there are tiles in clipboard
		private void OnEnable() {
			// Only the alpha of the existing label color changes: full when the clipboard has
			// tiles, 0.35 when it is empty and Paste is disabled.
			Color normalTextColor = pasteButton.GetComponentInChildren<Text>().color;
			// Each enable creates a new blocker, and HideContextMenu destroys it.
			CreateBlocker();

			if (MonoSingleton<CopyPasteAssistant>.Instance._clipBoard.Count > 0) {
				pasteButton.interactable = true;
				pasteButton.GetComponentInChildren<Text>().color = new Color(normalTextColor.r, normalTextColor.g, normalTextColor.b, 1);
			} else {
				pasteButton.interactable = false;
				pasteButton.GetComponentInChildren<Text>().color = new Color(normalTextColor.r, normalTextColor.g, normalTextColor.b, 0.35f);
			}
		}

		// set deactive and resume other events
		public void HideContextMenu() {
			DestroyBlocker();
			gameObject.SetActive(false);
		}

		// create an invisible button that can be clicked to hide context menu.
		private void CreateBlocker() {
			// The blocker is a button under "Canvas", and clicking it hides the menu.
			Transform canvas = GameObject.Find("Canvas").transform;
			_blocker = Instantiate(BlockerPrefab, Vector3.zero, Quaternion.identity);
			_blocker.transform.SetParent(canvas, false);
			_blocker.name = "Blocker";
			_blocker.GetComponent<Button>().onClick.AddListener(HideContextMenu);
		}

		//remove blocker
		private void DestroyBlocker() {
			Destroy(_blocker);
		}
	}
}
