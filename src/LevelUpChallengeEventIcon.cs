/*
 * Shows the map icon of the first started level-up challenge event. One frame after start, it
 * looks the event up, reads a localized label template and calls Refresh. Refresh writes the
 * current chest level into the label and turns on only the chest visual matching the event's
 * current reward visual. It hides the icon once the event is complete, and runs again on the icon
 * refresh message and on entering the main map. A click shows a level-not-reached dialog while the
 * event is locked, or otherwise a reward preview for the current chest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

public class LevelUpChallengeEventIcon : MonoBehaviour
{
    [Serializable]
    public class ChestVisualMap
    {
        public RewardVisual Type;

        public GameObject ChestObject;
    }

    public List<ChestVisualMap> ChestVisuals = new List<ChestVisualMap>();

    public TextMeshProUGUI PassLevelLabel;

    public string LockedLocKey = "Level_Number";

    private string _locDefaultText;

    private string _locLevelNum;

    private LevelUpChallengeEvent _luc;

    private LevelUpChallengeEvent.ChestData _curChest;

    public const string EventLevelNotReachedDialogName = "EventLevelNotReachedDialog";

    private string _cachedLocText;

    private IEnumerator Start()
    {
        yield return null;
        Init();
        // The two literals equal MessengerEvents.LevelUpChallengeEvent.RefreshEventIcon and
        // MessengerEvents.MainMapState.OnMainMapStateEntered; editing those constants does not
        // change these.
        SharedCore.Messenger.AddListener("MessengerEvents.LevelUpChallengeEventRefreshEventIcon", Refresh);
        SharedCore.Messenger.AddListener("MessengerEvents.MainMapStateOnMainMapStateEntered", Refresh);
    }

    private void Init()
    {
        _luc = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstStarted(LimitedTimeEventAssistant.EventType.LevelUpChallenge) as LevelUpChallengeEvent;
        LocalizationManager.TryGetTermTranslation(LockedLocKey, out _locDefaultText);
        // The placeholder runs from the first "{" through the first "}". For a template "Level
        // {0}" this gives openBrace 6, closeBrace 8 and _locLevelNum "{0}".
        int openBrace = _locDefaultText.IndexOf("{");
        int closeBrace = _locDefaultText.IndexOf("}");
        _locLevelNum = _locDefaultText.Substring(openBrace, closeBrace - openBrace + 1);
        Refresh();
    }

    private void OnDestroy()
    {
        SharedCore.Messenger.RemoveListener("MessengerEvents.LevelUpChallengeEventRefreshEventIcon", Refresh);
        SharedCore.Messenger.RemoveListener("MessengerEvents.MainMapStateOnMainMapStateEntered", Refresh);
    }

    [Button]
    private void Refresh()
    {
        if (_luc == null)
        {
            Debug.LogError("LevelUpChallenge event is null");
            return;
        }
        if (_luc.IsEventCompleted())
        {
            base.gameObject.SetActive(false);
            return;
        }
        _curChest = _luc.CurrentChest;
        // The label is rewritten only while the event is unlocked; otherwise it keeps the text it
        // already shows.
        if (MonoService<ChallengeEventAssistant>.Instance.IsUnlocked(_luc))
        {
            // With the "Level {0}" template and a chest level of 12, the label becomes "Level 12".
            PassLevelLabel.text = _locDefaultText.Replace(_locLevelNum, _curChest.Level.ToString());
        }
        RewardVisual currentRewardVisual = _luc.CurrentRewardVisual;
        foreach (ChestVisualMap chestVisual in ChestVisuals)
        {
            // If no entry's Type matches the current visual, every chest object ends up hidden.
            chestVisual.ChestObject.SetActive(chestVisual.Type == currentRewardVisual);
        }
    }

    public void OnClickChest()
    {
        if (!(_luc == null))
        {
            if (!MonoService<ChallengeEventAssistant>.Instance.IsUnlocked(_luc))
            {
                Log.Warning("GameEventButtonMapUI () IsClickable=FALSE, feature locked");
                // The literal equals EventLevelNotReachedDialogName; the dialog receives the event
                // type and the unlock level.
                UIAssistant.Instance.ShowDialog("EventLevelNotReachedDialog", _luc.GetEventType(), _luc.UnlockLevel);
            }
            else
            {
                LevelUpChallengeEvent.ShowRewardPreviewForChest(ChestTypeToLegacyType(_luc.CurrentRewardVisual), _curChest.Level, null);
            }
        }
    }

    private MapLevelButton.State ChestTypeToLegacyType(RewardVisual type)
    {
        return MapLevelButton.RewardVisualToChestState[type];
    }
}
