using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Match3Editor;

namespace Match3Editor {
	/// <summary>
	/// Keeps a clipboard of selected tiles. Copy and paste only act while the Select tool is
	/// active.
	/// </summary>
	public class CopyPasteAssistant : MonoSingleton<CopyPasteAssistant> {
		private KeyCode LeftCtrlKeyCode = KeyCode.LeftControl;
		// clip board to copy and paste items in this script.
		public List<SelectData> _clipBoard = new List<SelectData>();

		private void Start() {
		}

		private void Update() {
			// copy selected tiles to clip board
			if (MonoSingleton<ToolboxAssistant>.Instance.activeTool != Tool.Select)
				return;
			// Only the left Control key triggers the shortcuts.
			if (Input.GetKey(LeftCtrlKeyCode) && Input.GetKeyDown(KeyCode.C)) {
				Copy();
			}

			if (Input.GetKey(LeftCtrlKeyCode) && Input.GetKeyDown(KeyCode.V)) {
				Paste();
			}
		}

		// copy to clip board
		public void Copy() {
			// current selected tool is not select mode, do nothing.
			if (MonoSingleton<ToolboxAssistant>.Instance.activeTool != Tool.Select) {
				return;
			}

			// do nothing if there is no objects selected
			if (MonoSingleton<ToolboxAssistant>.Instance._selectedObjects.Count == 0) {
				return;
			}

			// clear last copied tiles
			ClearClipboard();

			// duplicate selected tiles' data and put it into clip board
			foreach (SelectData data in MonoSingleton<ToolboxAssistant>.Instance._selectedObjects) {
				// The selection's own SelectData gets a JSON deep copy of its tile, and that same
				// object goes into the clipboard.
				data.tileData = Match3EditorUtility.DeepCopyJson<Tile>(data.tileData);
				AddToClipboard(data);
			}

			MonoSingleton<StatusAssistant>.Instance.SetStatus("Tile(s) copied.", MessageT.Info);
		}

		// paste copied tiles
		public void Paste() {
			// current selected tool is not select mode, do nothing.
			if (MonoSingleton<ToolboxAssistant>.Instance.activeTool != Tool.Select)
				return;

			// copy clipboard to target location
			if (_clipBoard.Count == 0) {
				return;
			}
			PasteDataToTarget(_clipBoard);
		}

		// paste to level.
		private void PasteDataToTarget(List<SelectData> datas) {
			// do nothing if there is not item in paste list.
			if (datas.Count == 0) {
				return;
			}
			// do nothing if there is a tile from another level type in paste data.
			if (datas.Any(data => data.type != MonoSingleton<LevelAssistant>.Instance.GetActiveLevel().type)) {
				return;
			}
			// get target position
			List<SelectData> targets = MonoSingleton<ToolboxAssistant>.Instance._selectedObjects;
			SelectData target = new SelectData();

			// if no tile is selected set first tile to be target
			if (targets.Count == 0) {
				target.boardIndex = 0;
				target.tileData = new Tile { col = 0, row = 0 };
			} else {
				target = targets[targets.Count - 1];
			}

			Level activeLevel = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel();
			Board activeBoard = activeLevel.boards[target.boardIndex];
			Tile[,] activeTiles = activeBoard.tiles;
			Tile targetTile = activeBoard.tiles[target.tileData.row, target.tileData.col];
			// Every copied tile moves by the offset from the anchor to the target. Example: anchor
			// (row 2, col 3) and target (5, 1) give rowDiff 3 and colDiff -2, so a copied tile at
			// (2, 4) lands at (5, 2).
			Tile anchorTile = GetAnchorTile(datas);
			// what's the different of rows between target tile and anchor tile? 
			int rowDiff = GetRowDiff(targetTile, anchorTile);
			// what's the different of cols between target tile and anchor tile? 
			int colDiff = GetColDiff(targetTile, anchorTile);

			// store a copy of current target tiles as undo data
			Tile[,] undoTiles = Match3EditorUtility.DeepCopy(activeTiles);

			// undo redo data for spawners and spawn groups 
			Board oldBoard = Match3EditorUtility.DeepCopy(activeLevel.boards[target.boardIndex]);

			// paste tiles to target tiles
			foreach (SelectData data in datas) {
				// A position outside the board throws here. Only that tile is skipped with a
				// warning, and the rest still paste.
				try {
					Tile t = activeTiles[data.tileData.row + rowDiff, data.tileData.col + colDiff];
					// store a copy of layer types from datas
					List<TileLayer> dataLayers = Match3EditorUtility.DeepCopy(data.tileData.layers);

					// paste an empty tile
					if (dataLayers.Count == 0) {
						// remove all layers except spawn layer
						if (activeLevel.IsLayerEditable(activeLevel.config.baseLayer)) {
							t.layers.Clear();
						}
						for (int i = t.layers.Count - 1; i >= 0; i--) {
							if (!activeLevel.IsLayerEditable(t.layers[i].layer)) {
								continue;
							}
							t.layers.RemoveAt(i);
						}

						// update image and data
						t.UpdateVisual(false);
						continue;
					}

					// remove all layers except spawn layer
					for (int i = t.layers.Count - 1; i >= 0; i--) {
						if (!activeLevel.IsLayerEditable(t.layers[i].layer)) {
							continue;
						}
						if (t.layers[i].layer == activeLevel.config.spawnLayer) {
							continue;
						}

						t.layers.RemoveAt(i);
					}

					// remove old spawn layer if data doesn't contain a spawner
					if (dataLayers.All(dataLayer => dataLayer.layer != activeLevel.config.spawnLayer)) {
						if (activeLevel.IsLayerEditable(activeLevel.config.spawnLayer)) {
							for (int i = 0; i < t.layers.Count; i++) {
								if (t.layers[i].layer == activeLevel.config.spawnLayer) {
									t.layers.RemoveAt(i);
								}
							}
						}
					}

					// add data layers to target tile
					foreach (TileLayer dataLayer in dataLayers.Where(dataLayer => activeLevel.IsLayerEditable(dataLayer.layer))) {
						// but skip the layer if it's a spawner, belongs to spawn group, and spawn group doesn't exist
						if (dataLayer.layer == activeLevel.config.spawnLayer) {
							if (activeLevel.config.supportSpawnGroupType) {
								// The third '_'-separated field of the item code is read as a
								// spawn group index. The layer is dropped if no group in
								// spawnGroups has that index. A code that does not parse throws,
								// and the catch below handles it.
								int dataSpawnGroupId = int.Parse(dataLayer.itemCode.Split('_')[2]);
								if (activeLevel.spawnGroups.All(spawnGroup =>
									activeLevel.spawnGroups.IndexOf(spawnGroup) != dataSpawnGroupId
								)) {
									continue;
								}
							}
							// remove old spawner
							for (int i = 0; i < t.layers.Count; i++) {
								if (t.layers[i].layer == activeLevel.config.spawnLayer) {
									t.layers.RemoveAt(i);
								}
							}
						}

						// skip the layer if it's a random piece generator, uses spawn group, and spawn group doesn't exist
						if (dataLayer.layer == activeLevel.config.pieceLayer && dataLayer.itemCode.Contains("spawn_group")) {
							// The same check applies to random pieces, using the fifth
							// '_'-separated field.
							int dataRandomPieceId = int.Parse(dataLayer.itemCode.Split('_')[4]);

							if (activeLevel.spawnGroups.All(spawnGroup =>
								activeLevel.spawnGroups.IndexOf(spawnGroup) != dataRandomPieceId
							)) {
								continue;
							}
						}

						// add this layer
						t.layers.Add(Match3EditorUtility.DeepCopy(dataLayer));
					}

					// add a base layer if there is only non-base layer types
					if (t.layers.Count != 0 && t.layers.All(tileLayer => tileLayer.layer != activeLevel.config.baseLayer)) {
						Item baseItemInfo = MonoSingleton<ItemAssistant>.Instance.GetItemByLayer(activeLevel.config.baseLayer, activeLevel.type);
						t.layers.Add(new TileLayer(baseItemInfo.desc.layer, baseItemInfo.desc.code));
					}

					// update image and data
					t.UpdateVisual(false);
				} catch (System.Exception) {
					UnityEngine.Debug.LogWarning("Some tile pasted to out of the board.");
				}
			}

			// combine undo and redo data to log structure, but only record when tiles really been changed
			// undo data has been copied before modifying target tiles
			Tile[,] redoTiles = Match3EditorUtility.DeepCopy(activeTiles);
			Board newBoard = Match3EditorUtility.DeepCopy(activeLevel.boards[target.boardIndex]);
			// Whole boards are compared, not just tiles, so a change that only touches spawners
			// also counts. An undo entry is made only when the serialized board changed.
			var jsonA = Newtonsoft.Json.JsonConvert.SerializeObject(oldBoard).GetHashCode();
			var jsonB = Newtonsoft.Json.JsonConvert.SerializeObject(newBoard).GetHashCode();
			if (jsonA != jsonB) {
				MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(
					activeLevel,
					OperationType.CopyPaste,
					undoTiles,
					redoTiles,
					target.boardIndex
				);
			}

			// deselect tiles
			MonoSingleton<ToolboxAssistant>.Instance.ClearSelectedObjectsList();

			// show message in bar
			MonoSingleton<StatusAssistant>.Instance.SetStatus("Tile(s) pasted.", MessageT.Info);
		}

		// get most upper left tile
		private Tile GetAnchorTile(List<SelectData> datas) {
			// 99 is the starting bound, so only columns below 99 can become the anchor. Otherwise
			// null is returned. Example: tiles at (1,4), (1,2) and (3,0) give anchor (1,2),
			// because the lowest row wins before the lowest column.
			int minCol = 99;
			int minRow = datas.Select(data => data.tileData.row).Min();
			foreach (SelectData data in datas.Where(data => data.tileData.row == minRow && data.tileData.col < minCol)) {
				minCol = data.tileData.col;
			}
			foreach (SelectData data in datas) {
				if (data.tileData.row == minRow && data.tileData.col == minCol) {
					return data.tileData;
				}
			}
			return null;
		}

		// get different between target tile and anchor tile to validate pasting 
		private int GetRowDiff(Tile target, Tile anchor) {
			return target.row - anchor.row;
		}

		// get different between target tile and anchor tile to validate pasting 
		private int GetColDiff(Tile target, Tile anchor) {
			return target.col - anchor.col;
		}

		// add tile data to clip board
		private void AddToClipboard(SelectData data) {
			// remove layers that are not editable.
			Level activeLevel = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel();
			// Non-editable layers are removed from the copied tile data itself before it is
			// stored.
			List<TileLayer> layers = data.tileData.layers;
			for (int i = layers.Count - 1; i >= 0; i--) {
				if (activeLevel.IsLayerEditable(layers[i].layer)) {
					continue;
				}
				layers.RemoveAt(i);
			}

			_clipBoard.Add(data);
		}

		// clear clip board
		private void ClearClipboard() {
			_clipBoard.Clear();
		}
	}
}
