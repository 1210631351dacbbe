using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Berry.Utils;
using Host;
using Match3Editor;
using SFB;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Edits a level through the level editor's own assistants, in the editor's scene as the
    /// host's editor start builds it, run by the stand-in's frame loop.
    /// </summary>
    [Collection("Unity stand-in")]
    public class EditorTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "editor-tests-" + Guid.NewGuid().ToString("N"));
        private readonly UndoRedoAssistant undoRedo;
        private readonly ToolboxAssistant toolbox;
        private readonly Match3Editor.Tile[,] tiles;

        public EditorTests()
        {
            Player.Reset();
            Directory.CreateDirectory(folder);
            Player.PersistentDataPath = folder;
            EditorStart.LoadScene();
            undoRedo = MonoSingleton<UndoRedoAssistant>.Instance;
            toolbox = MonoSingleton<ToolboxAssistant>.Instance;
            MonoSingleton<LevelAssistant>.Instance.New();
            Player.RunFrames(3);
            tiles = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel().boards[0].tiles;
        }

        public void Dispose()
        {
            // The editor gives the input back as it goes, so it goes before ControlAssistant.
            UnityEngine.Object.DestroyImmediate(GameObject.Find("Editor"));
            Player.Reset();
            PresetFileBrowser.SavePath = string.Empty;
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ATileAndANetPlacedUndoneAndRedoneAreSavedForTheGamesLevelLoader()
        {
            var level = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel();
            Assert.Equal(new[] { "grid_default", "piece_random_standard" }, Codes(tiles[3, 3]));

            // A hole at row 3, column 3 (the grid layer, locked on a new level, is unlocked
            // first), then a tile there again; a net over the piece at row 5, column 2.
            MonoSingleton<ItemAssistant>.Instance.GetLayerByName(GameType.CharmKing, "grid").SetEditable(true);
            toolbox.ChooseTool(Tool.Eraser);
            Click(tiles[3, 3]);
            Assert.Empty(tiles[3, 3].layers);
            toolbox.SetBrush("grid_default");
            Click(tiles[3, 3]);
            toolbox.SetBrush("cell_net");
            Click(tiles[5, 2]);
            Assert.Equal(new[] { "grid_default" }, Codes(tiles[3, 3]));
            Assert.Equal(new[] { "cell_net", "grid_default", "piece_random_standard" }, Codes(tiles[5, 2]));

            undoRedo.Undo();
            undoRedo.Undo();
            Assert.Equal(new[] { "grid_default", "piece_random_standard" }, Codes(tiles[5, 2]));
            Assert.Empty(tiles[3, 3].layers);
            undoRedo.Redo();
            undoRedo.Redo();
            Assert.Equal(new[] { "grid_default" }, Codes(tiles[3, 3]));
            Assert.Equal(new[] { "cell_net", "grid_default", "piece_random_standard" }, Codes(tiles[5, 2]));
            Player.RunFrames(3);
            Assert.True(tiles[5, 2].GetItemGameObject("cell_top"));

            // Saved where the save panel answers; the editor adds the file extension.
            PresetFileBrowser.SavePath = Path.Combine(folder, "edited");
            MonoSingleton<LevelAssistant>.Instance.Save();
            Player.RunFrames(2);
            var path = Path.Combine(folder, "edited.plist");
            Assert.Equal(path, level.path);
            Assert.False(level.isUnsaved);

            // Read as the game reads a level's file: the board counts rows from the bottom, so
            // row r of the editor is y 7 - r; a plain tile holds a random piece.
            var profile = LevelLayoutParser.ImportFromSource(File.ReadAllText(path), 1);
            Assert.Equal(64, profile.slots.Count);
            Assert.Equal(LevelLayoutParser.SimpleChip, profile.slots[new int2(3, 4)].chip);
            Assert.Equal(-1, profile.slots[new int2(3, 4)].color_id);
            Assert.Equal("Net", profile.slots[new int2(2, 2)].block_top_type);
            Assert.Equal(LevelLayoutParser.SimpleChip, profile.slots[new int2(2, 2)].chip);
            Assert.Single(profile.slots.Values, s => s.block_top_type != string.Empty);

            // An edit after an undo drops the redo.
            toolbox.SetBrush("cell_net");
            Click(tiles[1, 1]);
            undoRedo.Undo();
            toolbox.SetBrush("cell_goo");
            Click(tiles[6, 6]);
            undoRedo.Undo();
            Assert.Equal(new[] { "grid_default", "piece_random_standard" }, Codes(tiles[6, 6]));
            undoRedo.Redo();
            undoRedo.Redo();
            Assert.Equal(new[] { "cell_goo", "grid_default", "piece_random_standard" }, Codes(tiles[6, 6]));
            Assert.Equal(new[] { "grid_default", "piece_random_standard" }, Codes(tiles[1, 1]));
        }

        private static IEnumerable<string> Codes(Match3Editor.Tile tile)
        {
            return tile.layers.Select(l => l.itemCode).OrderBy(code => code).ToArray();
        }

        private static void Click(Match3Editor.Tile tile)
        {
            tile.tileGameObject.GetComponent<TileVisual>().OnPointerDown(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
        }
    }
}
