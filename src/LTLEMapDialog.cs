using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map of a limited-time level event (Kings Challenge, "LTLEMap"): the event's background and
/// level path, with an optional skin prefab injected into it.
/// </summary>
public class LTLEMapDialog : DialogPanel
{
    public Image MapBackgroundImage;

    private GameObject _injected;

    /// <summary>
    /// Opens the dialog named mapName + "Map" ("LTLEMap", "CloudyClimbMap") with the map name,
    /// the event and the prefab to inject.
    /// </summary>
    public static void Show(string mapName, LimitedTimeEventAssistant.EventBase eventToLoad, GameObject inject)
    {
        SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnGoToLTLEMap);
        UIAssistant.Instance.ShowDialog(mapName + "Map", mapName, eventToLoad, inject);
    }

    public override void ShowScreen(params object[] input)
    {
        if (input == null || input.Length < 2)
        {
            return;
        }
        LTLE.CurrentEvent = input[1] as LimitedTimeLevelEvent;
        LTLEMapUI.CurrentEvent = LTLE.CurrentEvent;
        if (MapBackgroundImage != null)
        {
            FieldAssistant.main.LoadBackgroundSync(MapBackgroundImage, input[0] + ".jpg");
        }
        if (input.Length > 2 && input[2] is GameObject prefab && _injected == null)
        {
            _injected = Instantiate(prefab, transform, false);
            _injected.SetActive(true);
        }
    }
}
