/*
 * Manages the editor's open levels: creating, opening, saving and closing them, and choosing which
 * one is current. The active level is not stored in a field. GetActiveLevel finds the first level
 * whose container GameObject is active, and SwitchLevel sets this by activating only the chosen
 * container and then refreshing the other editor singletons (items, spawn groups, tabs, undo/redo,
 * toolbox, status). File and close actions run as coroutines so that file panels and confirmation
 * dialogues can wait across frames. Keyboard shortcuts in Update start them, and a one-second loop
 * keeps the active tab's unsaved marker current.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using SFB;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Match3Editor
{
    public class LevelAssistant : MonoSingleton<LevelAssistant>
    {
        #region Properties
        /// <summary>
        /// Every open level. Each entry owns a container GameObject parented under this object, and
        /// the list order decides which level becomes active after a close.
        /// </summary>
        public List<Level> levels = new List<Level>();
        #endregion

        #region Fields

        /// <summary>
        /// Directory of the most recent successful open or save. It is only replaced by
        /// UpdateLastWorkspaceDirectory.
        /// </summary>
        string lastWorkspaceDirectory = "";
        #endregion

        public LevelAssistant() { }

        #region Unity Functions

        private void Start()
        {
            // The file name is appended directly to persistentDataPath. When nothing exists at
            // that path, UpdateEditorConfigFile is called before the indicator loop starts.
            string editorConfigFilePath = Application.persistentDataPath + "EditorConfig.json";
            if (!System.IO.File.Exists(editorConfigFilePath))
            {
                UpdateEditorConfigFile();
            }

            // Starts the endless polling loop that recomputes the active level's unsaved flag. It
            // runs until this component's coroutines stop.
            StartCoroutine(RefreshUnsavedLevelIndicator());
        }

        private void Update()
        {
            // Shortcuts fire only while either Control key is held. GetKeyDown makes each one fire
            // once per press rather than on every frame the key is down.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                // Ctrl+Shift+S is tested first so that it triggers SaveAs alone. The else branch
                // keeps a plain Save from also running on the same press.
                if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.S))
                {
                    SaveAs();
                }
                else
                {
                    if (Input.GetKeyDown(KeyCode.S)) Save();
                }

                if (Input.GetKeyDown(KeyCode.N)) New();
                if (Input.GetKeyDown(KeyCode.O)) Open();
                if (Input.GetKeyDown(KeyCode.W)) CloseActiveLevel();
                if (Input.GetKeyDown(KeyCode.F)) ShowQuickFindDialogue();
                if (Input.GetKeyDown(KeyCode.G)) OpenCloseLevelPropertiesDialogue();
                if (Input.GetKeyDown(KeyCode.R)) MonoSingleton<RunOnDeviceAssistant>.Instance.Run();

                if (Input.GetKeyDown(KeyCode.LeftArrow)) MonoSingleton<TabAssistant>.Instance.SwitchTab(-1);
                if (Input.GetKeyDown(KeyCode.RightArrow)) MonoSingleton<TabAssistant>.Instance.SwitchTab(1);

                // Undo and redo answer only to the left Control key, unlike the other shortcuts. Y
                // or Shift+Z redoes, and the else-if keeps a Shift+Z press from also undoing.
                if (Input.GetKey(KeyCode.LeftControl))
                {
                    if (Input.GetKeyDown(KeyCode.Y) || (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Z)))
                    {
                        MonoSingleton<UndoRedoAssistant>.Instance.Redo();
                    }
                    else if (Input.GetKeyDown(KeyCode.Z))
                    {
                        MonoSingleton<UndoRedoAssistant>.Instance.Undo();
                    }
                }

            }
        }

        #endregion


        #region LevelAssistant Methods

        public void New()
        {
            StartCoroutine(NewRoutine());
        }
        /// <summary>
        /// Builds a new CharmKing level with one 8 by 8 board. The level is added to levels and
        /// given a tab before SwitchLevel, because SwitchLevel walks levels to activate containers
        /// and refreshes the tab. The standard layout and the spawn group refresh then run against
        /// the now active level. The base layer of its type is set non-editable, and the boards are
        /// updated last.
        /// </summary>
        private IEnumerator NewRoutine()
        {
            GameType gameType = GameType.CharmKing;

            var newLevel = new CharmKingLevel();

            newLevel.container = Instantiate(MonoSingleton<EditorAssistant>.Instance.level);
            newLevel.container.transform.SetParent(gameObject.transform, false);
            newLevel.container.name = newLevel.name;
            newLevel.type = gameType;
            newLevel.CreateBoard(8, 8);

            levels.Add(newLevel);
            MonoSingleton<TabAssistant>.Instance.OpenTab(newLevel);
            
            SwitchLevel(newLevel);
            newLevel.CreateStandartLayout();
            
            MonoSingleton<SpawnGroupAssistant>.Instance.Refresh(newLevel);
            MonoSingleton<ItemAssistant>.Instance.GetLayerByName(newLevel.type, newLevel.config.baseLayer)
                .SetEditable(false);

            newLevel.UpdateBoards();
            yield return null;
        }
        public void Open()
        {
            StartCoroutine(OpenRoutine());
        }
        /// <summary>
        /// Uses a multi-select file panel, and each chosen path is read and either loaded as a new
        /// tab or focused if already open. A failed read (null) or an already open path ends the
        /// whole routine, so files selected after it are not processed.
        /// </summary>
        private IEnumerator OpenRoutine()
        {
            MonoSingleton<UIAssistant>.Instance.OnClickOutside();
            var extensions = MonoSingleton<EditorAssistant>.Instance.GetReadFileExtensions();
            var paths = StandaloneFileBrowser.OpenFilePanel("Open Level", GetLastWorkspacePath(), extensions, true);

            foreach (var p in paths)
            {
                string path = FixPath(p);

                // Lets one frame pass before each file is read.
                yield return null;

                Level level = FileIO.Read(path);
                if (level == null) yield break;

                // Duplicates are found by comparing the path stored in the freshly read level with
                // each open level's path. On a match the new copy is dropped and the open one is
                // shown instead.
                foreach (var l in levels)
                {
                    if (level.path == l.path)
                    {
                        SwitchLevel(l);
                        yield break;
                    }
                }

                level.container = Instantiate(MonoSingleton<EditorAssistant>.Instance.level);
                level.container.transform.SetParent(gameObject.transform, false);
                level.container.name = level.name;
                levels.Add(level);
                MonoSingleton<SpawnGroupAssistant>.Instance.UpdateColorIndexes(level);
                MonoSingleton<TabAssistant>.Instance.OpenTab(level);
                SwitchLevel(level);
                level.UpdateBoards();
                MonoSingleton<ItemAssistant>.Instance.GetLayerByName(level.type, level.config.baseLayer)
                    .SetEditable(false);
                yield return null;

                MonoSingleton<StatusAssistant>.Instance.SetStatus("Opened: " + path, MessageT.Info);
                // Remembers this file's directory for later file panels.
                UpdateLastWorkspaceDirectory(path);

                yield return null;
            }
        }
        public void Save()
        {
            StartCoroutine(SaveRoutine(false));
        }
        /// <summary>
        /// Saves only the active level. A level with no lastSaveDataStr, or any Save As, goes
        /// through the save panel to choose a path. Otherwise it writes straight to level.path.
        /// CloseLevelRoutine checks lastSaveDataStr after calling this routine to learn whether a
        /// first save happened.
        /// </summary>
        private IEnumerator SaveRoutine(bool saveAs)
        {
            Level level = GetActiveLevel();
            
            if (level != null)
            {
                if (string.IsNullOrEmpty(level.lastSaveDataStr) || saveAs)
                {
                    var extensions = MonoSingleton<EditorAssistant>.Instance.GetWriteFileExtensions(level.type);
                    string filePath =
                        StandaloneFileBrowser.SaveFilePanel("Save Level", GetLastWorkspacePath(), level.name, extensions);

                    // Cancelling the panel yields an empty path and ends the save with the level
                    // untouched.
                    if (string.IsNullOrEmpty(filePath)) yield break;
                    var extension = FileIO.GetExtensionWithoutDot(filePath);
                    // When no extension was typed, the type's configured one is appended. With a
                    // configured extension of lvl, a chosen path ending in level1 becomes
                    // level1.lvl.
                    if (string.IsNullOrEmpty(extension))
                    {
                        extension = level.config.fileExtension;
                        filePath = filePath + "." + extension;
                    }

                    level.path = filePath;
                    // The container and the tab are refreshed with the level's name after its path
                    // has changed.
                    level.container.name = level.name;

                    MonoSingleton<TabAssistant>.Instance.Refresh(level);
                    UpdateLastWorkspaceDirectory(filePath);
                }

                // FileIO.Write returns the written data. A null or empty result counts as a failed
                // write, and it leaves lastSaveDataStr and the unsaved flag as they were.
                string saveDataStr = FileIO.Write(level, level.path);

                if (!string.IsNullOrEmpty(saveDataStr))
                {
                    level.lastSaveDataStr = saveDataStr;
                    MonoSingleton<StatusAssistant>.Instance.SetStatus("Saved: " + level.path, MessageT.Info);
                    MonoSingleton<StatusAssistant>.Instance.Refresh();

                    level.isUnsaved = false;
                    MonoSingleton<TabAssistant>.Instance.Refresh(level);
                }
            }
            yield return null;
        }

        public void SaveAs()
        {
            StartCoroutine(SaveRoutine(true));
        }

        /// <summary>
        /// Returns the first level whose container is active, or null when none is, as when levels
        /// is empty.
        /// </summary>
        public Level GetActiveLevel()
        {
            foreach (var level in levels)
            {
                if (level.container.gameObject.activeSelf) return level;
            }
            return null;
        }

        public void CloseActiveLevel()
        {
            var activeLevel = GetActiveLevel();
            if (activeLevel == null) return;
            CloseLevel(activeLevel);
        }
        public void CloseLevel(Level level)
        {
            StartCoroutine(CloseLevelRoutine(level));
        }
        /// <summary>
        /// Closes one level, asking first when it has unsaved changes. Cancel keeps it open. Save
        /// makes it active temporarily, because SaveRoutine only saves the active level. It then
        /// restores the previously active level if that one is still open, and it aborts the close
        /// when no lastSaveDataStr exists afterwards, e.g. when the panel was cancelled for a
        /// never-saved level. The tab and container are then removed and, if it was active, the
        /// level before it takes over.
        /// </summary>
        public IEnumerator CloseLevelRoutine(Level level)
        {
            MonoSingleton<ToolboxAssistant>.Instance.ClearSelectedObjectsList();
            if (level.isUnsaved)
            {
                GameObject closeLevelDialogue = MonoSingleton<EditorAssistant>.Instance.closeLevelDialogue;
                MonoSingleton<UIAssistant>.Instance.OpenDialogue(closeLevelDialogue);
                var closeLevelScript = closeLevelDialogue.GetComponent<CloseLevelDialogue>();
                {
                    // Waits until the dialogue routine finishes. Its state field then holds the
                    // user's choice.
                    yield return StartCoroutine(closeLevelScript.RunRoutine(level.name));
                }

                // The dialogue may already have closed itself, so it is only closed here if it is
                // still showing.
                if (closeLevelDialogue.activeInHierarchy)
                    MonoSingleton<UIAssistant>.Instance.CloseDialogue(closeLevelDialogue);

                switch (closeLevelScript.state)
                {
                    case CloseLevelDialogue.State.Cancel:
                        yield break;
                    case CloseLevelDialogue.State.Save:
                        var previousActiveLevel = GetActiveLevel();
                        if (previousActiveLevel != level) SwitchLevel(level);
                        yield return StartCoroutine(SaveRoutine(false));
                        if (previousActiveLevel != null && previousActiveLevel != level && levels.Contains(previousActiveLevel))
                            SwitchLevel(previousActiveLevel);
                        if (string.IsNullOrEmpty(level.lastSaveDataStr))
                            yield break;
                        break;
                    case CloseLevelDialogue.State.DontSave:
                        break;
                    default:
                        break;
                }
            }

            // This must be read before the container is destroyed and removed, because
            // GetActiveLevel depends on container activity.
            bool isActiveLevelClosed = level == GetActiveLevel();
            if (isActiveLevelClosed)
            {
                // Clears the item, quick-find and spawn-group panels so they stop showing the
                // level being closed.
                MonoSingleton<ItemAssistant>.Instance.Refresh(null);
                MonoSingleton<QuickFindController>.Instance.Refresh(GameType.None);
                MonoSingleton<SpawnGroupAssistant>.Instance.Refresh(null);
            }

            // The index is taken before removal so the neighbouring level can be found afterwards.
            int closingLevelIndex = levels.IndexOf(level);
            MonoSingleton<TabAssistant>.Instance.CloseTab(level);

            Destroy(level.container);
            levels.Remove(level);

            if (isActiveLevelClosed)
            {
                if (levels.Count > 0)
                {
                    // Picks the level before the closed one, clamped at 0. Closing C at index 2 of
                    // [A,B,C] leaves [A,B] and activates B at index 1. Closing A at index 0 leaves
                    // [B,C] and activates B at index 0.
                    int newActiveLevelIndex = Mathf.Clamp(closingLevelIndex - 1, 0, int.MaxValue); // go to prev tab
                    SwitchLevel(levels[newActiveLevelIndex]);
                }
                else
                {
                    // With no levels left, the add-board button is hidden.
                    UpdateWorkspaceElements(null);
                }
            }
            yield break;
        }

        public bool IsThereAnyUnsavedLevel()
        {
            foreach (var level in levels)
            {
                if (level.isUnsaved) return true;
            }
            return false;
        }

        /// <summary>
        /// Activating only this level's container is what makes it the active level. Every
        /// dependent singleton is refreshed after that. The level must not be null, and a level
        /// missing from levels would leave every listed container inactive.
        /// </summary>
        public void SwitchLevel(Level level)
        {
            MonoSingleton<ToolboxAssistant>.Instance.ClearSelectedObjectsList();
            foreach (var l in levels)
            {
                l.container.SetActive(l == level);
            }
            level.RefreshLayers();
            MonoSingleton<RunOnDeviceAssistant>.Instance.Refresh(level);
            MonoSingleton<ItemAssistant>.Instance.Refresh(level);

            // Restores the system cursor, dropping any custom cursor set earlier.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

            MonoSingleton<QuickFindController>.Instance.Refresh(level.type);
            MonoSingleton<SpawnGroupAssistant>.Instance.Refresh(level);
            // Points undo/redo at this level's own log.
            UpdateUndoRedoAsistant(level);
            MonoSingleton<TabAssistant>.Instance.Refresh(level);
            MonoSingleton<ToolboxAssistant>.Instance.ClearBrush();
            MonoSingleton<StatusAssistant>.Instance.Refresh();

            UpdateWorkspaceElements(level);
        }

        /// <summary>
        /// Closes every level one after another, and each close waits for its own unsaved-changes
        /// dialogue. A copy is iterated because CloseLevelRoutine removes entries from levels. The
        /// active level is moved to the end so it stays shown while background levels close. A
        /// cancelled dialogue leaves that level open, and the loop moves on to the next one.
        /// </summary>
        public IEnumerator CloseAllLevels()
        {
            if (levels.Count == 0) yield break;
            var activeLevel = GetActiveLevel();
            List<Level> allLevels = new List<Level>(levels);
            allLevels.Remove(activeLevel);
            allLevels.Add(activeLevel);
            foreach (var level in allLevels)
            {
                yield return StartCoroutine(CloseLevelRoutine(level));
            }
        }
        /// <summary>
        /// Polls once a second. Only the active level's flag is recomputed, so background tabs keep
        /// their last marker until they become active again.
        /// </summary>
        private IEnumerator RefreshUnsavedLevelIndicator()
        {
            while (true)
            {
                var activeLevel = GetActiveLevel();
                if (activeLevel != null)
                {
                    activeLevel.RefreshIsUnsaved();
                    MonoSingleton<TabAssistant>.Instance.Refresh(activeLevel);
                }
                yield return new WaitForSeconds(1);
            }
        }
        /// <summary>
        /// Toggles the active level type's properties dialogue. It does nothing when no level is
        /// open.
        /// </summary>
        public void OpenCloseLevelPropertiesDialogue()
        {
            var level = GetActiveLevel();
            if (level == null)
                return;

            var dialogue = level.config.propertiesDialogue;
            if (dialogue.activeInHierarchy)
            {
                MonoSingleton<UIAssistant>.Instance.CloseDialogue(dialogue);
            }
            else
            {
                MonoSingleton<UIAssistant>.Instance.OpenDialogue(dialogue);
            }
        }
        /// <summary>
        /// Gives the undo/redo singleton this level's log, so undo and redo act on that level only.
        /// </summary>
        public void UpdateUndoRedoAsistant(Level level)
        {
            MonoSingleton<UndoRedoAssistant>.main.LogData = level.logData;
        }
        public void ShowQuickFindDialogue()
        {
            var level = GetActiveLevel();
            if (level == null)
                return;

            MonoSingleton<UIAssistant>.Instance.OpenDialogue(MonoSingleton<EditorAssistant>.Instance.quickFindDialogue);
        }
        /// <summary>
        /// The add-board button shows only when a level is given and its config supports multiple
        /// boards.
        /// </summary>
        public void UpdateWorkspaceElements(Level level)
        {
            if (level == null)
            {
                transform.Find("AddBoardButton").gameObject.SetActive(false);
                return;
            }
            var config = level.config;
            transform.Find("AddBoardButton").gameObject.SetActive(config.supportMultiBoard);
        }

        public void AddBoard()
        {
            StartCoroutine(AddBoardToLevel());
        }
        /// <summary>
        /// Asks for row and column counts in the new-board dialogue, then adds a board of that size
        /// to the active level. The dropdown options run from the CharmKing config's minimum to its
        /// maximum, inclusive. With min 5 and max 9 the options are 5 to 9, and a default of 8 sits
        /// at index 3. If the dialogue is already open, the routine ends at once.
        /// </summary>
        private IEnumerator AddBoardToLevel()
        {
            GameObject dialogue = MonoSingleton<EditorAssistant>.Instance.newBoardDialogue;
            var gameType = GameType.CharmKing;
            int defaultRowColCount = MonoSingleton<EditorAssistant>.Instance.GetConfig(gameType).defaultRowColCount;

            int rowCount = defaultRowColCount;
            int colCount = defaultRowColCount;

            if (dialogue && !dialogue.activeInHierarchy)
            {
                Dropdown rowDropdown = dialogue.transform.Find("RowDropdown").GetComponent<Dropdown>();
                Dropdown colDropdown = dialogue.transform.Find("ColDropdown").GetComponent<Dropdown>();
                rowDropdown.options.Clear();
                colDropdown.options.Clear();

                List<int> valueList = new List<int>();
                int minRowColCount = MonoSingleton<EditorAssistant>.Instance.GetConfig(GameType.CharmKing).minRowColCount;
                int maxRowColCount = MonoSingleton<EditorAssistant>.Instance.GetConfig(GameType.CharmKing).maxRowColCount;

                rowDropdown.options.Clear();
                colDropdown.options.Clear();
                valueList.Clear();
                for (int i = minRowColCount; i <= maxRowColCount; i++)
                {
                    valueList.Add(i);
                }

                foreach (int value in valueList)
                {
                    rowDropdown.options.Add(new Dropdown.OptionData(value.ToString()));
                    colDropdown.options.Add(new Dropdown.OptionData(value.ToString()));
                }

                int defaultOptionIndex = valueList.IndexOf(defaultRowColCount);
                rowDropdown.value = defaultOptionIndex;
                colDropdown.value = defaultOptionIndex;

                // A single option leaves nothing to choose, so both dropdowns are disabled.
                rowDropdown.interactable = valueList.Count > 1;
                colDropdown.interactable = valueList.Count > 1;

                // The delegates write into the local rowCount and colCount, which are read after
                // the wait.
                rowDropdown.onValueChanged.AddListener(delegate (int index) {
                    rowCount = valueList[index];
                });

                colDropdown.onValueChanged.AddListener(delegate (int index) {
                    colCount = valueList[index];
                });
                
                MonoSingleton<UIAssistant>.Instance.OpenDialogue(dialogue);
                
                // Holds 0 while waiting, 1 for OK (button or Enter), and -1 for Cancel or for the
                // dialogue being closed elsewhere.
                int waiting = 0;

                Button okButton = dialogue.transform.Find("OkButton").GetComponent<Button>();
                okButton.onClick.AddListener(delegate() { waiting = 1; });

                Button cancelButton = dialogue.transform.Find("CancelButton").GetComponent<Button>();
                cancelButton.onClick.AddListener(delegate() { waiting = -1; });

                yield return null;

                while (waiting == 0)
                {
                    if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                    {
                        waiting = 1;
                        break;
                    }

                    // A dialogue closed by any other means counts as a cancel.
                    if (!dialogue.activeInHierarchy)
                    {
                        waiting = -1;
                        break;
                    }
                    yield return null;
                }

                // All handlers are removed so that the next call does not stack a second set on
                // the same dialogue.
                rowDropdown.onValueChanged.RemoveAllListeners();
                colDropdown.onValueChanged.RemoveAllListeners();
                okButton.onClick.RemoveAllListeners();
                cancelButton.onClick.RemoveAllListeners();

                if (dialogue.activeInHierarchy)
                    MonoSingleton<UIAssistant>.Instance.CloseDialogue(dialogue);

                if (waiting == -1) yield break;
                yield return null;
            }
            else
            {
                yield break;
            }

            // The active level is looked up after the dialogue, so the board goes to whichever
            // level is active at that point.
            var level = GetActiveLevel();
            level.container.GetComponent<LevelPanelController>().AddBoardToLevel(rowCount, colCount);

            yield return null;
        }
        /// <summary>
        /// A path with no directory part leaves the stored directory unchanged. The config update
        /// is called in either case.
        /// </summary>
        void UpdateLastWorkspaceDirectory(string lastActionPath)
        {
            var dirPath = System.IO.Path.GetDirectoryName(lastActionPath);
            if (!string.IsNullOrEmpty(dirPath))
                lastWorkspaceDirectory = dirPath;

            UpdateEditorConfigFile();
        }
        public void UpdateEditorConfigFile()
        {
        }
        /// <summary>
        /// Reads the JSON editor config from persistentDataPath and deserializes it.
        /// File.ReadAllText throws if the file is missing.
        /// </summary>
        private static EditorConfigData GetEditorConfigData()
        {
            string editorConfigFilePath = Application.persistentDataPath + "EditorConfig" + ".json";
            string editorConfig = System.IO.File.ReadAllText(editorConfigFilePath);
            return JsonConvert.DeserializeObject<EditorConfigData>(editorConfig);
        }

        string GetLastWorkspacePath()
        {
            return "";
        }
        string FixPath(string path)
        {
            if (path.IndexOf("file://") == 0)
            {
                path = path.Remove(0, 7);
            }
            return path;
        }
        #endregion
    }
}
