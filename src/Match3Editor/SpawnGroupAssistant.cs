/*
 * Builds and drives the spawn group panel for a level. Refresh throws away every child except the
 * add button and rebuilds one icon per spawn group, each with a type dropdown and one row per
 * element holding an item picker and numeric option fields. Each UI callback writes straight into
 * the level's SpawnGroup objects and brackets the change with deep copies of level.spawnGroups
 * (plus boards when a group is deleted), which go to the undo log. Structural edits call Refresh
 * again. lastEditedSpawnGroupIndex and lastEditedSpawnGroupElementIndex carry which panel to
 * reopen across that rebuild, and are reset to -1 when it ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using Newtonsoft.Json;

namespace Match3Editor
{
    public class SpawnGroupAssistant : MonoSingleton<SpawnGroupAssistant>
    {
        /// <summary>
        /// Brush names are this prefix plus the group's list index, for example "spawn_group_2" for
        /// the third group.
        /// </summary>
        public static readonly string SPAWN_LAYER_ITEM_NAME = "spawn_group_";
        public static readonly string SPAWN_RANDOM_ITEM_NAME = "random_piece_spawn_group_";

        public GameObject spawnGroupIcon;
        public GameObject spawnGroupElementIcon;
        /// <summary>
        /// Indexed by SpawnGroup.colorIndex, so each group's index must fall inside this list
        /// before Refresh tints its icon.
        /// </summary>
        public List<Color> colorList;

        /// <summary>
        /// Both lists are refilled on every Refresh and are the only panels the close helpers hide,
        /// so opening one panel can close all the others.
        /// </summary>
        private List<GameObject> spawnGroupOptions = new List<GameObject>();
        private List<GameObject> spawnGroupElementOptions = new List<GameObject>();
        /// <summary>
        /// -1 means none. Set just before Refresh so the rebuilt panel of that group (or element
        /// row) starts open.
        /// </summary>
        public int lastEditedSpawnGroupIndex = -1;
        public int lastEditedSpawnGroupElementIndex = -1;

        /// <summary>
        /// Refresh(null) only hides the panel; it stays hidden until Refresh is called with a
        /// level.
        /// </summary>
        public void Init()
        {
            Refresh(null);
        }

        /// <summary>
        /// Recreates the whole panel from level.spawnGroups and wires each control to the live
        /// model and the undo log; a null level just hides the panel.
        /// </summary>
        public void Refresh(Level level)
        {
            if (level == null)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            // Moving the panel to the end of its parent makes Unity draw it above its siblings.
            gameObject.transform.SetAsLastSibling();

            Transform addButton = gameObject.transform.Find("AddButton");
            
            // Destroy is deferred to the end of the frame, so destroying children while iterating
            // them does not disturb the loop, though the old objects linger until then.
            foreach (Transform t in gameObject.transform)
            {
                if (t != addButton.transform)
                {
                    // Open dropdown lists are hidden first so none stays on screen after its owner
                    // goes.
                    Dropdown[] dropdowns = t.GetComponentsInChildren<Dropdown>();
                    foreach (Dropdown dropdown in dropdowns)
                    {
                        dropdown.Hide();
                    }
                    Destroy(t.gameObject);
                }
            }

            spawnGroupOptions.Clear();
            spawnGroupElementOptions.Clear();

            // Only items marked spawnable for the level's game type are offered; their order
            // defines the picker indexes used below.
            List<Item> items = MonoSingleton<ItemAssistant>.Instance.GetItemsByGameType(level.type).Where(i => i.desc.spawn == true).ToList();

            for (int i = 0; i < level.spawnGroups.Count; i++)
            {
                // Per-iteration copies give each closure its own index; capturing i directly would
                // make every callback see the final loop value.
                int currentIndex = i;
                SpawnGroup sg = level.spawnGroups[i];
                GameObject icon = Instantiate(spawnGroupIcon);
                icon.transform.SetParent(gameObject.transform, false);

                Transform image = icon.transform.Find("Image");
                image.GetComponent<Image>().color = colorList[sg.colorIndex];

                int sgIndex = i;
                image.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ClosePanels();
                    // Clicking the icon closes open panels and picks this group's brush, named by
                    // its current list index.
                    MonoSingleton<ToolboxAssistant>.Instance.SetBrush(SPAWN_LAYER_ITEM_NAME + sgIndex);
                });

                // set up spawnGroup options
                Transform sgOptions = icon.transform.Find("Options");
                // Only the group named in lastEditedSpawnGroupIndex starts open, which is how a
                // panel survives the rebuild after an add or remove.
                sgOptions.gameObject.SetActive(lastEditedSpawnGroupIndex == currentIndex);
                spawnGroupOptions.Add(sgOptions.gameObject);

                // set up elements
                GameObject typeDropdown = sgOptions.Find("TypeDropdown").gameObject;
                Dropdown typeDropdownScript = sgOptions.Find("TypeDropdown").GetComponent<Dropdown>();
                // Any stored type other than "random" shows as index 1. The value is set before
                // the listener exists, so this initial assignment logs no undo entry.
                typeDropdownScript.value = sg.type == "random" ? 0 : 1;
                typeDropdownScript.onValueChanged.AddListener((int index) =>
                {
                    // Snapshot, mutate, snapshot: the two copies let the undo log swap the whole
                    // spawn group list back and forth. Index 0 stores "random", any other index
                    // "cycle".
                    List<SpawnGroup> sgsBeforeEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                    sg.type = index == 0 ? "random" : "cycle";

                    List<SpawnGroup> sgsAfterEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                    MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.SpawnGroupChange, sgsBeforeEdit, sgsAfterEdit, currentIndex);
                });

                typeDropdown.SetActive(level.config.supportSpawnGroupType);

                Transform sgElements = sgOptions.Find("Elements");

                // With the type dropdown hidden, the element list moves into its place so no gap
                // is left.
                if (!typeDropdown.activeSelf)
                {
                    sgElements.transform.localPosition = typeDropdown.transform.localPosition;
                }

                for (int j = 0; j < sg.elements.Count; j++)
                {
                    int currentElementIndex = j;
                    SpawnGroupElement sgElement = sg.elements[j];
                    GameObject element = Instantiate(spawnGroupElementIcon);
                    element.transform.SetParent(sgElements, false);

                    DropdownPlus dropdownPlus = element.transform.Find("DropdownPlus").GetComponent<DropdownPlus>();

                    // Defaults to the first item when the stored name matches none; with duplicate
                    // codes the last match wins because the loop never breaks.
                    int currentSelectionIndex = 0;
                    for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
                    {
                        Item item = items[itemIndex];
                        dropdownPlus.options.Add(new DropdownPlusData()
                        {
                            sprite = item.image.GetComponent<Image>().sprite,
                            text = item.desc.code
                        });

                        if (item.desc.code == sgElement.name)
                        {
                            currentSelectionIndex = itemIndex;
                        }
                    }

                    // An unknown name is overwritten with the first item's code here, with no undo
                    // entry. Reading items[currentSelectionIndex] requires items to hold at least
                    // one entry whenever any element exists.
                    sgElement.name = items[currentSelectionIndex].desc.code;
                    dropdownPlus.selectedItemIndex = currentSelectionIndex;
                    dropdownPlus.Refresh(true);
                    // Picker indexes map into the same items list, so choosing index 3 stores
                    // items[3].desc.code.
                    dropdownPlus.OnValueChanged += (int index) =>
                    {
                        List<SpawnGroup> sgsBeforeEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                        sgElement.name = items[index].desc.code;

                        List<SpawnGroup> sgsAfterEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                        MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.SpawnGroupChange, sgsBeforeEdit, sgsAfterEdit, currentIndex);
                    };

                    // set up options
                    Transform optionsContainer = element.transform.Find("Options");
                    optionsContainer.gameObject.SetActive(lastEditedSpawnGroupElementIndex == currentElementIndex);

                    InputField optionWeight = optionsContainer.Find("WeightInput").GetComponent<InputField>();
                    optionWeight.text = sgElement.weight.ToString();
                    // TryParse writes directly into the element field and sets it to 0 on text it
                    // cannot parse, and the input is then reset to show that value; a weight of 5
                    // edited to "abc" becomes 0 and is logged. Comparing the JSON of both
                    // snapshots means re-entering the same number adds no undo entry.
                    optionWeight.onEndEdit.AddListener((string val) =>
                    {
                        List<SpawnGroup> sgsBeforeEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);

                        if (!int.TryParse(val, out sgElement.weight))
                        {
                            optionWeight.text = sgElement.weight.ToString();
                        }

                        List<SpawnGroup> sgsAfterEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                        if (JsonConvert.SerializeObject(sgsBeforeEdit).GetHashCode() != JsonConvert.SerializeObject(sgsAfterEdit).GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.SpawnGroupChange, sgsBeforeEdit, sgsAfterEdit, currentIndex, currentElementIndex);
                        }
                    });

                    InputField optionMinOnBoard = optionsContainer.Find("MinOnBoardInput").GetComponent<InputField>();
                    optionMinOnBoard.text = sgElement.minumumOnBoard.ToString();
                    // Same parse, reset and compare steps as the weight field, for the minimum on
                    // board.
                    optionMinOnBoard.onEndEdit.AddListener((string val) =>
                    {
                        List<SpawnGroup> sgsBeforeEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);

                        if (!int.TryParse(val, out sgElement.minumumOnBoard))
                        {
                            optionMinOnBoard.text = sgElement.minumumOnBoard.ToString();
                        }

                        List<SpawnGroup> sgsAfterEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                        if (JsonConvert.SerializeObject(sgsBeforeEdit).GetHashCode() != JsonConvert.SerializeObject(sgsAfterEdit).GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.SpawnGroupChange, sgsBeforeEdit, sgsAfterEdit, currentIndex, currentElementIndex);
                        }
                    });

                    InputField optionMaxOnBoard = optionsContainer.Find("MaxOnBoardInput").GetComponent<InputField>();
                    optionMaxOnBoard.text = sgElement.maximumOnBoard.ToString();
                    // Same steps as the weight field, for the maximum on board.
                    optionMaxOnBoard.onEndEdit.AddListener((string val) =>
                    {
                        List<SpawnGroup> sgsBeforeEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);

                        if (!int.TryParse(val, out sgElement.maximumOnBoard))
                        {
                            optionMaxOnBoard.text = sgElement.maximumOnBoard.ToString();
                        }

                        List<SpawnGroup> sgsAfterEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                        if (JsonConvert.SerializeObject(sgsBeforeEdit).GetHashCode() != JsonConvert.SerializeObject(sgsAfterEdit).GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.SpawnGroupChange, sgsBeforeEdit, sgsAfterEdit, currentIndex, currentElementIndex);
                        }
                    });

                    InputField optionTotal = optionsContainer.Find("TotalInput").GetComponent<InputField>();
                    optionTotal.text = sgElement.total.ToString();
                    // Same steps as the weight field, for the total.
                    optionTotal.onEndEdit.AddListener((string val) =>
                    {
                        List<SpawnGroup> sgsBeforeEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);

                        if (!int.TryParse(val, out sgElement.total))
                        {
                            optionTotal.text = sgElement.total.ToString();
                        }

                        List<SpawnGroup> sgsAfterEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                        if (JsonConvert.SerializeObject(sgsBeforeEdit).GetHashCode() != JsonConvert.SerializeObject(sgsAfterEdit).GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.SpawnGroupChange, sgsBeforeEdit, sgsAfterEdit, currentIndex, currentElementIndex);
                        }
                    });

                    InputField optionMoveInterval = optionsContainer.Find("MoveIntervalInput").GetComponent<InputField>();
                    optionMoveInterval.text = sgElement.moveInterval.ToString();
                    // Same steps as the weight field, for the move interval.
                    optionMoveInterval.onEndEdit.AddListener((string val) =>
                    {
                        List<SpawnGroup> sgsBeforeEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);

                        if (!int.TryParse(val, out sgElement.moveInterval))
                        {
                            optionMoveInterval.text = sgElement.moveInterval.ToString();
                        }

                        List<SpawnGroup> sgsAfterEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                        if (JsonConvert.SerializeObject(sgsBeforeEdit).GetHashCode() != JsonConvert.SerializeObject(sgsAfterEdit).GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.SpawnGroupChange, sgsBeforeEdit, sgsAfterEdit, currentIndex, currentElementIndex);
                        }
                    });

                    InputField optionMaxMoves = optionsContainer.Find("MaxMovesInput").GetComponent<InputField>();
                    optionMaxMoves.text = sgElement.maxMoves.ToString();
                    // Same steps as the weight field, for the maximum moves.
                    optionMaxMoves.onEndEdit.AddListener((string val) =>
                    {
                        List<SpawnGroup> sgsBeforeEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);

                        if (!int.TryParse(val, out sgElement.maxMoves))
                        {
                            optionMaxMoves.text = sgElement.maxMoves.ToString();
                        }

                        List<SpawnGroup> sgsAfterEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                        if (JsonConvert.SerializeObject(sgsBeforeEdit).GetHashCode() != JsonConvert.SerializeObject(sgsAfterEdit).GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.SpawnGroupChange, sgsBeforeEdit, sgsAfterEdit, currentIndex, currentElementIndex);
                        }
                    });

                    // Listed so CloseAllSpawnGroupElementOptions can hide this row's panel.
                    spawnGroupElementOptions.Add(optionsContainer.gameObject);

                    // remove element button callback
                    element.transform.Find("RemoveButton").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        List<SpawnGroup> sgsBeforeEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                        
                        sg.elements.Remove(sgElement);
                        
                        List<SpawnGroup> sgsAfterEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                        MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.SpawnGroupChange, sgsBeforeEdit, sgsAfterEdit, currentIndex);

                        // Marking this group before Refresh keeps its panel open after the
                        // rebuild, since the removed row's UI is gone with the old children.
                        lastEditedSpawnGroupIndex = currentIndex;
                        Refresh(level);
                    });

                    GameObject elementEditButton = element.transform.Find("EditButton").gameObject;
                    elementEditButton.SetActive(level.config.supportSpawnGroupElementOptions);
                    elementEditButton.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // Works as a toggle: an open panel is closed, otherwise every element
                        // panel is closed first so only this one shows.
                        if (optionsContainer.gameObject.activeInHierarchy == true)
                        {
                            CloseAllSpawnGroupElementOptions();
                        }
                        else
                        {
                            CloseAllSpawnGroupElementOptions();
                            optionsContainer.gameObject.SetActive(true);
                        }
                    });
                }
                
                // remove button callback
                Button removeButton = icon.transform.Find("RemoveButton").GetComponent<Button>();
                // Removing whole groups is offered under the same config flag that shows the type
                // dropdown.
                removeButton.gameObject.SetActive(level.config.supportSpawnGroupType);

                removeButton.onClick.AddListener(() =>
                {
                    // The minimum group count is enforced inside DeleteSpawnGroup, not here.
                    DeleteSpawnGroup(level, sg);
                });

                // open options callback
                Button editButton = icon.transform.Find("EditButton").GetComponent<Button>();
                // In always-show mode the group panel is permanently open and its edit button is
                // hidden; CloseAllSpawnGroupOptions then does nothing.
                if (level.config.alwaysShowSpawnGroupOptions)
                {
                    editButton.gameObject.SetActive(false);
                    sgOptions.gameObject.SetActive(true);
                }
                else
                {
                    editButton.gameObject.SetActive(true);
                    editButton.onClick.AddListener(() =>
                    {
                        // Toggle like the element edit button: closes all group panels, then opens
                        // this one unless it was already open.
                        if (sgOptions.gameObject.activeInHierarchy == true)
                        {
                            CloseAllSpawnGroupOptions();
                        }
                        else
                        {
                            CloseAllSpawnGroupOptions();
                            sgOptions.gameObject.SetActive(true);
                        }
                    });
                }

                // add button
                Transform addElementButtonTransform = sgElements.transform.Find("AddButton");

                Button addElementButton = addElementButtonTransform.GetComponent<Button>();
                addElementButton.onClick.AddListener(() =>
                {
                    List<SpawnGroup> sgsBeforeEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                    
                    SpawnGroupElement sgElement = new SpawnGroupElement();
                    // A new element starts as the first spawnable item, which again needs items to
                    // be non-empty.
                    sgElement.name = items[0].desc.code;
                    sg.elements.Add(sgElement);
                    lastEditedSpawnGroupIndex = currentIndex;

                    List<SpawnGroup> sgsAfterEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
                    MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.SpawnGroupChange, sgsBeforeEdit, sgsAfterEdit, currentIndex);
                    Refresh(level);
                });
                
                // Element rows were instantiated after the add button, so it is moved back to the
                // end of the list.
                addElementButtonTransform.SetAsLastSibling();
            }

            // The group add button is moved back to the end in the same way.
            addButton.SetAsLastSibling();
            addButton.gameObject.SetActive(level.config.supportSpawnGroupType);
            
            // Cleared so a later Refresh that no add or remove asked for opens no panel.
            lastEditedSpawnGroupIndex = -1;
            lastEditedSpawnGroupElementIndex = -1;
            // Dependent views are refreshed last, after model fixes made above such as replaced
            // element names.
            MonoSingleton<ItemAssistant>.Instance.RefreshSpawnItems(level);
            level.RefreshVisuals();
        }

        /// <summary>
        /// Adds a group to the active level unless it already holds config.maxSpawnGroupCount
        /// groups. The new group gets id 0, type "random" and the lowest free color index. The
        /// change is logged with no group or element index, then the panel is rebuilt.
        /// </summary>
        public void CreateSpawnGroup()
        {
            Level activeLevel = MonoSingleton<LevelAssistant>.Instance.GetActiveLevel();
            if (activeLevel.spawnGroups.Count == activeLevel.config.maxSpawnGroupCount)
            {
                return;
            }

            List<SpawnGroup> sgsBeforeEdit = Match3EditorUtility.DeepCopy(activeLevel.spawnGroups);

            SpawnGroup spawnGroup = new SpawnGroup();
            spawnGroup.id = 0;
            spawnGroup.colorIndex = GetNextColorIndex(activeLevel);
            spawnGroup.type = "random";
            activeLevel.spawnGroups.Add(spawnGroup);

            List<SpawnGroup> sgsAfterEdit = Match3EditorUtility.DeepCopy(activeLevel.spawnGroups);
            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(activeLevel, OperationType.SpawnGroupChange, sgsBeforeEdit, sgsAfterEdit, null, null);
            Refresh(activeLevel);
        }

        /// <summary>
        /// Removes a group unless the level is at config.minSpawnGroupCount. Both the group list
        /// and the boards go into one undo entry, so undo restores the group and its board
        /// references together.
        /// </summary>
        public void DeleteSpawnGroup(Level level, SpawnGroup sg)
        {
            if (level.spawnGroups.Count == level.config.minSpawnGroupCount)
            {
                return;
            }

            // Boards are copied before DeleteSpawnGroupReferences so undo can restore whatever
            // that call changes on them.
            List<Board> boardsBeforeEdit = Match3EditorUtility.DeepCopy(level.boards);

            // References are found by list index, so this must run before removal shifts the
            // indexes of later groups.
            level.DeleteSpawnGroupReferences(level.spawnGroups.IndexOf(sg));

            // The group snapshot is taken after reference cleanup but before removal.
            List<SpawnGroup> sgsBeforeEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
            level.spawnGroups.Remove(sg);
            // Refresh runs before the after-snapshot, so element names it rewrites are included in
            // the logged state.
            Refresh(level);

            List<SpawnGroup> sgsAfterEdit = Match3EditorUtility.DeepCopy(level.spawnGroups);
            List<Board> boardsAfterEdit = Match3EditorUtility.DeepCopy(level.boards);
            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.SpawnGroupChange, sgsBeforeEdit, sgsAfterEdit, boardsBeforeEdit, boardsAfterEdit);

            // Brush names embed group indexes, which shift after a removal, so any spawn brush is
            // cleared instead of being left on a different group.
            if (MonoSingleton<ToolboxAssistant>.Instance.brush.Contains(SPAWN_LAYER_ITEM_NAME)
                || MonoSingleton<ToolboxAssistant>.Instance.brush.Contains(SPAWN_RANDOM_ITEM_NAME))
            {
                MonoSingleton<ToolboxAssistant>.Instance.ClearBrush();
            }
        }

        public void ClosePanels()
        {
            CloseAllSpawnGroupElementOptions();
            CloseAllSpawnGroupOptions();
        }

        /// <summary>
        /// Returns early in always-show mode, where group panels must stay visible.
        /// </summary>
        private void CloseAllSpawnGroupOptions()
        {
            if (MonoSingleton<LevelAssistant>.Instance.GetActiveLevel().config.alwaysShowSpawnGroupOptions)
            {
                return;
            }

            foreach (GameObject sgo in spawnGroupOptions)
            {
                sgo.SetActive(false);
            }
        }

        private void CloseAllSpawnGroupElementOptions()
        {
            foreach (GameObject euo in spawnGroupElementOptions)
            {
                euo.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the smallest non-negative index no group uses; with 0, 1 and 3 in use it returns
        /// 2, and with no groups it returns 0.
        /// </summary>
        public int GetNextColorIndex(Level level)
        {
            int colorIndex = 0;
            while (level.spawnGroups.Find(sg => sg.colorIndex == colorIndex) != null)
            {
                colorIndex++;
            }

            return colorIndex;
        }

        /// <summary>
        /// Gives each group still at -1 a free color index. Indexes are assigned one at a time, so
        /// for 0, -1, -1 the two unset groups get 1 and then 2.
        /// </summary>
        public void UpdateColorIndexes(Level level)
        {
            foreach (SpawnGroup spawnGroup in level.spawnGroups)
            {
                if (spawnGroup.colorIndex == -1)
                {
                    spawnGroup.colorIndex = GetNextColorIndex(level);
                }
            }
        }
    }
}
