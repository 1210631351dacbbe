using System.Collections.Generic;
using System.Reflection;
using SyleRex.TG;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Json = Newtonsoft.Json.Linq.JObject;

namespace Game.Tests
{
    /// <summary>
    /// What the map scene hands the event tests: the shown region with its node system, scene
    /// dialogs under the UI canvas, and event configs as the SDK reads them.
    /// </summary>
    internal static class EventScene
    {
        /// <summary>
        /// The events assistant tracks the event (as its parse of the SDK's events does), and the
        /// map's region is shown with its node system, which asks the events for their node icons.
        /// </summary>
        internal static LimitedTimeEventAssistant.EventBase ShowOnRegionNode(TGGameEvent tgEvent)
        {
            var events = new GameObject("LimitedTimeEventAssistant").AddComponent<LimitedTimeEventAssistant>();
            Assert.True(Player.RunUntil(() => events.localEvents != null, 10), "The events were not parsed");
            var gameEvent = LimitedTimeEventAssistant.EventFactory(tgEvent);
            events.localEvents.Events[tgEvent.Id.ToString()] = gameEvent;

            var icon = new GameObject("NodeIcon", typeof(RectTransform));
            icon.SetActive(false);
            Player.RegisterAssetBundle(System.IO.Path.Combine(AssetBundles.AssetBundleManager.GetStreamingAssetsPath(), "map_nodes"), null,
                new AssetBundle(new Dictionary<string, Object> { { "assets/map/nodeicon.prefab", icon } }) { name = "map_nodes" });
            var data = ScriptableObject.CreateInstance<GeneralGameEventData>();
            data.RegionNodeIcon = new AssetByGuidBundleReference { AssetBundleName = "map_nodes", AssetName = "nodeicon", AssetType = typeof(GameObject) };
            events.AddGeneralEventData(gameEvent.GetEventType(), data);

            var region = new GameObject("region_1");
            var nodeSystem = region.AddComponent<RegionNodeSystem>();
            var node = new GameObject("Node3").AddComponent<RegionNode>();
            node.transform.SetParent(region.transform, false);
            Set(node, "_id", 3);
            Set(node, "_topIconPivot", node.transform);
            // What RegionManager's init and ShowRegion leave: initialized, the shown region's node system.
            var regions = new GameObject("RegionManager").AddComponent<RegionManager>();
            Player.RunFrames(1);
            typeof(RegionManager).GetField("_isInit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
            Set(regions, "_currentNodeSystem", nodeSystem);
            nodeSystem.Init(null);
            nodeSystem.RequestNodeIcons();
            Assert.True(node.HasAssignedIcon(), "The event has no icon on its node");
            return gameEvent;
        }

        /// <summary>
        /// A dialog panel of the scene, hidden under the UI canvas until UIAssistant shows it.
        /// </summary>
        internal static T Panel<T>(List<DialogPanel> panels, string name) where T : DialogPanel
        {
            var canvas = GameObject.FindWithTag("UI") ?? new GameObject("UI") { tag = "UI" };
            var panelObject = new GameObject(name);
            panelObject.transform.SetParent(canvas.transform, false);
            panelObject.SetActive(false);
            var panel = panelObject.AddComponent<T>();
            panels.Add(panel);
            return panel;
        }

        /// <summary>
        /// UIAssistant with the panels as scene dialogs, handed to it by the scene's ManualDialogLoader.
        /// </summary>
        internal static UIAssistant StartUi(List<DialogPanel> panels)
        {
            var uiObject = new GameObject("UIAssistant");
            uiObject.SetActive(false);
            var ui = uiObject.AddComponent<UIAssistant>();
            foreach (var panel in panels)
                ui.Dialogs.Add(new Dialog { Name = panel.name, Panels = { panel.name }, LoadingType = UIAssistant.LoadingType.MANUAL_SCENE_OBJECT });
            uiObject.SetActive(true);
            var loader = new GameObject("ManualDialogLoader");
            loader.SetActive(false);
            loader.AddComponent<ManualDialogLoader>().Panels = panels;
            loader.SetActive(true);
            Player.RunFrames(1);
            return ui;
        }

        /// <summary>A serialized private field, set as the scene file would.</summary>
        internal static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        /// <summary>Puts a config node at a dotted path, merging into a node already there.</summary>
        internal static void Put(Json root, string path, Json value)
        {
            var names = path.Split('.');
            for (int i = 0; i < names.Length - 1; i++)
                root = (Json)(root[names[i]] ??= new Json());
            if (root[names[^1]] is Json old) old.Merge(value); else root[names[^1]] = value;
        }

        /// <summary>A typed config value as the SDK's config files hold it.</summary>
        internal static Json Node(string type, object value) =>
            new Json { ["Type"] = type, ["Value"] = Newtonsoft.Json.Linq.JToken.FromObject(value) };
    }
}
