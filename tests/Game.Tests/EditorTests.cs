using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Match3Editor;
using PlistCS;
using SFB;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Edits a level through the level editor's own assistants, in the editor's scene run by the
    /// stand-in's frame loop, and saves it through the file browser stand-in.
    /// </summary>
    [Collection("Unity stand-in")]
    public class EditorTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "editor-tests-" + Guid.NewGuid().ToString("N"));

        public EditorTests()
        {
            Player.Reset();
            Directory.CreateDirectory(folder);
            Player.PersistentDataPath = folder;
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
        public void PlacedTileAndBlockerUndoRedoAndSaveForTheGame()
        {
            Player.RegisterScene("Match3Editor", CreateScene);
            SceneManager.LoadScene("Match3Editor");
            Player.RunFrames(2);
            var levels = MonoSingleton<LevelAssistant>.Instance;
            var toolbox = MonoSingleton<ToolboxAssistant>.Instance;
            var undoRedo = MonoSingleton<UndoRedoAssistant>.Instance;
            levels.New();
            Player.RunFrames(3);
            var level = levels.GetActiveLevel();
            var tiles = level.boards[0].tiles;
            Assert.Equal(new[] { "grid_default", "piece_random_standard" }, Codes(tiles[3, 3]));

            // A hole at row 3, column 3 (the grid layer, locked on a new level, is unlocked
            // first); a tile there again; a net over the piece at row 5, column 2.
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
            Assert.Equal(new[] { "grid_default", "piece_random_standard" }, Codes(tiles[5, 2]));
            undoRedo.Undo();
            Assert.Empty(tiles[3, 3].layers);
            undoRedo.Redo();
            undoRedo.Redo();
            Assert.Equal(new[] { "grid_default" }, Codes(tiles[3, 3]));
            Assert.Equal(new[] { "cell_net", "grid_default", "piece_random_standard" }, Codes(tiles[5, 2]));
            undoRedo.Redo();
            Assert.Equal(new[] { "cell_net", "grid_default", "piece_random_standard" }, Codes(tiles[5, 2]));
            Player.RunFrames(3);
            Assert.True(tiles[5, 2].GetItemGameObject("cell_top"));
            Assert.True(level.isUnsaved);

            // Saved where the save panel answers; the editor adds the file extension.
            PresetFileBrowser.SavePath = Path.Combine(folder, "edited");
            levels.Save();
            Player.RunFrames(2);
            var path = Path.Combine(folder, "edited.plist");
            Assert.Equal(path, level.path);
            Assert.False(level.isUnsaved);

            // The layout the game reads (LevelLayoutParser: 1 a tile with a random piece, 0 no
            // tile, 20 a net as the cell code). The game's loader is not in the build yet, so the
            // level is read back with the editor's own import.
            var layout = ((List<object>)((Dictionary<string, object>)Plist.readPlist(path))["layout_map"]).Cast<string>().ToList();
            Assert.Equal("1", layout[3].Split(',')[3]);
            Assert.Equal("1_20", layout[5].Split(',')[2]);
            Assert.StartsWith("3001,", layout[0]);
            var read = FileIO.Read(path);
            var readTiles = read.boards[0].tiles;
            foreach (var tile in tiles)
            {
                // A random piece is the file's plain tile, so it reads back as a tile without a piece.
                Assert.Equal(Codes(tile).Where(code => code != "piece_random_standard"), Codes(readTiles[tile.row, tile.col]));
            }
            Assert.Equal(level.spawnGroups[0].elements.Select(e => e.name), read.spawnGroups[0].elements.Select(e => e.name));
            Assert.Equal(new[] { "piece_bean 50" }, read.boards[0].targets.Select(t => t.name + " " + t.count));
        }

        private static IEnumerable<string> Codes(Match3Editor.Tile tile)
        {
            return tile.layers.Select(l => l.itemCode).OrderBy(code => code).ToArray();
        }

        private static void Click(Match3Editor.Tile tile)
        {
            tile.tileGameObject.GetComponent<TileVisual>().OnPointerDown(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
        }

        /// <summary>
        /// The editor's scene as far as this test goes through it: the assistants, the UI they find
        /// by name, the prefabs they are handed, and a few content items with the codes of the
        /// game's level files.
        /// </summary>
        private static void CreateScene()
        {
            var art = Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            new GameObject("ControlAssistant", typeof(ControlAssistant));
            var ui = Add(new GameObject("Canvas", typeof(RectTransform)), "UI");
            Add(ui, "Dialogues", typeof(Match3Editor.UIAssistant), typeof(Image));
            var quickFind = Add(ui, "Dialogues/QuickFind", typeof(QuickFindController));
            quickFind.SetActive(false);
            Add(quickFind, "Input", typeof(InputField));
            Scroll(quickFind, "Scroll");
            var line = Prefab("QuickFindLine", typeof(Button), typeof(Image));
            Add(line, "Image", typeof(Image));
            Add(line, "Text", typeof(Text));
            quickFind.GetComponent<QuickFindController>().linePrefab = line;
            var contextMenu = Add(ui, "Common/ContextMenu", typeof(ContextMenuAssistant));
            contextMenu.SetActive(false);
            contextMenu.GetComponent<ContextMenuAssistant>().BlockerPrefab = Prefab("Blocker", typeof(Button));
            Buttons(contextMenu, "Copy", "Paste", "Inspect");
            Add(contextMenu, "Paste/Text", typeof(Text));

            var status = Add(ui, "Status", typeof(StatusAssistant)).GetComponent<StatusAssistant>();
            Add(status.gameObject, "Text", typeof(Text));
            status.levelNameText = Add(status.gameObject, "LevelName", typeof(Text)).GetComponent<Text>();
            status.validIndicator = Add(status.gameObject, "Valid");
            status.invalidIndicator = Add(status.gameObject, "Invalid");
            status.consoleContent = Add(status.gameObject, "Console");
            Add(ui, "Tabs", typeof(TabAssistant));
            var toolbox = Add(ui, "Toolbox", typeof(ToolboxAssistant)).GetComponent<ToolboxAssistant>();
            Add(toolbox.gameObject, "Select", typeof(Image));
            Add(toolbox.gameObject, "Brush", typeof(Image));
            Add(toolbox.gameObject, "Eraser", typeof(Image));
            toolbox.displayPanel = Add(toolbox.gameObject, "Display");
            var items = Add(ui, "Items", typeof(ItemAssistant)).GetComponent<ItemAssistant>();
            items.itemScrollObject = Scroll(items.gameObject, "Scroll");
            items.itemScrollObject.AddComponent<LayoutElement>();
            items.spawnButtonItem = items.spawnButtonRandomPieceItem = Prefab("SpawnButton", typeof(Button), typeof(EditorContentDescription), typeof(ItemTooltipEventHandler));
            Add(items.spawnButtonItem, "Image", typeof(Image));
            var spawnGroups = Add(ui, "SpawnGroups", typeof(SpawnGroupAssistant)).GetComponent<SpawnGroupAssistant>();
            Buttons(spawnGroups.gameObject, "AddButton");
            spawnGroups.colorList = new List<Color> { Color.red };
            spawnGroups.spawnGroupIcon = Prefab("SpawnGroupIcon");
            Add(spawnGroups.spawnGroupIcon, "Image", typeof(Image), typeof(Button));
            Add(spawnGroups.spawnGroupIcon, "Options/TypeDropdown", typeof(Dropdown));
            Buttons(spawnGroups.spawnGroupIcon, "Options/Elements/AddButton", "RemoveButton", "EditButton");
            spawnGroups.spawnGroupElementIcon = Prefab("SpawnGroupElementIcon");
            DropdownPlus(spawnGroups.spawnGroupElementIcon);
            foreach (var input in new[] { "WeightInput", "MinOnBoardInput", "MaxOnBoardInput", "TotalInput", "MoveIntervalInput", "MaxMovesInput" })
            {
                Add(spawnGroups.spawnGroupElementIcon, "Options/" + input, typeof(InputField));
            }
            Buttons(spawnGroups.spawnGroupElementIcon, "RemoveButton", "EditButton");
            var runOnDevice = Add(ui, "RunOnDevice", typeof(RunOnDeviceAssistant));
            Add(runOnDevice, "Devices", typeof(Dropdown));
            Buttons(runOnDevice, "Run");
            Buttons(Add(ui, "Workspace", typeof(LevelAssistant)), "AddBoardButton");

            var editorObject = new GameObject("Editor", typeof(EditorAssistant), typeof(UndoRedoAssistant), typeof(CopyPasteAssistant), typeof(MessageAssistant));
            var editor = editorObject.GetComponent<EditorAssistant>();
            editor.quickFindDialogue = quickFind;
            editor.charmKingConfig = Add(editorObject, "CharmKingConfig", typeof(GameConfig), typeof(CharmKingStandaloneContentLoader));
            var config = editor.charmKingConfig.GetComponent<GameConfig>();
            config.layers = new List<string> { "grid", "cell", "spawn", "piece", "cell_top" };
            config.baseLayer = "grid";
            config.spawnLayer = "spawn";
            config.pieceLayer = "piece";
            config.fileExtension = "plist";
            config.minRowColCount = config.maxRowColCount = config.defaultRowColCount = 8;
            config.contentLoader = editor.charmKingConfig.GetComponent<CharmKingStandaloneContentLoader>();
            var content = new[] { ("grid_default", "grid", -1, -1), ("piece_random_standard", "piece", 1, -1), ("cell_net", "cell_top", 20, -1) }
                .Concat(CharmKingLevel.StandardPieceNames.Select((name, index) => (name, "piece", index + 2, index)));
            ((CharmKingStandaloneContentLoader)config.contentLoader).contents = content.Select(item =>
            {
                var description = Prefab(item.Item1, typeof(CharmKingEditorContentDescription)).GetComponent<CharmKingEditorContentDescription>();
                description.code = item.Item1;
                description.layer = item.Item2;
                description.exportCode = item.Item3;
                description.pieceType = item.Item4;
                description.spawn = description.targetCollect = item.Item4 >= 0;
                description.targetName = item.Item4 >= 0 ? item.Item1 : null;
                description.sprite = art;
                return description.gameObject;
            }).ToList();
            editor.text = Prefab("Text", typeof(Text));
            editor.level = Prefab("Level", typeof(ScrollRect), typeof(LevelPanelController));
            editor.level.GetComponent<ScrollRect>().content = Add(editor.level, "Viewport/Content").GetComponent<RectTransform>();
            editor.board = Prefab("Board", typeof(LayoutElement));
            var targets = Add(editor.board, "Targets", typeof(BoardTargetAssistant)).GetComponent<BoardTargetAssistant>();
            Buttons(targets.gameObject, "AddButton");
            targets.BoardTargetIcon = Prefab("BoardTargetIcon");
            DropdownPlus(targets.BoardTargetIcon);
            Add(targets.BoardTargetIcon, "TargetMethod", typeof(Dropdown)).GetComponent<Dropdown>().captionText = Add(targets.BoardTargetIcon, "TargetMethod/Label", typeof(Text)).GetComponent<Text>();
            Add(targets.BoardTargetIcon, "Count", typeof(InputField));
            Buttons(targets.BoardTargetIcon, "RemoveButton");
            editor.tile = Prefab("Tile", typeof(TileVisual));
            editor.tabButton = Prefab("TabButton", typeof(Button), typeof(Image));
            Add(editor.tabButton, "Text", typeof(Text));
            Buttons(editor.tabButton, "CloseButton");
            editor.itemButton = Prefab("ItemButton", typeof(Button), typeof(ItemTooltipEventHandler));
            editor.itemImage = Prefab("ItemImage", typeof(Image));
            editor.layerLine = Prefab("LayerLine");
            Add(editor.layerLine, "Text", typeof(Text), typeof(Button));
            Add(editor.layerLine, "ToggleEditable", typeof(Toggle));
            Add(editor.layerLine, "ToggleVisible", typeof(Toggle)).GetComponent<Toggle>().isOn = true;
        }

        private static GameObject Add(GameObject parent, string path, params Type[] components)
        {
            var current = parent.transform;
            foreach (var name in path.Split('/'))
            {
                var child = current.Find(name);
                if (child == null)
                {
                    child = new GameObject(name, typeof(RectTransform)).transform;
                    child.SetParent(current, false);
                }
                current = child;
            }
            foreach (var component in components)
            {
                current.gameObject.AddComponent(component);
            }
            return current.gameObject;
        }

        private static GameObject Prefab(string name, params Type[] components)
        {
            var prefab = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
            Player.RegisterResource("Match3Editor/" + name, prefab);
            return prefab;
        }

        private static void Buttons(GameObject parent, params string[] paths)
        {
            foreach (var path in paths)
            {
                Add(parent, path, typeof(Button));
            }
        }

        private static GameObject Scroll(GameObject parent, string name)
        {
            var scroll = Add(parent, name, typeof(ScrollRect));
            scroll.GetComponent<ScrollRect>().content = Add(scroll, "Content").GetComponent<RectTransform>();
            return scroll;
        }

        private static void DropdownPlus(GameObject parent)
        {
            var dropdown = Add(parent, "DropdownPlus", typeof(DropdownPlus)).GetComponent<DropdownPlus>();
            dropdown.captionImage = Add(dropdown.gameObject, "Image", typeof(Image)).GetComponent<Image>();
            dropdown.captionText = Add(dropdown.gameObject, "Text", typeof(Text)).GetComponent<Text>();
        }
    }
}
