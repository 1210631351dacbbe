/*
 * Abstract base for an editable level: boards of tiles plus spawn groups, serialized with
 * Json.NET. Fields marked NonSerialized and JsonIgnore hold scene objects, undo data and the saved
 * snapshot, so they never reach the JSON or a binary deep copy. Layer queries find layers by this
 * level's game type through ItemAssistant. UpdateBoards builds the scene objects for boards and
 * tiles, and each refresh ends in RefreshIsUnsaved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Match3Editor;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
	[Serializable]
	public abstract class Level
	{
		[JsonIgnore]
		public string name {
			get {
				// Taken from the path without its extension, so "levels/l12.json" gives "l12"; a
				// level with no path is "Untitled".
				return string.IsNullOrEmpty (path) ? "Untitled" : Path.GetFileNameWithoutExtension (path);
			}
		}

		public int version;
		public GameType type;
		public List<Board> boards = new List<Board> ();
		public List<SpawnGroup> spawnGroups = new List<SpawnGroup> ();
		[NonSerialized, JsonIgnore]
		public GameConfig config;
		[NonSerialized, JsonIgnore]
		public GameObject container;
		[NonSerialized, JsonIgnore]
		public GameObject tab;
		[NonSerialized, JsonIgnore]
		public UndoRedoLogData logData;
		[NonSerialized, JsonIgnore]
		public string path;
		[NonSerialized, JsonIgnore]
		public string lastSaveDataStr;
		[NonSerialized, JsonIgnore]
		public bool isUnsaved;

		protected Level ()
		{
		}

		protected virtual void Init ()
		{
			logData = new UndoRedoLogData ();
		}

		public virtual List<string> Check ()
		{
			return null;
		}

		public abstract void CreateStandartLayout ();

		public abstract void CreateStandartLayoutForBoard (Board b);

		public abstract object GetProperties ();

		/// <summary>
		/// A layer is editable only when it is both unlocked and visible; a name with no matching
		/// layer counts as editable.
		/// </summary>
		public bool IsLayerEditable (string layerName)
		{
			var layers = MonoSingleton<ItemAssistant>.Instance.GetLayersByGameType (this.type);
			foreach (var l in layers) {
				if (l.name == layerName) {
					return l.isEditable && l.isVisible;
				}
			}

			return true;
		}

		public void RefreshLayers ()
		{
			var layers = MonoSingleton<ItemAssistant>.Instance.GetLayersByGameType (this.type);

			foreach (var l in layers) {
				l.isEditable = !l.line.transform.Find ("ToggleEditable").GetComponent<Toggle> ().isOn;
				l.isVisible = l.line.transform.Find ("ToggleVisible").GetComponent<Toggle> ().isOn;
				UpdateLayerVisibility (l);
			}
		}

		public bool IsLayerVisible (string layerName)
		{
			var layers = MonoSingleton<ItemAssistant>.Instance.GetLayersByGameType (this.type);
			foreach (var l in layers) {
				if (l.name == layerName) {
					return l.isVisible;
				}
			}

			return true;
		}

		public void UpdateLayerVisibility (Layer layer)
		{
			foreach (var b in boards) {
				foreach (var t in b.tiles) {
					if (t.isLayerContainsItem (layer.name)) {
						// A tile whose scene object does not exist yet has nothing to hide or
						// show.
						if (!t.tileGameObject) {
							continue;
						}

						t.GetItemGameObject (layer.name).SetActive (layer.isVisible);
					}
				}
			}
		}

		public int GetLayerSortingIndex (string layerName)
		{
			var layers = MonoSingleton<ItemAssistant>.Instance.GetLayersByGameType (this.type);
			foreach (var l in layers) {
				if (l.name == layerName) {
					return l.sortingIndex;
				}
			}

			return 0;
		}

		public Board CreateBoard (int row, int col)
		{
			var b = new Board ();
			b.rowCount = row;
			b.colCount = col;
			b.tiles = new Tile[row, col];

			boards.Add (b);

			for (int i = 0; i < row; i++) {
				for (int j = 0; j < col; j++) {
					var t = new Tile ();
					t.row = i;
					t.col = j;
					b.tiles [i, j] = t;
				}
			}

			SetNonSerializedReferences ();

			return b;
		}

		/// <summary>
		/// Sets parentLevel on every board and each of its tiles to this level; ReadInternal calls
		/// it after deserializing, and CreateBoard calls it after adding a board.
		/// </summary>
		public void SetNonSerializedReferences ()
		{
			for (int i = 0; i < boards.Count; i++) {
				var b = boards [i];
				b.parentLevel = this;

				foreach (var t in b.tiles) {
					t.parentLevel = this;
				}
			}
		}

		public void UpdateBoards ()
		{
			var editorContainer = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel ().container;
			var boardEditor = editorContainer.transform.Find ("Viewport").Find ("Content");

			// Unity treats destroyed objects as false, so any board container or tile object
			// removed here fails the checks below and is created again.
			for (int i = boardEditor.childCount - 1; i >= 0; i--) {
				UnityEngine.Object.DestroyImmediate (boardEditor.GetChild (i).gameObject);
			}

			for (int i = 0; i < boards.Count; i++) {
				var tilePrefab = MonoSingleton<EditorAssistant>.Instance.tile;
				var tileW = tilePrefab.GetComponent<RectTransform> ().rect.width;
				var tileH = tilePrefab.GetComponent<RectTransform> ().rect.height;

				var b = boards [i];

				if (!b.container) {
					b.container = GameObject.Instantiate (MonoSingleton<EditorAssistant>.Instance.board);
					b.container.name = "Board " + i;
					b.container.transform.SetParent (container.GetComponent<ScrollRect> ().content.transform, false);

					// Board size comes from the tile prefab's size; for example, 9 columns of
					// 80-pixel tiles give a preferred width of 720.
					b.container.GetComponent<LayoutElement> ().preferredWidth = b.colCount * tileW;
					b.container.GetComponent<LayoutElement> ().preferredHeight = b.rowCount * tileH;
				}

				b.container.GetComponentInChildren<BoardTargetAssistant> ().Refresh (MonoSingleton<LevelAssistant>.main.GetActiveLevel ());

				foreach (var t in b.tiles) {
					if (!t.tileGameObject) {
						var spawnedTile = GameObject.Instantiate (tilePrefab);
						spawnedTile.transform.SetParent (b.container.transform, false);
						spawnedTile.transform.SetAsFirstSibling ();

						// Centres the grid on the board: with tileW 100 and 9 columns, column 0
						// sits at x -450 + 0 + 50 = -400 and column 8 at 400, and rows run
						// downward from y 400 the same way.
						spawnedTile.transform.localPosition = new Vector3 (-(tileW * b.colCount) / 2 + tileW * t.col + tileW / 2, tileH * b.rowCount / 2 - tileH * t.row - tileH / 2);
						t.tileGameObject = spawnedTile;
						spawnedTile.name = t.ToString ();

						spawnedTile.GetComponent<TileVisual> ().tile = t;
					}

					t.UpdateVisual ();
				}
			}

			RefreshIsUnsaved ();
		}

		/// <summary>
		/// Copies each tile's layers list from the board and position that match in newBoards, so
		/// newBoards needs at least as many boards, with grids no smaller; the existing boards and
		/// tile objects are kept.
		/// </summary>
		public void UpdateBoardData (List<Board> newBoards)
		{
			for (int i = 0; i < boards.Count; i++) {
				var b = boards [i];
				var nb = newBoards [i];

				for (int j = 0; j < b.tiles.GetLength (0); j++) {
					for (int k = 0; k < b.tiles.GetLength (1); k++) {
						var t = b.tiles [j, k];
						var newTile = nb.tiles [j, k];

						t.layers = newTile.layers;
						t.UpdateVisual ();
					}
				}
			}

			RefreshIsUnsaved ();
		}

		public void RefreshVisuals ()
		{
			foreach (var b in boards) {
				foreach (var tile in b.tiles) {
					if (tile.isInitialized ()) {
						tile.UpdateVisual ();
					}
				}
			}

			RefreshIsUnsaved ();
		}

		/// <summary>
		/// Compares the current JSON with lastSaveDataStr, the snapshot FileIO.Read records after
		/// loading; the flag is true whenever the strings differ, including when no snapshot
		/// exists.
		/// </summary>
		public void RefreshIsUnsaved ()
		{
			var levelDataStr = FileIO.SerializeLevel (this);
			isUnsaved = !levelDataStr.Equals (lastSaveDataStr);
		}

		public void DeleteSpawnGroupReferences (int spawnGroupIndex)
		{
			foreach (var b in boards) {
				foreach (var tile in b.tiles) {
					if (tile.isInitialized ()) {
						tile.DeleteSpawnGroupReferences (spawnGroupIndex);
					}
				}
			}
		}

		/// <summary>
		/// Always returns the first board, so it throws when the level has none.
		/// </summary>
		public Board GetActiveBoard ()
		{
			return boards [0];
		}
	}
}
