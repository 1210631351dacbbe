/*
 * A dialog panel for a limited-time map. Show broadcasts the go-to-map event and opens this dialog
 * with a map name and an event. ShowScreen adds ".jpg" to the name, stores the event on both
 * CloudyClimb and CloudyClimbMapUI, and loads the background synchronously. Awake caches the chest
 * particle renderers that the enable and hide methods switch on and off.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudyClimbMapDialog : DialogPanel
    {
        public Image MapBackgroundImage;
        public ParticleSystem ChestRegularFXIdle;
        public ParticleSystem Chest3StarFXIdle;
        private Renderer _chestRegularFXIdleRenderer;
        private Renderer _chest3StarFXIdleRenderer;

        /// <summary>
        /// Static, so it is shared by all instances, and reopening the dialog with no input reuses
        /// the last map name.
        /// </summary>
        private static string _mapName = "CloudyClimb.jpg";

        protected override void Awake()
        {
            if (MapBackgroundImage == null)
            {
                Debug.LogError("Please assign MapBackground reference in editor on SEMapScreen script");
            }

            // A renderer is cached only for a particle system that is assigned in the editor.
            if (ChestRegularFXIdle)
            {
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
            UIAssistant.Instance.ShowDialog("CloudyClimbMap", mapName, LTLEEvent);
        }

        public override void ShowScreen(params object[] input)
        {
            // Expects two entries: the map name at index 0 and the event at index 1. A non-string
            // name becomes null, so the file name is just ".jpg".
            if (input != null && input.Length > 0)
            {
                _mapName = input[0] as string;
                _mapName += ".jpg";

                CloudyClimb.CurrentEvent = input[1] as LimitedTimeLevelEvent;
                CloudyClimbMapUI.CurrentEvent = input[1] as LimitedTimeLevelEvent;
            }

            FieldAssistant.main.LoadBackgroundSync(MapBackgroundImage, _mapName);
        }
    }
