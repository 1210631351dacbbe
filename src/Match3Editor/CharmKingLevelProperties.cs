/*
 * Binds the Charm King level property fields to the active level's properties data. When the
 * properties dialogue is not open, Refresh only opens it. It fills the inputs, toggles and
 * dropdown only when called while the dialogue is already active, for example from OnEnable with
 * the active level. Every control follows one pattern: it clears the old listeners, shows the
 * current value, then adds a handler. That handler snapshots the data, writes the new value into
 * it, and passes before and after deep copies to the undo service together with this panel.
 * Numeric fields log only when the serialized data actually changed, while toggles and the
 * dropdown log on every change.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class CharmKingLevelProperties : MonoBehaviour, ILevelProperties
    {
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
            }
            else
            {
                // In this branch nothing is bound. The dialogue is opened and moved to the front
                // of its siblings, and the fields are filled by a later Refresh made while it is
                // active.
                GameObject propertiesDialogue = level.config.propertiesDialogue;
                if (!propertiesDialogue.activeSelf)
                {
                    MonoSingleton<UIAssistant>.Instance.OpenDialogue(propertiesDialogue);
                    propertiesDialogue.transform.SetAsFirstSibling();
                }
                else
                {
                    // The panel is moved to first position among its siblings before its controls
                    // are bound.
                    this.gameObject.transform.SetAsFirstSibling();

                    // The cast assumes the level's properties object is Charm King data. All
                    // handlers below capture this instance and change it in place.
                    CharmKingLevelPropertiesData data = (CharmKingLevelPropertiesData)level.GetProperties();
                    Transform root = this.gameObject.transform;

                    //BackgroundId
                    var backgroundId = root.Find("BackgroundId").GetComponentInChildren<InputField>();
                    // Listeners are removed before the value is set. This stops repeated Refresh
                    // calls from stacking handlers, each of which would log its own undo entry.
                    backgroundId.onEndEdit.RemoveAllListeners();
                    backgroundId.text = data.backgroundId.ToString();
                    backgroundId.onEndEdit.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        // The handler reads the field's text rather than the event argument. Text
                        // that fails to parse stores 0, so typing "x" over a background id of 1
                        // sets it to 0 and logs the change.
                        int.TryParse(backgroundId.text, out data.backgroundId);
                        var oldJson = JsonConvert.SerializeObject(backupValue);
                        var newJson = JsonConvert.SerializeObject(Match3EditorUtility.DeepCopy(data));
                        // The old and new data are compared by the hash of their JSON, and an undo
                        // entry is written only when the hashes differ, so ending an edit without
                        // a change records nothing.
                        if (oldJson.GetHashCode() != newJson.GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                        }
                    });

                    //MoveCount
                    var moveCount = root.Find("MoveCount").GetComponentInChildren<InputField>();
                    moveCount.onEndEdit.RemoveAllListeners();
                    moveCount.text = data.moveCount.ToString();
                    moveCount.onEndEdit.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        // Same parse and compare-before-logging rule as the background id;
                        // non-numeric input becomes 0 moves.
                        int.TryParse(moveCount.text, out data.moveCount);
                        var oldJson = JsonConvert.SerializeObject(backupValue);
                        var newJson = JsonConvert.SerializeObject(Match3EditorUtility.DeepCopy(data));
                        if (oldJson.GetHashCode() != newJson.GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                        }
                    });

                    //BubbleConfig
                    //Maximum OnBoard
                    var bcMaximumOnBoard = root.Find("BCMaximumOnBoard").GetComponentInChildren<InputField>();
                    bcMaximumOnBoard.onEndEdit.RemoveAllListeners();
                    bcMaximumOnBoard.text = data.bubbleConfig.maximumOnBoard.ToString();
                    bcMaximumOnBoard.onEndEdit.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        // Writes straight into the nested bubble config of the shared data object,
                        // so the before snapshot must be taken first, as it is on the line above.
                        int.TryParse(bcMaximumOnBoard.text, out data.bubbleConfig.maximumOnBoard);
                        var oldJson = JsonConvert.SerializeObject(backupValue);
                        var newJson = JsonConvert.SerializeObject(Match3EditorUtility.DeepCopy(data));
                        if (oldJson.GetHashCode() != newJson.GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                        }
                    });

                    //Minimum OnBoard
                    var bcMinimumOnBoard = root.Find("BCMinimumOnBoard").GetComponentInChildren<InputField>();
                    bcMinimumOnBoard.onEndEdit.RemoveAllListeners();
                    bcMinimumOnBoard.text = data.bubbleConfig.minimumOnBoard.ToString();
                    bcMinimumOnBoard.onEndEdit.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        // As with the other numeric fields, the minimum is taken as typed; nothing
                        // here checks it against the maximum on board.
                        int.TryParse(bcMinimumOnBoard.text, out data.bubbleConfig.minimumOnBoard);
                        var oldJson = JsonConvert.SerializeObject(backupValue);
                        var newJson = JsonConvert.SerializeObject(Match3EditorUtility.DeepCopy(data));
                        if (oldJson.GetHashCode() != newJson.GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                        }
                    });

                    //MaxTurns
                    var bcMaxTurnsc = root.Find("BCMaxTurns").GetComponentInChildren<InputField>();
                    bcMaxTurnsc.onEndEdit.RemoveAllListeners();
                    bcMaxTurnsc.text = data.bubbleConfig.maxTurns.ToString();
                    bcMaxTurnsc.onEndEdit.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        // Unparseable text stores 0 turns; the undo entry is logged only if the
                        // serialized data changed.
                        int.TryParse(bcMaxTurnsc.text, out data.bubbleConfig.maxTurns);
                        var oldJson = JsonConvert.SerializeObject(backupValue);
                        var newJson = JsonConvert.SerializeObject(Match3EditorUtility.DeepCopy(data));
                        if (oldJson.GetHashCode() != newJson.GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                        }
                    });

                    //Total
                    var bcTotal = root.Find("BCTotal").GetComponentInChildren<InputField>();
                    bcTotal.onEndEdit.RemoveAllListeners();
                    bcTotal.text = data.bubbleConfig.total.ToString();
                    bcTotal.onEndEdit.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        // Same pattern for the bubble total: parse the text, store 0 on failure,
                        // and log only on a JSON change.
                        int.TryParse(bcTotal.text, out data.bubbleConfig.total);
                        var oldJson = JsonConvert.SerializeObject(backupValue);
                        var newJson = JsonConvert.SerializeObject(Match3EditorUtility.DeepCopy(data));
                        if (oldJson.GetHashCode() != newJson.GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                        }
                    });

                    var barelConfigActive = root.Find("BarrelConfigActive").GetComponentInChildren<Toggle>();
                    // Here clearing the listeners matters beyond stacking: setting isOn fires
                    // onValueChanged, so a leftover handler would log a spurious undo entry during
                    // Refresh.
                    barelConfigActive.onValueChanged.RemoveAllListeners();
                    barelConfigActive.isOn = data.isBarrelConfigActive;
                    barelConfigActive.onValueChanged.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        data.isBarrelConfigActive = val;
                        // Toggle changes are logged without a changed-data check; each change of
                        // the toggle's value writes one entry.
                        MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                    });

                    var burriedCrystalActive = root.Find("BurriedCrystalActive").GetComponentInChildren<Toggle>();
                    burriedCrystalActive.onValueChanged.RemoveAllListeners();
                    // isOn is set only after the old listeners are gone, so restoring the saved
                    // value records no undo entry.
                    burriedCrystalActive.isOn = data.isBurriedCrystalActive;
                    burriedCrystalActive.onValueChanged.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        data.isBurriedCrystalActive = val;
                        MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                    });
                    
                    //Quest Config

                    //Is Active for daily
                    var qcIsValidForDaily = root.Find("QCIsValidForDaily").GetComponentInChildren<Toggle>();
                    qcIsValidForDaily.onValueChanged.RemoveAllListeners();
                    // Shows the quest config's daily challenge flag; flipping it logs a quest
                    // config change.
                    qcIsValidForDaily.isOn = data.questConfig.isValidForDailyChallenge;
                    qcIsValidForDaily.onValueChanged.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        data.questConfig.isValidForDailyChallenge = val;
                        MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                    });
                    
                    //Difficulty
                    var qcDifficultyDropdown = root.Find("QCDifficulty").GetComponentInChildren<Dropdown>();
                    // UpdateDropdown sets the dropdown value, which fires onValueChanged, so
                    // listeners are removed before it runs.
                    qcDifficultyDropdown.onValueChanged.RemoveAllListeners();
                    UpdateDropdown(qcDifficultyDropdown, data.questConfig.difficulty);
                    qcDifficultyDropdown.onValueChanged.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        // Difficulty is stored as the chosen option's text, so the strings saved
                        // in the data are exactly the dropdown labels.
                        data.questConfig.difficulty = qcDifficultyDropdown.options[val].text;
                        MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                    });
                    
                    //Daily Challenge Weight
                    var qcDailyChallengeWeight = root.Find("QCDailyChallengeWeight").GetComponentInChildren<InputField>();
                    qcDailyChallengeWeight.onEndEdit.RemoveAllListeners();
                    qcDailyChallengeWeight.text = data.questConfig.dailyChangeWeight.ToString();
                    qcDailyChallengeWeight.onEndEdit.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        // Parses into the quest config's daily weight; non-numeric text stores 0.
                        int.TryParse(qcDailyChallengeWeight.text, out data.questConfig.dailyChangeWeight);
                        var oldJson = JsonConvert.SerializeObject(backupValue);
                        var newJson = JsonConvert.SerializeObject(Match3EditorUtility.DeepCopy(data));
                        if (oldJson.GetHashCode() != newJson.GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                        }
                    });
                    
                    //Daily Change reward
                    var qcDailyChallengeReward = root.Find("QCDailyChallengeReward").GetComponentInChildren<InputField>();
                    qcDailyChallengeReward.onEndEdit.RemoveAllListeners();
                    qcDailyChallengeReward.text = data.questConfig.dailyChangeReward.ToString();
                    qcDailyChallengeReward.onEndEdit.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        // Same parse and compare rule for the daily reward; text that fails to
                        // parse stores 0.
                        int.TryParse(qcDailyChallengeReward.text, out data.questConfig.dailyChangeReward);
                        var oldJson = JsonConvert.SerializeObject(backupValue);
                        var newJson = JsonConvert.SerializeObject(Match3EditorUtility.DeepCopy(data));
                        if (oldJson.GetHashCode() != newJson.GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                        }
                    });
                    
                    //Progression max reward
                    var qcMaxProgressionReward = root.Find("QCMaxProgressionReward").GetComponentInChildren<InputField>();
                    qcMaxProgressionReward.onEndEdit.RemoveAllListeners();
                    qcMaxProgressionReward.text = data.questConfig.maxProgressionReward.ToString();
                    qcMaxProgressionReward.onEndEdit.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        // Same parse and compare rule for the maximum progression reward.
                        int.TryParse(qcMaxProgressionReward.text, out data.questConfig.maxProgressionReward);
                        var oldJson = JsonConvert.SerializeObject(backupValue);
                        var newJson = JsonConvert.SerializeObject(Match3EditorUtility.DeepCopy(data));
                        if (oldJson.GetHashCode() != newJson.GetHashCode())
                        {
                            MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                        }
                    });
                    
                    //Moves to Pregame boosters
                    //Moves 3
                    var PregameBoostMoves3 = root.Find("PGB").Find(CharmKingImporterExporter.Moves3).GetComponent<Toggle>();
                    PregameBoostMoves3.onValueChanged.RemoveAllListeners();
                    PregameBoostMoves3.isOn = data.availablePreGameBoosts.Contains(CharmKingImporterExporter.Moves3);
                    PregameBoostMoves3.onValueChanged.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        // Checking adds the name and unchecking removes one occurrence of it, so
                        // the list holds the names of the boosts that are switched on.
                        if (val == true)
                        {
                            data.availablePreGameBoosts.Add(CharmKingImporterExporter.Moves3);
                        }
                        else
                        {
                            data.availablePreGameBoosts.Remove(CharmKingImporterExporter.Moves3);
                        }
                        MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                    });
                    
                    //Magic Wand
                    var PregameBoostMagicWand = root.Find("PGB").Find(CharmKingImporterExporter.MagicWand).GetComponent<Toggle>();
                    PregameBoostMagicWand.onValueChanged.RemoveAllListeners();
                    // Same add or remove pattern, keyed by the magic wand name.
                    PregameBoostMagicWand.isOn = data.availablePreGameBoosts.Contains(CharmKingImporterExporter.MagicWand);
                    PregameBoostMagicWand.onValueChanged.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        if (val == true)
                        {
                            data.availablePreGameBoosts.Add(CharmKingImporterExporter.MagicWand);
                        }
                        else
                        {
                            data.availablePreGameBoosts.Remove(CharmKingImporterExporter.MagicWand);
                        }
                        MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                    });
                    
           
                    //ArrowVolley
                    var PregameBoostArrowVolley = root.Find("PGB").Find(CharmKingImporterExporter.ArrowVolley).GetComponent<Toggle>();
                    PregameBoostArrowVolley.onValueChanged.RemoveAllListeners();
                    // Same add or remove pattern, keyed by the arrow volley name.
                    PregameBoostArrowVolley.isOn = data.availablePreGameBoosts.Contains(CharmKingImporterExporter.ArrowVolley);
                    PregameBoostArrowVolley.onValueChanged.AddListener(val => {
                        var backupValue = Match3EditorUtility.DeepCopy(data);
                        if (val == true)
                        {
                            data.availablePreGameBoosts.Add(CharmKingImporterExporter.ArrowVolley);
                        }
                        else
                        {
                            data.availablePreGameBoosts.Remove(CharmKingImporterExporter.ArrowVolley);
                        }
                        MonoSingleton<UndoRedoAssistant>.Instance.CreateUndoRedoLog(level, OperationType.LevelPropertiesChange, backupValue, Match3EditorUtility.DeepCopy(data), this.gameObject);
                    });
                }
            }
        }

        /// <summary>
        /// Rebinds the panel to whichever level is active each time the panel becomes enabled.
        /// </summary>
        public void OnEnable()
        {
            Refresh(MonoSingleton<LevelAssistant>.Instance.GetActiveLevel());
        }

        /// <summary>
        /// Selects the option whose text equals the stored string; when several match, the last one
        /// wins. If none matches, the dropdown keeps its current value, so a difficulty outside the
        /// options is shown as whatever was already selected.
        /// </summary>
        private void UpdateDropdown(Dropdown dropdown, string data)
        {
            for (int ii = 0; ii < dropdown.options.Count; ii++)
            {
                if (dropdown.options[ii].text == data)
                {
                    dropdown.value = ii;
                    dropdown.RefreshShownValue();
                }
            }
        }
    }
}
