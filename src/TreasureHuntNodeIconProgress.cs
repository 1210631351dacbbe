/*
 * Keeps a label showing treasure hunt progress as "collected/total", with total being the length
 * of the progress's UncoveredTiles array. It refreshes on Awake, on returning to the main map,
 * after a tile uncover animation finishes, and from the inspector button. With no active treasure
 * hunt, the label keeps its previous text.
 */
using SharedCore;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

public class TreasureHuntNodeIconProgress: MonoBehaviour
{

    public TextMeshProUGUI Label;

    void Awake()
    {
        Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, Refresh);
        Messenger.AddListener(TreasureHuntEvent.Events.OnTileUncoveredAnimFinished, Refresh);
        Refresh();
    }

    void OnDestroy()
    {
        Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, Refresh);
        Messenger.RemoveListener(TreasureHuntEvent.Events.OnTileUncoveredAnimFinished, Refresh);
    }

    [Button]
    void Refresh()
    {
        var ev = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.TreasureHunt);
        if(ev == null)
        {
            return;
        }
        var treasure = ev as TreasureHuntEvent;
        var coll = treasure.GetCollected();
        var total = treasure.Progress.UncoveredTiles.Length;
        // For example, 3 collected out of a 12-entry UncoveredTiles array shows "3/12".
        Label.text = string.Format("{0}/{1}", coll, total);
    }
}
