/*
 * Runs a quick-find dialogue that lists the placeable items of a game type and filters them by
 * typed words; clicking a line makes that item the brush. Refresh fills a pool of line objects
 * under the scroll content and names each line after its item code so FilterList can match on it.
 * Unused lines keep an empty name and stay hidden. Arrow keys move a highlighted index over the
 * active lines, and enabling the dialogue resets the highlight and the scroll position.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Match3Editor;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
	public class QuickFindController : MonoSingleton<QuickFindController>
	{
		public GameObject linePrefab;
		public Color selectionColor;

		Color defaultColor;
		InputField input;
		ScrollRect scroll;
		int index = -1;
		List<GameObject> activeChilds = new List<GameObject> (100);

		// Use this for initialization
		public void Start ()
		{
			input = transform.Find ("Input").GetComponent<InputField> ();
			scroll = transform.Find ("Scroll").GetComponent<ScrollRect> ();

			Instance.name = "QuickFindController";

			// Pre-creates 200 hidden, unnamed lines; Refresh reuses them by index and adds more
			// only when a game type has more items.
			for (int i = 0; i < 200; i++) {
				var go = GameObject.Instantiate (linePrefab);
				go.name = string.Empty;
				go.SetActive (false);
				go.transform.SetParent (scroll.content.transform, false);
			}

			gameObject.SetActive (false);
		}

		// Update is called once per frame
		public void Update ()
		{
			var oldIndex = index;
			activeChilds.Clear ();

			if (Input.GetKeyDown (KeyCode.Escape)) {
				MonoSingleton<UIAssistant>.Instance.CloseDialogue (gameObject);
			}

			// Active lines are gathered only on arrow-key frames, which are also the only frames
			// where index can change, so the recolouring below always has the list it needs.
			if (Input.GetKeyDown (KeyCode.DownArrow) || Input.GetKeyDown (KeyCode.UpArrow)) {
				input.DeactivateInputField ();

				foreach (Transform c in scroll.content.transform) {
					if (c.gameObject.activeInHierarchy) {
						activeChilds.Add (c.gameObject);
					}
				}

				index = Input.GetKeyDown (KeyCode.DownArrow) ? index + 1 : index - 1;
				index = Mathf.Clamp (index, 0, activeChilds.Count - 1);
			}


			if (oldIndex != index) {
				for (int i = 0; i < activeChilds.Count; i++) {
					var child = activeChilds [i];

					child.GetComponent<Image> ().color = i == index ? selectionColor : defaultColor;
				}
			}
		}

		public void OnEnable ()
		{
			// On the first activation OnEnable runs before Start, while input is still unset, so
			// this call is skipped.
			if (!input) {
				return;
			}

			StartCoroutine (SetFocus ());

			foreach (Transform c in scroll.content.transform) {
				c.GetComponent<Image> ().color = defaultColor;
			}

			scroll.verticalNormalizedPosition = 1f;
			index = -1;
		}

		public void OnDisable ()
		{
			input.text = string.Empty;
			index = -1;
		}

		IEnumerator SetFocus ()
		{
			yield return null;

			input.Select ();
			input.ActivateInputField ();
		}

		public void Refresh (GameType type)
		{
			foreach (Transform line in scroll.content.transform) {
				line.gameObject.SetActive (false);
				line.name = string.Empty;
			}

			if (type == GameType.None) {
				return;
			}

			var items = MonoSingleton<ItemAssistant>.Instance.GetItemsByGameType (type);

			for (int i = 0; i < items.Count; i++) {
				var item = items [i];

				if (!item.desc.placeable) {
					continue;
				}

				GameObject line = null;

				// Lines are indexed by item position, skipped items included, so a non-placeable
				// item leaves its line hidden.
				if (i < scroll.content.transform.childCount) {
					line = scroll.content.transform.GetChild (i).gameObject;
				} else {
					line = GameObject.Instantiate (linePrefab);
					line.transform.SetParent (scroll.content.transform, false);
				}

				line.GetComponent<Button> ().onClick.RemoveAllListeners ();
				line.GetComponent<Button> ().onClick.AddListener (delegate {
					MonoSingleton<ToolboxAssistant>.Instance.SetBrush (item.desc.code);
					MonoSingleton<UIAssistant>.Instance.CloseDialogue (this.gameObject);
				});

				// defaultColor is taken from a line's own colour so that highlights can be reset
				// to it.
				defaultColor = line.GetComponent<Image> ().color;

				var image = line.transform.Find ("Image").GetComponent<Image> ();
				var targetImage = item.image.GetComponent<Image> ();

				image.sprite = targetImage.sprite;
				image.color = targetImage.color;

				line.transform.Find ("Text").GetComponent<Text> ().text = item.desc.code;
				line.name = item.desc.code;
				line.SetActive (true);
			}
		}

		public void FilterList ()
		{
			// A line stays visible only if its name contains every space-separated word; empty
			// input gives one empty word, which every name contains, so all filled lines show.
			var parts = input.text.ToLower ().Split (' ');

			foreach (Transform line in scroll.content.transform) {
				if (line.name == string.Empty) {
					continue;
				}

				var containsString = true;

				foreach (var c in parts) {
					containsString = line.gameObject.name.Contains (c);

					if (!containsString) {
						break;
					}
				}

				line.gameObject.SetActive (containsString);
			}

			index = -1;
		}
	}
}
