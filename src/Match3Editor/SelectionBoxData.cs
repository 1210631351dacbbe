/*
 * Tracks a rectangular drag selection on a board: where the mouse drag began, the row and column
 * bounds, and the tiles inside. The highlight methods preview the box against the toolbox's real
 * selection. AddHighlights inverts each tile, so selected tiles lose their highlight and
 * unselected ones gain it. RemoveHighlights puts each tile back to match its selection state.
 * ClearAll must run RemoveHighlights before ClearTiles because both work on the same list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Editor
{
    public class SelectionBoxData
    {
        public Board board;

        public Vector3 mousePosStart;

        /// <summary>
        /// All four bounds start at -1, meaning not yet set.
        /// </summary>
        public int rowStart = -1;
        public int rowEnd = -1;
        public int colStart = -1;
        public int colEnd = -1;

        public List<Tile> selectionTiles;

        public void ClearAll()
        {
            RemoveHighlights();
            ClearTiles();
        }

        public void ClearTiles()
        {
            selectionTiles.Clear();
        }

        public void RemoveHighlights()
        {
            foreach (Tile bet in selectionTiles)
            {
                if (MonoSingleton<ToolboxAssistant>.Instance.IsTileSelected(bet))
                {
                    MonoSingleton<ToolboxAssistant>.Instance.HighlightTile(bet);
                }
                else
                {
                    Transform tileHighlight = bet.tileGameObject.transform.Find("TileHighlight");
                    if (tileHighlight)
                    {
                        // Unity destroys objects at the end of the frame, so the highlight is
                        // detached first; until then it can no longer be found by name under the
                        // tile.
                        tileHighlight.transform.SetParent(null);
                        Object.Destroy(tileHighlight.gameObject);
                    }
                }
            }
        }

        public void AddHighlights()
        {
            foreach (Tile bet in selectionTiles)
            {
                if (MonoSingleton<ToolboxAssistant>.Instance.IsTileSelected(bet))
                {
                    Transform tileHighlight = bet.tileGameObject.transform.Find("TileHighlight");
                    if (tileHighlight)
                    {
                        tileHighlight.transform.SetParent(null);
                        Object.Destroy(tileHighlight.gameObject);
                    }
                }
                else
                {
                    MonoSingleton<ToolboxAssistant>.Instance.HighlightTile((bet));
                }
            }
        }
    }
}
