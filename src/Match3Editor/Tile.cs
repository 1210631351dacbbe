/*
 * Holds one editor grid cell as a list of layer and item-code pairs that Json.NET serializes, plus
 * a runtime map of the codes currently shown as child objects. Edits go through AddItem and
 * RemoveItem, which are gated by the parent level's editable layers and the base-layer rule.
 * UpdateVisual then reconciles the child GameObjects with the list over several frames. Most
 * members need parentLevel and tileGameObject set first, and Init runs both on construction and
 * after deserialization so the runtime map exists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Match3Editor
{
	[Serializable]
	public class Tile
	{
		public int row;
		public int col;
		/// <summary>
		/// A tile holds at most one entry per layer name when added through AddItem. List order
		/// matters to LayerEqualityCheck.
		/// </summary>
		public List<TileLayer> layers = new List<TileLayer>();

		[JsonIgnore]
		public Level parentLevel;
		[NonSerialized]
		[JsonIgnore]
		public GameObject tileGameObject;
		[NonSerialized]
		[JsonIgnore]
		public Dictionary<string, string> itemsByLayer;

		public Tile ()
		{
			Init ();
		}

		/// <summary>
		/// Json.NET calls this after populating the object; itemsByLayer is ignored in JSON, so it
		/// is rebuilt empty here.
		/// </summary>
		[OnDeserialized()]
		void DeserializationHandler (StreamingContext context)
		{
			Init ();
		}

		protected virtual void Init ()
		{
			itemsByLayer = new Dictionary<string, string> ();
		}

		public bool isInitialized ()
		{
			return parentLevel != null;
		}

		public void AddItem (string layer, string itemCode, bool forced = false)
		{
			// A non-base layer accepts an item only if the tile already has a base-layer item, and
			// forced skips both this rule and the editability check.
			string baseLayer = EditorAssistant.Instance.GetConfig (parentLevel.type).baseLayer;

			if (forced || (parentLevel.IsLayerEditable (layer) && (layer == baseLayer || isLayerContainsItem (baseLayer)))) {
				// Removing first makes the add a replacement, and forced is passed on so a locked
				// layer can still be cleared.
				RemoveItem (layer, forced);
				layers.Add (new TileLayer (layer, itemCode));
			}
		}
		public void RemoveItem (string layer, bool forced = false)
		{
			if (forced || parentLevel.IsLayerEditable (layer)) {
				var tileLayer = layers.Find (l => l.layer == layer);
				if (tileLayer != null) {
					layers.Remove (tileLayer);
				}
			}
		}
		public void RemoveItemAll (bool forced = false)
		{
			// Iterates over a copy because RemoveItem changes layers; locked layers survive unless
			// forced.
			List<TileLayer> copiedLayers = new List<TileLayer> (layers);
			foreach (var copiedLayer in copiedLayers) {
				RemoveItem (copiedLayer.layer, forced);
			}
		}
		public GameObject GetItemGameObject (string layer)
		{
			// Child objects are named after their layer, which is how they are found.
			Transform itemTransform = tileGameObject.transform.Find (layer);
			return itemTransform ? itemTransform.gameObject : null;
		}

		public void UpdateVisual (bool refreshIsUnsaved = false)
		{
			// Tile is not a MonoBehaviour, so the routine borrows EditorAssistant's coroutine
			// runner.
			EditorAssistant.Instance.StartCoroutine (UpdateVisualRoutine (refreshIsUnsaved));
		}

		private IEnumerator UpdateVisualRoutine (bool refreshIsUnsaved)
		{
			if (tileGameObject == null)
				yield break;

			// Destroy removed items
			List<string> layerNames = new List<string> (itemsByLayer.Keys);
			foreach (var layerName in layerNames) {
				TileLayer layer = layers.Find (l => l.layer == layerName);
				if (layer == null) {
					GameObject.Destroy (tileGameObject.transform.Find (layerName).gameObject);
					itemsByLayer.Remove (layerName);
				}
			}
			// Unity destroys objects at frame end, so waiting a frame keeps Find below from seeing
			// children just removed.
			yield return null;

			// Add new items
			foreach (var layer in layers) {
				// An item is rebuilt when its layer was never shown, its code changed, or its
				// child object is gone.
				if (!itemsByLayer.ContainsKey (layer.layer) 
					|| (itemsByLayer[layer.layer] != layer.itemCode) 
					|| !tileGameObject.transform.Find (layer.layer)) {
					// Change item (if any) if it already exists
					Transform existingGo = tileGameObject.transform.Find (layer.layer);
					if (existingGo) {
						GameObject.Destroy (existingGo.gameObject);
					}

					// Create new
					Item item = ItemAssistant.Instance.GetItemByCode (layer.itemCode, parentLevel.type);
					GameObject go = GameObject.Instantiate (item.image);
					go.transform.SetParent (tileGameObject.transform, false);
					go.name = layer.layer;
					go.transform.SetSiblingIndex (parentLevel.GetLayerSortingIndex (layer.layer));

					go.SetActive (parentLevel.IsLayerVisible (layer.layer));

					go.transform.localScale = new Vector3 (item.desc.size.x, item.desc.size.y, 1);
					Vector2 tileSize = tileGameObject.GetComponent<RectTransform> ().sizeDelta;
					// Example: a 2×1 item on a 100×100 tile gets scale (2,1,1) and position
					// (50,0), shifted by half its extra size. Taller items shift downward because
					// y is negated.
					go.transform.localPosition = new Vector3 ((item.desc.size.x - 1) * tileSize.x / 2, (item.desc.size.y - 1) * -tileSize.y / 2, 0);

					itemsByLayer [layer.layer] = layer.itemCode;
				}
			}

			yield return null;


			// Sort layers
			List<TileLayer> layersByOrder = layers.OrderBy (l => parentLevel.GetLayerSortingIndex (l.layer)).ToList ();
			foreach (var layer in layersByOrder) {
				tileGameObject.transform.Find (layer.layer).SetAsLastSibling ();
			}
		}

		public bool isLayerContainsItem (string layer)
		{
			return layers.Find (l => l.layer == layer) != null;
		}

		public void CheckBaseLayerConsistency ()
		{
			// A tile that has items but no base-layer item is cleared entirely, forced past locked
			// layers.
			if (!isLayerContainsItem (parentLevel.config.baseLayer) && layers.Count > 0) {
				RemoveItemAll (true);
			}
		}

		public void DeleteSpawnGroupReferences (int spawnGroupIndex)
		{
			// We should delete or decrease index on spawn group's spawn layer cell
			var spawnLayer = layers.Find (l => l.layer == parentLevel.config.spawnLayer);
			if (spawnLayer != null) {
				// The code is the prefix followed by a group index. Example: deleting group 2
				// removes a tile's group 2 item, turns 3 into 2 and leaves 1 alone. int.Parse
				// throws if the remainder is not an integer.
				int groupIndex = int.Parse(spawnLayer.itemCode.Replace(SpawnGroupAssistant.SPAWN_LAYER_ITEM_NAME, string.Empty));
				if (groupIndex == spawnGroupIndex) {
					// Need to delete
					RemoveItem (parentLevel.config.spawnLayer, true);
				} else if (groupIndex > spawnGroupIndex) {
					// Need to update visual layer item
					spawnLayer.itemCode = SpawnGroupAssistant.SPAWN_LAYER_ITEM_NAME + (groupIndex - 1);
				}
			}

			// We should delete or decrease index on spawn group's piece layer cell
			var pieceLayer = layers.Find (l => l.layer == parentLevel.config.pieceLayer);
			// Only random-spawn piece codes carry a group index, so other piece items are left
			// untouched.
			if (pieceLayer != null && pieceLayer.itemCode.Contains(SpawnGroupAssistant.SPAWN_RANDOM_ITEM_NAME)) {
				int groupIndex = int.Parse (pieceLayer.itemCode.Replace (SpawnGroupAssistant.SPAWN_RANDOM_ITEM_NAME, string.Empty));
				if (groupIndex == spawnGroupIndex) {
					// Need to delete
					RemoveItem (parentLevel.config.pieceLayer, true);
				} else if (groupIndex > spawnGroupIndex) {
					// Need to update visual layer item
					pieceLayer.itemCode = SpawnGroupAssistant.SPAWN_RANDOM_ITEM_NAME + (groupIndex - 1);
				}
			}
		}

		public bool LayerEqualityCheck (Tile secondTile)
		{
			var layers = secondTile.layers;
			// The comparison is order-sensitive: the same pairs in a different order count as
			// different.
			if (this.layers.Count != layers.Count) {
				return false;
			}
			for (int i = 0; i < this.layers.Count; i++) {
				if (this.layers [i].layer != layers [i].layer ||
					this.layers [i].itemCode != layers [i].itemCode) {
					return false;
				}
			}
			return true;
		}

		public int GetBoardIndex ()
		{
			// The board is identified by the position of the tile object's parent among its
			// siblings.
			return tileGameObject.transform.parent.GetSiblingIndex ();
		}

		public override string ToString ()
		{
			return "Tile: " + row + "," + col;
		}
	}
}
