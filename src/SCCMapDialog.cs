/*
 * Map dialog for a cloudy-climb event. Show broadcasts the map event and opens the
 * "CloudyClimbMap" dialog with a map name and the event. ShowScreen then stores the event as
 * current and loads the map's background image synchronously. It also caches the chest particle
 * renderers so the chests' idle effects can be hidden and shown.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class SCCMapDialog : DialogPanel
{
    /// <summary>
    /// Static, so the last map name shown is used again when later input carries none.
    /// </summary>
    private static string _mapName = "CloudyClimb.jpg";

    public Image MapBackgroundImage;

    public ParticleSystem ChestRegularFXIdle;

    public ParticleSystem Chest3StarFXIdle;

    private Renderer _chestRegularFXIdleRenderer;

    private Renderer _chest3StarFXIdleRenderer;

    protected override void Awake()
    {
        if (ChestRegularFXIdle)
        {
            // Renderers are cached so the effects can be hidden without stopping the particle
            // systems.
            _chestRegularFXIdleRenderer = ChestRegularFXIdle.GetComponent<Renderer>();
        }

        if (Chest3StarFXIdle)
        {
            _chest3StarFXIdleRenderer = Chest3StarFXIdle.GetComponent<Renderer>();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public void EnableChestIdleParticles()
    {
        _chestRegularFXIdleRenderer.enabled = true;
        _chest3StarFXIdleRenderer.enabled = true;
    }

    public void HideChestIdleParticles()
    {
        _chestRegularFXIdleRenderer.enabled = false;
        _chest3StarFXIdleRenderer.enabled = false;
    }

    public static void Show(string mapName, LimitedTimeEventAssistant.EventBase LTLEEvent)
    {
        SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnGoToLTLEMap);
        // Arguments match ShowScreen's input: map name first, event second.
        UIAssistant.Instance.ShowDialog("CloudyClimbMap", mapName, LTLEEvent);
    }

    public override void ShowScreen(params object[] input)
    {
        if (input != null && input.Length > 0)
        {
            _mapName = input[0] as string;
            // The name arrives without an extension, so "Summit" loads "Summit.jpg".
            _mapName += ".jpg";

            CloudyClimb.CurrentEvent = input[1] as LimitedTimeLevelEvent;
            CloudyClimbMapUI.CurrentEvent = input[1] as LimitedTimeLevelEvent;
        }


        FieldAssistant.main.LoadBackgroundSync(MapBackgroundImage, _mapName);
    }
}
