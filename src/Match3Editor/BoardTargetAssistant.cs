/*
 * Builds the editable target list for one board of a level. Each target gets one row with an item
 * picker, a method picker, a count field and a remove button, and an add button follows the rows.
 * Refresh destroys the old rows and rebuilds them from the board's target list. Every edit handler
 * changes that list in place and records deep copies of it from before and after the edit with the
 * undo service. Add and remove also call Refresh again to redraw the rows. The board edited is the
 * one whose index equals the position of this object's parent among its siblings.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class BoardTargetAssistant : MonoBehaviour
    {
        public static readonly string SPAWN_LAYER_ITEM_NAME = "board_target_";
        /// <summary>
        /// Prefab for one target row. It is looked up by child name, so it must contain
        /// DropdownPlus, TargetMethod, Count and RemoveButton children.
        /// </summary>
        public GameObject BoardTargetIcon;

        /// <summary>
        /// Starts hidden, because Refresh with no level deactivates the object.
        /// </summary>
        public void Init()
        {
            Refresh(null);
        }

        public void Refresh(Level level)
        {
            if (level == null)
            {
                this.gameObject.SetActive(false);
                return;
            }
            
            this.gameObject.SetActive(true);

            // The panel goes to the end of its parent's children and the add button to the end of
            // its own, so the clearing loop below can keep deleting child 0 until only the add
            // button is left.
            this.gameObject.transform.SetAsLastSibling();

            Transform addButton = this.gameObject.transform.Find("AddButton");
            addButton.transform.SetAsLastSibling();
            // DestroyImmediate is needed here: a plain Destroy is deferred, so childCount would
            // never drop and the loop would not end. Each dropdown is hidden first so an open
            // option list is closed before the row that owns it is destroyed.
            while (this.gameObject.transform.childCount > 1)
            {
                Transform child = this.gameObject.transform.GetChild(0);
                var dropdowns = child.GetComponentsInChildren<Dropdown>();
                foreach (var dropdown in dropdowns)
                    dropdown.Hide();
                DestroyImmediate(child.gameObject);
            }

            // Candidate items are those of the level's game type whose descriptor marks them as
            // targets; every row offers this same list in the same order.
            var items = MonoSingleton<ItemAssistant>.Instance.GetItemsByGameType(level.type).Where(i => i.desc.isTarget()).ToList();
            // The board index comes from the parent's sibling position, so the order of board
            // panels in the hierarchy must match level.boards.
            var board = level.boards[this.transform.parent.GetSiblingIndex()];
            List<BoardTargetData> targets = board.targets;
            for (int ii = 0; ii < targets.Count; ii++)
            {
                BoardTargetData target = targets[ii];

                GameObject item = Instantiate(BoardTargetIcon);
                item.transform.SetParent(this.transform, false);

                var dropdownPlus = item.transform.Find("DropdownPlus").GetComponent<DropdownPlus>();
                var dropdownMethod = item.transform.Find("TargetMethod").GetComponent<Dropdown>();
                var count = item.transform.Find("Count").GetComponent<InputField>();
                var removeButton = item.transform.Find("RemoveButton").GetComponent<Button>();

                // If no item code matches the target's name the picker falls back to the first
                // item; if several match, the last match wins. For example, with codes [a, b, c]
                // and target name b, the index is 1.
                int selectedItemIndex = 0;

                for (int jj = 0; jj < items.Count; jj++)
                {
                    Item itemData = items[jj];

                    dropdownPlus.options.Add(new DropdownPlusData()
                    {
                        sprite = itemData.image.GetComponent<Image>().sprite,
                        text = itemData.desc.code
                    });

                    if (itemData.desc.code == target.name)
                    {
                        selectedItemIndex = jj;
                    }
                }

                dropdownPlus.selectedItemIndex = selectedItemIndex;
                dropdownPlus.Refresh(true);
                // Changing the item rebuilds the method dropdown for that item, which resets it to
                // its first option. The stored method name is then taken from the caption, so it
                // always names a method the new item supports.
                dropdownPlus.OnValueChanged += (index) =>
                {
                    var targetBackup = Match3EditorUtility.DeepCopy(targets);
                    
                    target.name = items[index].desc.code;
                    setUpTargetMethodDropdown(items[index], dropdownMethod);
                    target.methodName = dropdownMethod.captionText.text;
                    
                    var undoRedoData = Match3EditorUtility.DeepCopy(targets);
                    // The undo entry is keyed by the board's index in level.boards and holds
                    // whole-list snapshots taken before and after the change.
                    MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level.boards.IndexOf(board), OperationType.TargetChange, targetBackup, undoRedoData);
                };

                int selectedMethodIndex = 0;

                setUpTargetMethodDropdown(items[selectedItemIndex], dropdownMethod);

                // Restores the saved method by matching option text. When nothing matches, the
                // index stays 0.
                for (int jj = 0; jj < dropdownMethod.options.Count; jj++)
                {
                    if (dropdownMethod.options[jj].text == target.methodName)
                    {
                        selectedMethodIndex = jj;
                    }
                }
                
                // The method picker is shown only for multi-board levels, but the method name
                // below is still written back either way.
                dropdownMethod.gameObject.SetActive(level.config.supportMultiBoard);
                dropdownMethod.value = selectedMethodIndex;
                dropdownMethod.RefreshShownValue();
                // Writing the caption back normalises the stored method. A saved name that the
                // item no longer offers is replaced by the option that is shown, here the first
                // one.
                target.methodName = dropdownMethod.captionText.text;
                
                dropdownMethod.onValueChanged.AddListener((index) =>
                {
                    var targetBackup = Match3EditorUtility.DeepCopy(targets);
                    target.methodName = dropdownMethod.captionText.text;
                    var undoRedoData = Match3EditorUtility.DeepCopy(targets);
                    MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level.boards.IndexOf(board), OperationType.TargetChange, targetBackup, undoRedoData);
                });

                count.text = target.count.ToString();
                // On a failed parse int.TryParse leaves 0 in target.count, which is then
                // overwritten with 1 and echoed into the field; typing "abc" gives a count of 1.
                // An undo entry is logged only when the JSON of the list differs by string hash,
                // so re-entering the same number records nothing.
                count.onEndEdit.AddListener((str) =>
                {
                    var backupTargets = Match3EditorUtility.DeepCopy(targets);
                    
                    if (!int.TryParse(str, out target.count))
                    {
                        target.count = 1;
                        count.text = target.count.ToString();
                    }
                    
                    var undoRedoTargets = Match3EditorUtility.DeepCopy(targets);
                    var oldJson = JsonConvert.SerializeObject(backupTargets);
                    var newJson = JsonConvert.SerializeObject(undoRedoTargets);
                    if (oldJson.GetHashCode() != newJson.GetHashCode())
                    {
                        MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level.boards.IndexOf(board), OperationType.TargetChange, backupTargets, undoRedoTargets);
                    }
                });

                removeButton.onClick.AddListener(() =>
                {
                    // Removal is refused once the list is down to the configured minimum target
                    // count.
                    if (targets.Count == level.config.minTargetCount)
                        return;
                    
                    var backupTargets = Match3EditorUtility.DeepCopy(targets);
                    targets.Remove(target);
                    var undoRedoTargets = Match3EditorUtility.DeepCopy(targets);
                    MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level.boards.IndexOf(board), OperationType.TargetChange, backupTargets, undoRedoTargets);
                    
                    // The list changed length, so the rows are rebuilt instead of being patched.
                    Refresh(level);
                });
            }

            //remove add button onclick
            addButton.GetComponent<Button>().onClick.RemoveAllListeners();
            // Refresh runs many times on the same button, so its listeners are cleared first;
            // otherwise one click would add several targets.
            addButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (targets.Count == level.config.maxTargetCount)
                    return;

                int selectedItemIndex = 0;
                // Picks the first candidate item not already used by a target on this board. If
                // targets use items[0] and items[1], the new target gets items[2].
                while (board.targets.Find((td) => { return td.name == items[selectedItemIndex].desc.code; }) != null)
                    selectedItemIndex++;

                var backupTargets = Match3EditorUtility.DeepCopy(targets);
                // New targets start with a count of 1 and no method name; the next Refresh fills
                // the method from the first option of the method picker.
                BoardTargetData newTargetData = new BoardTargetData() {name = items[selectedItemIndex].desc.code, count = 1};
                board.targets.Add(newTargetData);
                var undoRedoTargets = Match3EditorUtility.DeepCopy(targets);
                MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level.boards.IndexOf(board), OperationType.TargetChange, backupTargets, undoRedoTargets);
                
                Refresh(level);
            });

            addButton.SetAsLastSibling();
            // The add button is hidden once the board holds the maximum number of targets.
            addButton.gameObject.SetActive(board.targets.Count < level.config.maxTargetCount);
        }

        /// <summary>
        /// Rebuilds the method options from the item descriptor's flags, in the order Collect,
        /// Clear, ChrActv. It then selects the first option and refreshes the caption, which
        /// callers read right after.
        /// </summary>
        private void setUpTargetMethodDropdown(Item item, Dropdown dropdown)
        {
            var itemData = dropdown.options;
            dropdown.ClearOptions();

            if (item.desc.targetCollect)
                itemData.Add(new Dropdown.OptionData("Collect"));
            if (item.desc.targetClear)
                itemData.Add(new Dropdown.OptionData("Clear"));
            if (item.desc.targetChrActivation)
                itemData.Add(new Dropdown.OptionData("ChrActv"));

            dropdown.value = 0;
            dropdown.RefreshShownValue();
        }
    }
}
