/*
 * Builds the level editor's scene in code, loads it, can open one level file through the editor's
 * normal Open path, and prints the level it ends up holding as text. Run calls LoadScene first.
 * LoadScene registers CreateScene under the scene name, so loading that name builds every object,
 * and then steps frames until the init has run. CreateScene works through small helpers. Add finds
 * or creates a slash-separated chain of RectTransform children, Prefab makes a parentless object
 * and registers it as a resource, and Dialogue, Buttons, Scroll and DropdownPlus combine the two
 * for recurring shapes. The Content table becomes one registered prefab per item, and the
 * standalone content loader is handed those prefabs.
 */
using System;
using System.IO;
using System.Linq;
using Match3Editor;
using SFB;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The level editor's start (`editor [LEVELFILE]`): Unity's part for the editor's scene. It
    /// builds the scene's objects (the assistants, the UI they find by name, the prefabs and
    /// content they are handed; art is a blank placeholder), loads the scene, runs frames until
    /// EditorAssistant's init has run, opens LEVELFILE through the editor's own Open (the file
    /// browser stand-in answers with it), and prints the board the editor holds.
    /// </summary>
    public static class EditorStart
    {
        /// <summary>
        /// The name serves twice: it keys the scene builder, and it prefixes every prefab's
        /// resource path, so the tile prefab is registered as "Match3Editor/Tile".
        /// </summary>
        const string Scene = "Match3Editor";

        /// <summary>
        /// args[0] is the command word and args[1] the optional level file. The method returns 0
        /// after printing, and 1 only when a given file produced no active level within the limit
        /// of 60 passed to Player.RunUntil.
        /// </summary>
        public static int Run(string[] args)
        {
            // This must come first, because the LevelAssistant singleton read next lives on the
            // Workspace object that CreateScene builds.
            LoadScene();
            var levels = MonoSingleton<LevelAssistant>.Instance;
            // With only the command word nothing is opened, and Print reports whatever
            // GetActiveLevel returns, which is "no level open" when it is null.
            if (args.Length > 1)
            {
                // GetFullPath resolves a relative argument against the current directory, so
                // "levels/a.plist" becomes an absolute path. The preset is what the browser
                // answers when Open asks for a file.
                PresetFileBrowser.OpenPaths = new[] { Path.GetFullPath(args[1]) };
                // Open runs the editor's own dialog-driven path and returns no level, so the
                // result has to be polled for on the next line.
                levels.Open();
                if (!Player.RunUntil(() => levels.GetActiveLevel() != null, 60))
                {
                    Console.WriteLine("editor: could not open " + args[1]);
                    return 1;
                }
                // The tiles draw their items over the next frames.
                Player.RunFrames(3);
            }
            // When a file was given, this line is reached only once GetActiveLevel has returned
            // non-null.
            Print(levels.GetActiveLevel());
            return 0;
        }

        /// <summary>
        /// Loads the editor's scene and runs frames until EditorAssistant's init has run.
        /// </summary>
        public static void LoadScene()
        {
            // Registration has to precede LoadScene, so that loading the name can find the
            // builder.
            Player.RegisterScene(Scene, CreateScene);
            SceneManager.LoadScene(Scene);
            // The scene's Start runs the init; the quick find dialogue sets itself up a frame later.
            Player.RunFrames(2);
        }

        /// <summary>
        /// Writes a header line with the name, move count and spawns, then for each board a header
        /// line and one line per row. The properties cast throws InvalidCastException when the
        /// level's properties are of another type.
        /// </summary>
        static void Print(Match3Editor.Level level)
        {
            if (level == null)
            {
                Console.WriteLine("editor: no level open");
                return;
            }
            var properties = (CharmKingLevelPropertiesData)level.GetProperties();
            // The spawns flatten every group's elements in group order. For example, groups [a, b]
            // and [c] print "spawns a b c".
            Console.WriteLine("Level " + level.name + ": " + properties.moveCount + " moves, spawns " + string.Join(" ", level.spawnGroups.SelectMany(g => g.elements).Select(e => e.name)));
            for (int b = 0; b < level.boards.Count; b++)
            {
                var board = level.boards[b];
                // Each target prints as name and count, joined by ", ". For example, a board with
                // two targets prints "targets x 20, y 5".
                Console.WriteLine("Board " + b + " (" + board.rowCount + "x" + board.colCount + "), targets " + string.Join(", ", board.targets.Select(t => t.name + " " + t.count)) + "; each tile's items, . for no tile:");
                for (int r = 0; r < board.rowCount; r++)
                {
                    // Cells are joined by " | ". A tile with no layers prints ".", and one with
                    // layers joins their item codes with "+", so layers with codes A and B print
                    // "A+B". The loop indexes tiles[r, c] up to rowCount and colCount, so the
                    // array must be at least that large.
                    Console.WriteLine(string.Join(" | ", Enumerable.Range(0, board.colCount).Select(c => board.tiles[r, c].layers.Count == 0 ? "." : string.Join("+", board.tiles[r, c].layers.Select(l => l.itemCode)))));
                }
            }
        }

        /// <summary>
        /// The editor's content: code, layer, layout code in the level file (see the game's
        /// LevelLayoutParser: 1 a random piece, 2 to 8 the standard pieces, 10 a barrel, 20 a net,
        /// 21 goo, 31 a jar), piece type (the standard pieces' index, as in piece_types). The
        /// standard pieces may spawn and be collected as targets.
        /// </summary>
        static readonly (string code, string layer, int exportCode, int pieceType)[] Content = new[]
        {
            ("grid_default", "grid", -1, -1), ("piece_random_standard", "piece", 1, -1), ("piece_barrel", "piece", 10, -1),
            ("cell_jar_1", "cell", 31, -1), ("cell_net", "cell_top", 20, -1), ("cell_goo", "cell_top", 21, -1),
        }.Concat(CharmKingLevel.StandardPieceNames.Select((name, index) => (name, "piece", index + 2, index))).ToArray();

        /// <summary>
        /// The editor's scene, as Unity would load it: the objects under Canvas/UI that the
        /// assistants find by name, and the prefabs and config they are handed.
        /// </summary>
        static void CreateScene()
        {
            // One 4x4 sprite cut from the white texture, pivot centred, is shared by every content
            // description and the spawn button's image.
            var art = Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            // ControlAssistant sits at the scene root, outside the canvas.
            new GameObject("ControlAssistant", typeof(ControlAssistant));
            // Add returns the "UI" child, not the Canvas, so every panel below hangs under
            // Canvas/UI.
            var ui = Add(new GameObject("Canvas", typeof(RectTransform)), "UI");

            // Dialogues: UIAssistant shows one at a time and blocks the level behind them.
            var dialogues = Add(ui, "Dialogues", typeof(Match3Editor.UIAssistant), typeof(Image));
            // Console gets no component of its own; the status assistant receives it and its
            // Content child further down.
            var console = Dialogue(dialogues, "Console");
            var message = Dialogue(dialogues, "Message");
            Add(message, "Head", typeof(Text));
            Add(message, "Body", typeof(Text));
            // Every dialogue is made inactive by Dialogue, and its buttons are children found by
            // name.
            var closeLevel = Dialogue(dialogues, "CloseLevel", typeof(CloseLevelDialogue));
            Buttons(closeLevel, "SaveButton", "DontSaveButton", "CancelButton");
            Add(closeLevel, "Body", typeof(Text));
            var quit = Dialogue(dialogues, "Quit", typeof(QuitDialogue));
            Buttons(quit, "QuitButton", "CancelButton");
            var newBoard = Dialogue(dialogues, "NewBoard");
            Add(newBoard, "RowDropdown", typeof(Dropdown));
            Add(newBoard, "ColDropdown", typeof(Dropdown));
            Buttons(newBoard, "OkButton", "CancelButton");
            var info = Dialogue(dialogues, "Info", typeof(InfoDialogue));
            // InfoDialogue reads its label from a field, so the Text is wired directly rather than
            // being left to be found.
            info.GetComponent<InfoDialogue>().label = Add(info, "Label", typeof(Text)).GetComponent<Text>();
            var quickFind = Dialogue(dialogues, "QuickFind", typeof(QuickFindController));
            Add(quickFind, "Input", typeof(InputField));
            Scroll(quickFind, "Scroll");
            // The line prefab is a parentless, registered object rather than a child of the
            // dialogue, and the controller gets it through linePrefab.
            var line = Prefab("QuickFindLine", typeof(Button), typeof(Image));
            Add(line, "Image", typeof(Image));
            Add(line, "Text", typeof(Text));
            quickFind.GetComponent<QuickFindController>().linePrefab = line;
            var propertiesDialogue = Dialogue(dialogues, "Properties", typeof(CharmKingLevelProperties));
            // Each field becomes a holder with an Input child, such as "MoveCount/Input", because
            // Add creates the intermediate object.
            foreach (var field in new[] { "BackgroundId", "MoveCount", "BCMaximumOnBoard", "BCMinimumOnBoard", "BCMaxTurns", "BCTotal", "QCDailyChallengeWeight", "QCDailyChallengeReward", "QCMaxProgressionReward" })
            {
                Add(propertiesDialogue, field + "/Input", typeof(InputField));
            }
            // The three "PGB/" toggles share one PGB parent, because Add reuses an existing child,
            // and they are named after the exporter's constants.
            foreach (var toggle in new[] { "BarrelConfigActive", "BurriedCrystalActive", "QCIsValidForDaily", "PGB/" + CharmKingImporterExporter.Moves3, "PGB/" + CharmKingImporterExporter.MagicWand, "PGB/" + CharmKingImporterExporter.ArrowVolley })
            {
                Add(propertiesDialogue, toggle, typeof(Toggle));
            }
            // The options are added in order, so easy, medium and hard take dropdown indices 0, 1
            // and 2.
            Add(propertiesDialogue, "QCDifficulty/Dropdown", typeof(Dropdown)).GetComponent<Dropdown>().AddOptions(new[] { "easy", "medium", "hard" }.ToList());

            // The context menu and the inspect panel, found under Canvas/UI/Common.
            var blocker = Prefab("Blocker", typeof(Button), typeof(Image));
            var common = Add(ui, "Common");
            var contextMenu = Add(common, "ContextMenu", typeof(ContextMenuAssistant));
            // The context menu and the inspect panel both start inactive.
            contextMenu.SetActive(false);
            contextMenu.GetComponent<ContextMenuAssistant>().BlockerPrefab = blocker;
            Buttons(contextMenu, "Copy", "Paste", "Inspect");
            // "Paste" already exists from the previous line, so only a Text child is added under
            // that button.
            Add(contextMenu, "Paste/Text", typeof(Text));
            var inspect = Add(common, "InspectPanel", typeof(TileInspector));
            inspect.SetActive(false);
            inspect.GetComponent<TileInspector>().BlockerPrefab = blocker;
            // Creates ItemTooltip with a Text child in one call.
            Add(ui, "ItemTooltip/Text", typeof(Text));

            // The panels of the assistants.
            var status = Add(ui, "Status", typeof(StatusAssistant)).GetComponent<StatusAssistant>();
            // No field is set for this Text, so it can only be reached by its name.
            Add(status.gameObject, "Text", typeof(Text));
            status.levelNameText = Add(status.gameObject, "LevelName", typeof(Text)).GetComponent<Text>();
            status.validIndicator = Add(status.gameObject, "Valid");
            status.invalidIndicator = Add(status.gameObject, "Invalid");
            // The same console object also becomes the editor's messageConsoleDialogue further
            // down.
            status.consoleDialog = console;
            status.consoleContent = Add(console, "Content");
            var tabs = Add(ui, "Tabs", typeof(TabAssistant)).GetComponent<TabAssistant>();
            Buttons(tabs.gameObject, "TabButtonNew");
            tabs.activeTabColor = Color.white;
            tabs.deactiveTabColor = Color.gray;
            var toolbox = Add(ui, "Toolbox", typeof(ToolboxAssistant)).GetComponent<ToolboxAssistant>();
            foreach (var tool in new[] { "Select", "Brush", "Eraser" })
            {
                // Each name must match a Tool member exactly, since Enum.Parse throws
                // ArgumentException for an unknown name.
                Add(toolbox.gameObject, tool, typeof(Image), typeof(Button), typeof(ToolButtonController)).GetComponent<ToolButtonController>().controlTool = (Tool)Enum.Parse(typeof(Tool), tool);
            }
            toolbox.displayPanel = Add(toolbox.gameObject, "Display");
            toolbox.TileHighlight = Prefab("TileHighlight", typeof(Image));
            var items = Add(ui, "Items", typeof(ItemAssistant)).GetComponent<ItemAssistant>();
            // Scroll returns the ScrollRect object, with its content already set to a new Content
            // child.
            items.itemScrollObject = Scroll(items.gameObject, "Scroll");
            items.itemScrollObject.AddComponent<LayoutElement>();
            // One prefab is assigned to both spawn-button fields.
            items.spawnButtonItem = items.spawnButtonRandomPieceItem = Prefab("SpawnButton", typeof(Button), typeof(EditorContentDescription), typeof(ItemTooltipEventHandler));
            Add(items.spawnButtonItem, "Image", typeof(Image)).GetComponent<Image>().sprite = art;
            var spawnGroups = Add(ui, "SpawnGroups", typeof(SpawnGroupAssistant)).GetComponent<SpawnGroupAssistant>();
            Buttons(spawnGroups.gameObject, "AddButton");
            // The spawn group assistant receives four colours: red, green, blue and yellow.
            spawnGroups.colorList = new[] { Color.red, Color.green, Color.blue, Color.yellow }.ToList();
            spawnGroups.spawnGroupIcon = Prefab("SpawnGroupIcon");
            Add(spawnGroups.spawnGroupIcon, "Image", typeof(Image), typeof(Button));
            // The options are random and cycle, at indices 0 and 1.
            Add(spawnGroups.spawnGroupIcon, "Options/TypeDropdown", typeof(Dropdown)).GetComponent<Dropdown>().AddOptions(new[] { "random", "cycle" }.ToList());
            // AddButton sits under Options/Elements, while RemoveButton and EditButton sit at the
            // icon's root.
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
            // Workspace carries the LevelAssistant that Run reads as a singleton.
            var workspace = Add(ui, "Workspace", typeof(LevelAssistant));
            Buttons(workspace, "AddBoardButton");

            // EditorAssistant and the assistants without a panel, with the config, dialogues and
            // prefabs the scene hands them.
            var editorObject = new GameObject("Editor", typeof(EditorAssistant), typeof(UndoRedoAssistant), typeof(CopyPasteAssistant), typeof(MessageAssistant));
            var editor = editorObject.GetComponent<EditorAssistant>();
            // The config is a child of Editor that holds both the GameConfig and the content
            // loader; both are read from it just below.
            editor.charmKingConfig = Add(editorObject, "CharmKingConfig", typeof(GameConfig), typeof(CharmKingStandaloneContentLoader));
            var config = editor.charmKingConfig.GetComponent<GameConfig>();
            config.name = "CharmKing";
            // baseLayer, spawnLayer and pieceLayer each name an entry of this list. Every layer
            // used in Content is listed here too, while "spawn" is used by no content item.
            config.layers = new[] { "grid", "cell", "spawn", "piece", "cell_top" }.ToList();
            config.baseLayer = "grid";
            config.spawnLayer = "spawn";
            config.pieceLayer = "piece";
            config.fileExtension = "plist";
            // Minimum, maximum and default are all 8, so every board is 8x8. The NewBoard
            // dropdowns get no options here.
            config.minRowColCount = config.maxRowColCount = config.defaultRowColCount = 8;
            config.propertiesDialogue = propertiesDialogue;
            // Select is lazy: the prefabs are created only when ToList runs two lines down, once
            // per item, each named by its code.
            var contents = Content.Select(item =>
            {
                var content = Prefab(item.code, typeof(CharmKingEditorContentDescription));
                var description = content.GetComponent<CharmKingEditorContentDescription>();
                description.code = item.code;
                // Only the standard pieces, those with pieceType 0 or more, get a target name, and
                // it equals their code.
                description.targetName = item.pieceType >= 0 ? item.code : null;
                description.layer = item.layer;
                description.exportCode = item.exportCode;
                description.pieceType = item.pieceType;
                // Both flags are true only for standard pieces. For example, piece_barrel has
                // pieceType -1 and gets neither, while the first standard piece gets exportCode 2,
                // pieceType 0, and both flags.
                description.spawn = description.targetCollect = item.pieceType >= 0;
                description.sprite = art;
                return content;
            });
            config.contentLoader = editor.charmKingConfig.GetComponent<CharmKingStandaloneContentLoader>();
            ((CharmKingStandaloneContentLoader)config.contentLoader).contents = contents.ToList();
            editor.closeLevelDialogue = closeLevel;
            editor.quickFindDialogue = quickFind;
            editor.newBoardDialogue = newBoard;
            editor.messageDialogue = message;
            editor.messageConsoleDialogue = console;
            editor.quitDialogue = quit;
            editor.infoDialog = info;
            editor.text = Prefab("Text", typeof(Text));
            // The level prefab's ScrollRect scrolls a Content object under Viewport.
            editor.level = Prefab("Level", typeof(ScrollRect), typeof(LevelPanelController));
            editor.level.GetComponent<ScrollRect>().content = Add(editor.level, "Viewport/Content").GetComponent<RectTransform>();
            editor.board = Prefab("Board", typeof(LayoutElement));
            // The targets panel belongs to the Board prefab, so every board instance carries its
            // own.
            var targets = Add(editor.board, "Targets", typeof(BoardTargetAssistant)).GetComponent<BoardTargetAssistant>();
            Buttons(targets.gameObject, "AddButton");
            targets.BoardTargetIcon = Prefab("BoardTargetIcon");
            DropdownPlus(targets.BoardTargetIcon);
            // The left Add creates TargetMethod, and the right one then reuses it and adds the
            // Label child that becomes captionText.
            Add(targets.BoardTargetIcon, "TargetMethod", typeof(Dropdown)).GetComponent<Dropdown>().captionText = Add(targets.BoardTargetIcon, "TargetMethod/Label", typeof(Text)).GetComponent<Text>();
            Add(targets.BoardTargetIcon, "Count", typeof(InputField));
            Buttons(targets.BoardTargetIcon, "RemoveButton");
            editor.tile = Prefab("Tile", typeof(TileVisual));
            // Tiles are 80 by 80 units.
            editor.tile.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
            editor.tabButton = Prefab("TabButton", typeof(Button), typeof(Image));
            Add(editor.tabButton, "Text", typeof(Text));
            Buttons(editor.tabButton, "CloseButton");
            editor.itemButton = Prefab("ItemButton", typeof(Button), typeof(Image), typeof(ItemTooltipEventHandler));
            editor.itemImage = Prefab("ItemImage", typeof(Image));
            editor.layerLine = Prefab("LayerLine");
            Add(editor.layerLine, "Text", typeof(Text), typeof(Button));
            Add(editor.layerLine, "ToggleEditable", typeof(Toggle));
            // Layers start visible; the editable toggle keeps Toggle's default.
            Add(editor.layerLine, "ToggleVisible", typeof(Toggle)).GetComponent<Toggle>().isOn = true;
        }

        /// <summary>
        /// The object at path under parent (made, with a RectTransform, where missing), with the
        /// components added.
        /// </summary>
        static GameObject Add(GameObject parent, string path, params Type[] components)
        {
            // Each '/'-separated segment is looked up among the current object's direct children
            // and created only when missing. A repeated path therefore returns the same object,
            // and the components are added to it again.
            var current = parent.transform;
            foreach (var name in path.Split('/'))
            {
                var child = current.Find(name);
                if (child == null)
                {
                    child = new GameObject(name, typeof(RectTransform)).transform;
                    // Passing false keeps the new child's local values rather than its world
                    // position.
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

        static GameObject Prefab(string name, params Type[] components)
        {
            // RectTransform is prepended, so every prefab is a UI object. It is registered under
            // "Match3Editor/" plus its name and has no parent.
            var prefab = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
            Player.RegisterResource(Scene + "/" + name, prefab);
            return prefab;
        }

        static GameObject Dialogue(GameObject dialogues, string name, params Type[] components)
        {
            // The dialogue is created or found under dialogues and then deactivated, so it starts
            // hidden.
            var dialogue = Add(dialogues, name, components);
            dialogue.SetActive(false);
            return dialogue;
        }

        static void Buttons(GameObject parent, params string[] paths)
        {
            // Each path becomes an object with a Button, created with any missing parents along
            // the way.
            foreach (var path in paths)
            {
                Add(parent, path, typeof(Button));
            }
        }

        static GameObject Scroll(GameObject parent, string name)
        {
            var scroll = Add(parent, name, typeof(ScrollRect));
            // The ScrollRect's content is a new Content child of the same object.
            scroll.GetComponent<ScrollRect>().content = Add(scroll, "Content").GetComponent<RectTransform>();
            return scroll;
        }

        static void DropdownPlus(GameObject parent)
        {
            // The DropdownPlus gets Image and Text children as its caption image and caption text.
            var dropdown = Add(parent, "DropdownPlus", typeof(DropdownPlus)).GetComponent<DropdownPlus>();
            dropdown.captionImage = Add(dropdown.gameObject, "Image", typeof(Image)).GetComponent<Image>();
            dropdown.captionText = Add(dropdown.gameObject, "Text", typeof(Text)).GetComponent<Text>();
        }
    }
}
