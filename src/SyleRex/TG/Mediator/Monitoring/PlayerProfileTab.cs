/*
 * Shows the player profile in the monitoring panel as indented JSON. The profile is serialized
 * with the invariant culture, and reference loops are skipped rather than raising an error.
 */
using UnityEngine;

namespace SyleRex.TG.Mediator.Monitoring
{
    public class PlayerProfileTab: MonitoringTab
    {
        public PlayerProfileTab(RectTransform root, GameObjectsPool pool) : base(root, pool)
        {
        }

        public override void Open()
        {
            var capiApi = TGApi.PlayerProfile;
            // When there is no profile, only this text is created, and the panel root is not
            // activated here.
            if (capiApi == null)
            {
                CreateText("Null reference!");
                return;
            }
            
            var serializationSettings = new Newtonsoft.Json.JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.Indented,
                Culture = System.Globalization.CultureInfo.InvariantCulture,
                ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore,
            };

            CreateText(Newtonsoft.Json.JsonConvert.SerializeObject(capiApi, serializationSettings));
            root.gameObject.SetActive(true);
        }
    }
}
