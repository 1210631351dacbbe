/*
 * Runs the editor's tool palette and tile selection. Each frame Update reads the F2–F4 shortcuts.
 * Any tool other than Select drops the selection and returns. Under Select, a left press in the
 * workspace starts a drag box, updateSelectionBox maps the mouse to a row/column range on one
 * board, and release feeds the boxed tiles through SelectTile. _selectedObjects and the
 * "TileHighlight" children on tile objects are kept in step by SelectTile and DeselectTile. Init
 * supplies the tile size and workspace rectangle that the box code reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class ToolboxAssistant : MonoSingleton<ToolboxAssistant>
    {
        /// <summary>
        /// Key that, while held, switches selection to Multiple mode, where selecting toggles tiles
        /// instead of just adding them.
        /// </summary>
        private KeyCode LeftCtrlKeyCode;
        public Tool activeTool;
        public string brush;
        public GameObject displayPanel;
        /// <summary>
        /// Only Select, Brush and Eraser have buttons here, so choosing None or Picker tints every
        /// button white.
        /// </summary>
        private Dictionary<Tool, Image> toolButtonImages;
        /// <summary>
        /// Every entry shares one boardIndex, because SelectTile empties the list before adding a
        /// tile from another board; DeleteSelectedTiles relies on this when it reads the board from
        /// entry 0.
        /// </summary>
        [HideInInspector]
        public List<SelectData> _selectedObjects;
        public GameObject TileHighlight;
        /// <summary>
        /// Recomputed every frame in Update while Select is active, so it reflects whether Ctrl is
        /// held at the moment of each call.
        /// </summary>
        private SelectionMode _sMode;
        /// <summary>
        /// Non-null only between a left press in the workspace and its release, or until a key
        /// press, focus change or tool change cancels it.
        /// </summary>
        private SelectionBoxData _selectionBox;
        enum SelectionMode
        {
            Single,
            Multiple
        };

        /// <summary>
        /// Tile size in the board container's local units, taken from the template tile by Init and
        /// used to turn local mouse positions into rows and columns.
        /// </summary>
        float _tileWidth;
        float _tileHeight;

        RectTransform _workspaceRect;

        void Start()
        {
            LeftCtrlKeyCode = KeyCode.LeftControl;
            _selectedObjects = new List<SelectData>();
            toolButtonImages = new Dictionary<Tool, Image>();
            toolButtonImages.Add(Tool.Select, gameObject.transform.Find("Select").GetComponent<Image>());
            toolButtonImages.Add(Tool.Brush, gameObject.transform.Find("Brush").GetComponent<Image>());
            toolButtonImages.Add(Tool.Eraser, gameObject.transform.Find("Eraser").GetComponent<Image>());
        }

        public void Init()
        {
            var tile = MonoSingleton<EditorAssistant>.Instance.tile;
            _tileWidth = tile.GetComponent<RectTransform>().rect.width;
            _tileHeight = tile.GetComponent<RectTransform>().rect.height;
            _workspaceRect = GameObject.Find("Workspace").GetComponent<RectTransform>();
        }

        /// <summary>
        /// Discards any drag in progress whenever focus changes, so a box is never carried across a
        /// focus switch.
        /// </summary>
        void OnApplicationFocus()
        {
            if (_selectionBox != null)
            {
                _selectionBox.ClearAll();
                _selectionBox = null;
            }
        }

        void Update()
        {
            // Select, brush, eraser shortcuts
            if (Input.GetKeyDown(KeyCode.F2))
            {
                ChooseTool(Tool.Select);
            }
            if (Input.GetKeyDown(KeyCode.F3))
            {
                ChooseTool(Tool.Brush);
            }
            if (Input.GetKeyDown(KeyCode.F4))
            {
                ChooseTool(Tool.Eraser);
            }

            // If not on select tool
            if (activeTool != Tool.Select)
            {
                // Leaving Select drops both the selection and any box, and returning here also
                // means the Delete shortcut below only works under Select.
                if (_selectedObjects.Count > 0)
                {
                    ClearSelectedObjectsList();
                }
                if (_selectionBox != null)
                {
                    _selectionBox.ClearAll();
                    _selectionBox = null;
                }
                return;
            }

            // Define selection mode
            _sMode = Input.GetKey(LeftCtrlKeyCode) ? SelectionMode.Multiple : SelectionMode.Single;

            // If selection box is not null and any key pressed, AND mouse has not been pressed
            if (_selectionBox != null && Input.anyKeyDown && !Input.GetMouseButtonDown(0))
            {
                // Input.anyKeyDown also counts mouse buttons, so the left-button check stops the
                // press that starts a new box from counting as a cancel; pressing Ctrl mid-drag
                // does cancel the box.
                _selectionBox.ClearAll();
                _selectionBox = null;
            }

            // If mouse within workspace, left button down and context menu not shown
            var mouseWithinWorkspace = RectTransformUtility.RectangleContainsScreenPoint(_workspaceRect, Input.mousePosition);
            // A box only starts inside the workspace and while no context menu is shown, but it
            // ends on release anywhere.
            if (mouseWithinWorkspace && Input.GetMouseButtonDown(0) && !MonoSingleton<ContextMenuAssistant>.Instance.gameObject.activeInHierarchy)
            {
                OnSelectionBoxStart();
            }
            if (Input.GetMouseButtonUp(0) && !MonoSingleton<ContextMenuAssistant>.Instance.gameObject.activeInHierarchy)
            {
                OnSelectionBoxEnd();
            }
            if (_selectionBox != null)
            {
                // Runs every frame while dragging; it returns early when the cursor's cell has not
                // changed.
                updateSelectionBox();
            }

            // Delete tile shortcut
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                DeleteSelectedTiles();
            }
        }

        /// <summary>
        /// ChooseTool ignores the change when no level is active, but the brush is still cleared
        /// and the display refreshed.
        /// </summary>
        public void ClearBrush()
        {
            ChooseTool(Tool.None);
            brush = string.Empty;
            UpdateDisplay();
        }

        /// <summary>
        /// Keys are lowercase and ChooseTool(string) lowercases its argument, so "Brush" matches;
        /// an unknown name makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, Tool> string2Tool = new Dictionary<string, Tool>
    {
        {"none", Tool.None},
        {"select", Tool.Select},
        {"brush", Tool.Brush},
        {"eraser", Tool.Eraser},
        {"picker", Tool.Picker},
    };

        public void ChooseTool(string tool)
        {
            ChooseTool(string2Tool[tool.ToLower()]);
        }

        public void ChooseTool(Tool tool)
        {
            // Without an active level, neither the tool nor the button tints change.
            if (MonoSingleton<LevelAssistant>.Instance.GetActiveLevel() == null)
            {
                return;
            }

            // Set active tool
            activeTool = tool;

            // Clear tool button tints
            foreach (var pair in toolButtonImages)
            {
                pair.Value.color = (pair.Key == activeTool) ? Color.green : Color.white;
            }
        }

        /// <summary>
        /// The brush code is stored even when ChooseTool does nothing for lack of a level;
        /// UpdateDisplay then shows nothing, because it only looks up an item when a level is
        /// active.
        /// </summary>
        public void SetBrush(string itemCode)
        {
            brush = itemCode;
            ChooseTool(Tool.Brush);
            UpdateDisplay();
        }

        /// <summary>
        /// Rebuilds the preview from scratch: it destroys the old children, then adds a copy of the
        /// brush item's image if the lookup by code and level type returns one.
        /// </summary>
        public void UpdateDisplay()
        {
            // Clear
            foreach (Transform child in displayPanel.transform)
            {
                Destroy(child.gameObject);
            }

            // Update
            var activeLevel = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel();
            var item = activeLevel == null ? null : MonoSingleton<ItemAssistant>.Instance.GetItemByCode(brush, activeLevel.type);
            if (item != null)
            {
                var displayPrefab = Instantiate(item.image);
                displayPrefab.transform.SetParent(displayPanel.transform, false);
            }
        }

        /// <summary>
        /// Single mode does not clear earlier picks here; that happens when a box starts, through
        /// ClearSelection. In Multiple mode a tile that is already selected is toggled off, so
        /// Ctrl-dragging over 6 tiles where 2 were selected deselects those 2 and adds the other 4.
        /// </summary>
        public void SelectTile(SelectData data)
        {
            if (_selectedObjects.Any(obj => obj.boardIndex != data.boardIndex)) { ClearSelectedObjectsList(); }

            switch (_sMode)
            {
                case SelectionMode.Single:
                    _selectedObjects.Add(data);
                    HiglightSelectedTile(data);
                    break;

                case SelectionMode.Multiple:
                    if (IsTileSelected(data)) { DeselectTile(data); return; }
                    _selectedObjects.Add(data);
                    HiglightSelectedTile(data);
                    break;
            }
        }

        /// <summary>
        /// Removes the stored instance found by board, row and column, since the argument may be a
        /// different object with the same position, then destroys the tile's highlight child if
        /// present.
        /// </summary>
        public void DeselectTile(SelectData data)
        {
            if (!IsTileSelected(data)) { return; }
            var selectedObject = GetSelectedTileData(data);
            _selectedObjects.Remove(selectedObject);

            var tile = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel().boards[data.boardIndex].tiles[data.tileData.row, data.tileData.col];
            var highlight = tile.tileGameObject.transform.Find("TileHighlight");
            if (highlight)
            {
                Destroy(highlight.gameObject);
            }
        }

        /// <summary>
        /// Deep copies of the board's tiles are taken before and after the edit, and the pair is
        /// logged for undo. When the base layer is editable, every layer goes; otherwise only
        /// editable layers are removed.
        /// </summary>
        private void DeleteSelectedTiles()
        {
            if (_selectedObjects.Count == 0) { return; }
            var level = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel();
            var boardIndex = _selectedObjects[0].boardIndex;
            var boardTiles = level.boards[boardIndex].tiles;
            var oldTiles = Match3EditorUtility.DeepCopy(boardTiles);
            foreach (var sd in _selectedObjects)
            {
                var tile_data = sd.tileData;
                var tiles = boardTiles.Cast<Tile>().Where(tile => tile.row == tile_data.row && tile.col == tile_data.col);
                foreach (var tile in tiles)
                {
                    // Clear elements and layers
                    if (level.IsLayerEditable(level.config.baseLayer))
                    {
                        tile.layers.Clear();
                    }
                    else
                    {
                        // Iterates backwards so that RemoveAt does not shift unvisited layers into
                        // an index already passed.
                        for (var i = tile.layers.Count - 1; i >= 0; i--)
                        {
                            if (!level.IsLayerEditable(tile.layers[i].layer)) { continue; }
                            tile.layers.RemoveAt(i);
                        }
                    }
                    tile.UpdateVisual();
                }
            }

            var newTiles = Match3EditorUtility.DeepCopy(boardTiles);
            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.SelectionErase, oldTiles, newTiles, boardIndex);
            ClearSelectedObjectsList();
        }

        private void HiglightSelectedTile(SelectData data)
        {
            // Get tile
            var tile = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel().boards[data.boardIndex].tiles[data.tileData.row, data.tileData.col];
            HighlightTile(tile);
        }

        /// <summary>
        /// Does nothing when a highlight child already exists. The clone is renamed because
        /// Instantiate appends "(Clone)", and both the check here and DeselectTile look it up by
        /// the exact name.
        /// </summary>
        public void HighlightTile(Tile tile)
        {
            // If already highlighted, return
            if (tile.tileGameObject.transform.Find("TileHighlight") != null) { return; }

            // Apply highlight
            var highlight = Instantiate(TileHighlight);
            highlight.name = "TileHighlight";
            highlight.transform.SetParent(tile.tileGameObject.transform, false);
        }

        public bool IsTileSelected(SelectData data)
        {
            return _selectedObjects.Any(selectedObject => selectedObject.boardIndex == data.boardIndex &&
                                                          selectedObject.tileData.row == data.tileData.row &&
                                                          selectedObject.tileData.col == data.tileData.col);
        }

        /// <summary>
        /// Same match as the SelectData overload, but the board index comes from the tile itself.
        /// </summary>
        public bool IsTileSelected(Tile tile)
        {
            return _selectedObjects.Any(selectedObject => selectedObject.boardIndex == tile.GetBoardIndex() &&
                                                          selectedObject.tileData.row == tile.row &&
                                                          selectedObject.tileData.col == tile.col);
        }

        /// <summary>
        /// Returns the instance held in the list, so List.Remove in DeselectTile removes that exact
        /// object; it returns null when no entry matches.
        /// </summary>
        private SelectData GetSelectedTileData(SelectData data)
        {
            foreach (var selectedObject in _selectedObjects)
            {
                if (selectedObject.boardIndex != data.boardIndex) { continue; }
                if (selectedObject.tileData.row != data.tileData.row) { continue; }
                if (selectedObject.tileData.col != data.tileData.col) { continue; }
                return selectedObject;
            }
            return null;
        }

        /// <summary>
        /// Walks backwards because each DeselectTile call removes the entry from _selectedObjects.
        /// </summary>
        public void ClearSelectedObjectsList()
        {
            for (var i = _selectedObjects.Count - 1; i >= 0; i--)
            {
                DeselectTile(_selectedObjects[i]);
            }
        }

        /// <summary>
        /// ClearSelection only empties the list in Single mode, so holding Ctrl when the press
        /// starts keeps the earlier selection. The board stays null until the drag overlaps one.
        /// </summary>
        public void OnSelectionBoxStart()
        {
            MonoSingleton<ToolboxAssistant>.Instance.ClearSelection();
            _selectionBox = new SelectionBoxData();
            _selectionBox.selectionTiles = new List<Tile>();
            _selectionBox.mousePosStart = Input.mousePosition;
        }

        /// <summary>
        /// Removes the box highlights first, so tiles toggled off in Multiple mode end up
        /// unhighlighted and the others receive the selection highlight from SelectTile. A release
        /// with no boxed tiles just discards the box.
        /// </summary>
        public void OnSelectionBoxEnd()
        {
            if (_selectionBox != null && _selectionBox.selectionTiles.Count > 0)
            {
                _selectionBox.RemoveHighlights();
                var boardIndex = _selectionBox.board.parentLevel.boards.IndexOf(_selectionBox.board);
                List<SelectData> dataList = new List<SelectData>();
                foreach (var tile in _selectionBox.selectionTiles)
                {
                    var data = new SelectData
                    {
                        tileData = tile,
                        boardIndex = boardIndex,
                        type = _selectionBox.board.parentLevel.type
                    };
                    dataList.Add(data);
                }
                _selectionBox.ClearTiles();
                dataList.ForEach(sd => { SelectTile(sd); });
            }
            _selectionBox = null;
        }

        /// <summary>
        /// On the first frame that overlaps a board, the start cell is fixed on that board; the end
        /// cell then follows the cursor, and the rectangle between them, clipped to the grid, is
        /// rebuilt.
        /// </summary>
        void updateSelectionBox()
        {
            if (_selectionBox.board == null)
            {
                // Check and assign board corresponding to the selection
                var boards = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel().boards;
                for (int b = 0; b < boards.Count; b++)
                {
                    var board = boards[b];
                    var screenCoords = board.container.GetComponent<RectTransform>();

                    // Find mouse board coords
                    var mouseBoardStart = new Vector2();
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(screenCoords, _selectionBox.mousePosStart, null, out mouseBoardStart);
                    var mouseBoardEnd = new Vector2();
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(screenCoords, Input.mousePosition, null, out mouseBoardEnd);

                    // Check overlap with current board 
                    var boardBounds = new Vector2(-(_tileWidth * board.colCount) / 2, -(_tileHeight * board.rowCount) / 2);
                    var boardTrueSize = new Vector2(_tileWidth * board.colCount, _tileHeight * board.rowCount);
                    var r1 = new Rect(boardBounds, boardTrueSize);
                    var r2 = new Rect(mouseBoardStart, mouseBoardEnd - mouseBoardStart);

                    // The mouse rect can have negative size when dragging up or left; allowInverse
                    // makes Overlaps accept it. The first overlapping board in list order wins and
                    // stays for the whole drag.
                    if (r1.Overlaps(r2, true))
                    {
                        _selectionBox.board = board;
                        // The board is centred on the container origin, with rows counted down
                        // from the top edge. Example: tileHeight 100, rowCount 4, so the top is at
                        // y 200; y 150 gives (150-200)/-100 = 0.5, row 0, and y -150 gives 3.5,
                        // row 3.
                        _selectionBox.rowStart = Mathf.FloorToInt(((mouseBoardStart.y - _tileHeight * board.rowCount / 2) / -_tileHeight));
                        _selectionBox.colStart = Mathf.FloorToInt(((mouseBoardStart.x + _tileWidth * board.colCount / 2) / _tileWidth));
                        break;
                    }
                }
            }

            if (_selectionBox.board == null) { return; }

            var loopBoard = _selectionBox.board;
            var boardCoords = loopBoard.container.GetComponent<RectTransform>();
            var mousePos = new Vector2();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(boardCoords, Input.mousePosition, null, out mousePos);
            var rowEnd = Mathf.FloorToInt(((mousePos.y - _tileHeight * loopBoard.rowCount / 2) / -_tileHeight));
            var colEnd = Mathf.FloorToInt(((mousePos.x + _tileWidth * loopBoard.colCount / 2) / _tileWidth));
            // An unchanged end cell means the rectangle is the same, so the rebuild and highlight
            // work are skipped.
            if (rowEnd == _selectionBox.rowEnd && colEnd == _selectionBox.colEnd) { return; }
            _selectionBox.rowEnd = rowEnd;
            _selectionBox.colEnd = colEnd;

            // The step signs let the loops run from start to end inclusive in either direction.
            // Example: start row 3 and end row 1 give step -1, visiting rows 3, 2, 1 and stopping
            // at 0; equal start and end give one pass.
            var rowMod = _selectionBox.rowStart < _selectionBox.rowEnd ? +1 : -1;
            var colMod = _selectionBox.colStart < _selectionBox.colEnd ? +1 : -1;
            _selectionBox.ClearAll();
            for (var row = _selectionBox.rowStart; row != _selectionBox.rowEnd + rowMod; row += rowMod)
            {
                // Cells outside the grid are skipped, so a drag that begins off the board's edge
                // still selects the part that lies on it.
                if (row < 0 || row >= loopBoard.tiles.GetLength(0)) { continue; }

                for (var col = _selectionBox.colStart; col != _selectionBox.colEnd + colMod; col += colMod)
                {
                    if (col < 0 || col >= loopBoard.tiles.GetLength(1)) { continue; }

                    var tile = loopBoard.tiles[row, col];

                    if (_selectionBox.selectionTiles.Contains(tile)) { continue; }

                    _selectionBox.selectionTiles.Add(tile);
                }
            }

            // An empty range resets the board and all indices to -1, so the next frame searches
            // the boards again from the original press point.
            if (_selectionBox.selectionTiles.Count == 0)
            {
                _selectionBox.board = null;
                _selectionBox.rowStart = -1;
                _selectionBox.colStart = -1;
                _selectionBox.rowEnd = -1;
                _selectionBox.colEnd = -1;
            }
            else
            {
                _selectionBox.AddHighlights();
            }
        }

        /// <summary>
        /// Used at box start; in Multiple mode the existing selection is kept so the new box adds
        /// to it or toggles it.
        /// </summary>
        public void ClearSelection()
        {
            if (_sMode == SelectionMode.Single)
            {
                ClearSelectedObjectsList();
            }
        }

        /// <summary>
        /// While dragging, every GUI pass draws a translucent filled rectangle from the press point
        /// to the cursor, with a 2-pixel border.
        /// </summary>
        void OnGUI()
        {
            if (_selectionBox == null) { return; }
            var rect = SelectionUtils.GetScreenRect(_selectionBox.mousePosStart, Input.mousePosition);
            SelectionUtils.DrawScreenRect(rect, new Color(0.8f, 0.8f, 0.95f, 0.25f));
            SelectionUtils.DrawScreenRectBorder(rect, 2, new Color(0.8f, 0.8f, 0.95f));
        }
    }
}
