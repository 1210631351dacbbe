/*
 * Routes pointer events on a tile's UI object into edits. A left press, or entering the tile while
 * the left button is held, applies the active tool. A right press applies it only if the tile
 * isn't selected, and under Select it also opens the context menu and selects the tile. Apply
 * deep-copies the tile, brushes or erases it, logs an undo entry only if layers changed, then
 * refreshes the visual. Cursor icons follow the tool and reset when the pointer leaves the tiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Match3Editor
{
	public class TileVisual : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler
	{
		public Tile tile;
		/// <summary>
		/// Static so that entering a neighbouring tile cancels the cursor reset pending from the
		/// tile just left.
		/// </summary>
		private static bool isSetCursorToDefault = false;
		#region Utility Functions
		public override string ToString ()
		{
			return tile.ToString ();
		}
		#endregion
		#region Input

		public void OnPointerEnter(PointerEventData eventData)
		{
			if (Input.GetMouseButton (0)) {
				// Dragging
				Apply();
			}

			Texture2D currentToolCursor = null;
			// Tools without an icon, such as Select, leave null, which restores the default
			// cursor.
			switch (ToolboxAssistant.Instance.activeTool) {
			case Tool.Brush:
				currentToolCursor = EditorAssistant.Instance.brushIcon;
				break;
			case Tool.Eraser:
				currentToolCursor = EditorAssistant.Instance.eraserIcon;
				break;
			case Tool.Picker:
				currentToolCursor = EditorAssistant.Instance.pickerIcon;
				break;
			}
			isSetCursorToDefault = false;
			Cursor.SetCursor(currentToolCursor, Vector2.zero, CursorMode.Auto);
		}

		public void OnPointerDown (PointerEventData eventData)
		{
			switch (eventData.button) {
			case PointerEventData.InputButton.Left:
				// Single click
				Apply ();
				break;
			case PointerEventData.InputButton.Right:
				// Right click
				// Select
				bool isTileSelected = false;
				foreach (var item in ToolboxAssistant.Instance._selectedObjects) {
					// Tiles on different boards share row and col, so the board index must match
					// too.
					if (item.boardIndex != tile.GetBoardIndex ())
						continue;
					if (item.tileData.row != tile.row || item.tileData.col != tile.col)
						continue;
					isTileSelected = true;
					break;
				}
				if (!isTileSelected)
					Apply ();

				if(ToolboxAssistant.Instance.activeTool == Tool.Select)
				{
					EditorAssistant.Instance.OpenContextMenu (tile);
					// The deep copy keeps the selection's snapshot unaffected by later edits.
					SelectData selectData = new SelectData{ tileData = Match3EditorUtility.DeepCopy<Tile> (tile), boardIndex = tile.GetBoardIndex (), type = tile.parentLevel.type };
					// Right-clicking a tile that is already selected keeps the existing selection.
					if(!ToolboxAssistant.Instance.IsTileSelected(selectData))
					{
						ToolboxAssistant.Instance.ClearSelection();
						ToolboxAssistant.Instance.SelectTile(selectData);
					}
				}
				break;
			}
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			isSetCursorToDefault = true;
			StartCoroutine (CursorSetDefault ());
		}

		IEnumerator CursorSetDefault ()
		{
			// Waiting until the next frame's end lets a neighbour's OnPointerEnter clear the flag
			// first.
			yield return null;
			yield return new WaitForEndOfFrame ();
			if (isSetCursorToDefault) {
				Cursor.SetCursor (null, Vector2.zero, CursorMode.Auto);
			}
		}
		#endregion

		public void Apply ()
		{
			// The snapshot taken before the edit serves both for change detection and as the undo
			// state.
			Tile oldTile = Match3EditorUtility.DeepCopy<Tile> (tile);
			int boardIndex = tile.GetBoardIndex ();

			switch (ToolboxAssistant.Instance.activeTool) {
			case Tool.Brush:
				string itemCode = ToolboxAssistant.Instance.brush;
				if (itemCode == string.Empty) {
					return;
				}

				Item item = ItemAssistant.Instance.GetItemByCode (itemCode, tile.parentLevel.type);
				string layer = item.desc.layer;
				string code = item.desc.code;

				// AddItem may refuse silently, in which case CreateLog sees no change and records
				// nothing.
				tile.AddItem (layer, code);
				CreateLog (oldTile, boardIndex, OperationType.Brush);
				tile.UpdateVisual (true);
				break;
			case Tool.Eraser:
				tile.RemoveItemAll ();
				// Locked layers can survive the erase; if the base layer went and others remain,
				// the tile is force-cleared.
				tile.CheckBaseLayerConsistency ();
				CreateLog (oldTile, boardIndex, OperationType.Erase);
				tile.UpdateVisual (true);
				break;
			}
		}

		void CreateLog(Tile oldTile, int boardIndex, OperationType type)
		{
			if (!oldTile.LayerEqualityCheck (tile)) {
				UndoRedoAssistant.Instance.CreateUndoRedoLog (
					boardIndex, // first var is a definition of the board, so don't use .row! 
					type, 
					oldTile, 
					Match3EditorUtility.DeepCopy<Tile> (tile),
					tile.row,
					tile.col
				);
			}
		}
	}
}
