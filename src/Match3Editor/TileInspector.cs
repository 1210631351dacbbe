/*
 * Provides a singleton panel that shows a tile's items as 30-pixel icons. Inspect rebuilds the
 * icons, sorts them a frame later and shows the panel near the last clicked tile, but only under
 * the Select tool. Enabling the panel creates a blocker button that hides it. Hiding destroys the
 * blocker, and any key press other than a left click also hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

namespace Match3Editor
{
	public class TileInspector : MonoSingleton<TileInspector>
	{
		public GameObject BlockerPrefab;

		private GameObject _blocker;


		// Update is called once per frame
		void Update()
		{
			// Input.anyKeyDown also reports mouse buttons, hence the left-click exception.
			if (Input.anyKeyDown) {
				// Hide this
				if (Input.GetMouseButtonDown (0)) {
					// DO not hide this, it was just a click on tile
					return;
				}
				HideInspectPanel ();
			}
		}

		void OnEnable()
		{
			CreateBlocker ();
		}

		public void Inspect(Tile tile)
		{
			// Delete all
			foreach (Transform child in transform) {
				// Destroy takes effect at frame end, which is why sorting waits a frame before
				// finding icons by layer name.
				Destroy (child.gameObject);
			}

			foreach (var layer in tile.layers) {
				Item item = ItemAssistant.Instance.GetItemByCode (layer.itemCode, tile.parentLevel.type);
				// Item codes the item service doesn't recognise get no icon.
				if (item == null) {
					continue;
				}

				GameObject go = GameObject.Instantiate (item.image);
				go.AddComponent<LayoutElement> ();
				var layoutElement = go.GetComponent<LayoutElement> ();
				layoutElement.minHeight = 30;
				layoutElement.minWidth = 30;
				layoutElement.preferredHeight = 30;
				layoutElement.preferredWidth = 30;
				go.name = layer.layer;
				go.transform.SetParent (this.transform, false);
			}

			StartCoroutine(SortInspectLayers(tile));

			ShowInspectPanel ();
		}

		private IEnumerator SortInspectLayers (Tile tile)
		{
			yield return null;

			Level level = LevelAssistant.Instance.GetActiveLevel ();
			var layersByOrder = tile.layers.OrderBy (l => level.GetLayerSortingIndex (l.layer)).ToList ();
			foreach (var layer in layersByOrder) {
				transform.Find (layer.layer).SetAsLastSibling ();
			}
		}

		private void ShowInspectPanel()
		{
			// Activating the object triggers OnEnable, so each shown panel gets exactly one new
			// blocker.
			if (ToolboxAssistant.Instance.activeTool != Tool.Select)
				return;
			// Show where tile is clicked
			Transform panel = (Transform)GameObject.Find ("Canvas/UI/Common").transform.Find ("InspectPanel");
			panel.transform.position = ContextMenuAssistant.Instance.lastClickedTile.tileGameObject.transform.position;

			gameObject.SetActive (true);
		}

		public void HideInspectPanel()
		{
			DestroyBlocker ();
			gameObject.SetActive (false);
		}

		private void CreateBlocker()
		{
			Transform canvas = GameObject.Find ("Canvas").transform;
			_blocker = Instantiate (BlockerPrefab, Vector3.zero, Quaternion.identity);
			_blocker.transform.SetParent (canvas, false);
			_blocker.name = "Blocker";

			_blocker.GetComponent<Button> ().onClick.AddListener (HideInspectPanel);
		}

		private void DestroyBlocker()
		{
			Destroy (_blocker);
		}
	}
}
