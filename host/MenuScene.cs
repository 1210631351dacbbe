using System.Collections.Generic;
using System.Linq;
using SharedCore.FiniteStateMachine;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameStart;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the main menu's tabs: the bottom bar (its controller and
    /// its five buttons, Shop, Map, Social, Collections and Tales, each with the game-flow states
    /// it stands for) and the tab states with the transitions between them and the map (art is a
    /// blank placeholder). The screens the tabs show belong to their areas.
    /// </summary>
    internal static class MenuScene
    {
        internal static ShopScreenState shop;
        internal static SocialScreenState social;
        internal static CollectionScreenState collections;
        internal static TalesHubState talesHub;

        /// <summary>The transitions between the tabs and the map, by (from, to).</summary>
        internal static readonly Dictionary<(State, State), NavigationScreenTransition> Navigation = new Dictionary<(State, State), NavigationScreenTransition>();

        /// <summary>The bottom bar's buttons, on the bar's prefab.</summary>
        internal static ButtonToogleMapBase shopButton, mapButton, socialButton, collectionsButton, talesButton;

        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The tab states, each entered by its message (the tab buttons broadcast it); the map
            // state gets its own, which its button and the Map component send.
            mainMap.Data.Message = "GameFlow.MainMapState";
            shop = State<ShopScreenState>("ShopScreenState");
            social = State<SocialScreenState>("SocialScreenState");
            collections = State<CollectionScreenState>("CollectionScreenState");
            talesHub = State<TalesHubState>("TalesHubState");

            // The screen each tab shows, by the names its transitions and buttons use.
            var screens = new Dictionary<State, TransitionScreenName>
            {
                { mainMap, ScreenName<MainMapButton>("MapUI") },
                { shop, ScreenName<TransitionScreenName>("ShopScreen") },
                { social, ScreenName<TransitionScreenName>("SocialScreen") },
                { collections, ScreenName<TransitionScreenName>("CollectionsScreen") },
                { talesHub, ScreenName<TalesButton>("TalesHub") },
            };
            foreach (var from in screens.Keys)
            {
                foreach (var to in screens.Keys.Where(to => to != from))
                {
                    var transition = ScriptableObject.CreateInstance<NavigationScreenTransition>();
                    Set(transition, "MainMapState", mainMap);
                    Set(transition, "FromScreen", screens[from]);
                    Set(transition, "ToScreen", screens[to]);
                    Navigation[(from, to)] = transition;
                }
            }

            // The bar: a dialog panel holding the toggle group of the five tab buttons, with its canvas
            // (a tale's tutorial step sorts it under the tale's UI).
            var bar = Prefab<MainMenuBottomBarController>("LazyLoadUI/MainMenuBottomBarLazyPrefab", false);
            bar.gameObject.AddComponent<Canvas>();
            var group = Child<ButtonToogleGroup>(Child<Transform>(bar, "BottomBarContainer"), "BarLayoutGroup");
            bar.BottomBarToogle = group;

            var shopTab = Tab<MainMenuShopButton>(group, "BtnShop", shop, screens);
            shopTab.CherryShopCallout = Child<Transform>(shopTab, "CherryCallout").gameObject;
            shopButton = shopTab;

            mapButton = Tab<MainMenuMapButton>(group, "BtnMap", mainMap, screens);

            var socialTab = Tab<MainMenuSocialButton>(group, "BtnSocial", social, screens);
            socialTab.ConnectToFacebook = Child<Transform>(socialTab, "SocialCalloutFB").gameObject;
            socialTab.Messages = Child<Transform>(socialTab, "ActiveCallout").gameObject;
            socialTab.MessagesCounter = Child<TMPro.TextMeshProUGUI>(socialTab.Messages.transform, "Count");
            socialButton = socialTab;

            var collectionsTab = Tab<MainMenuCollectionsButton>(group, "BtnCollections", collections, screens);
            Set(collectionsTab, "_collectiosScreen", Guid(collections));
            collectionsTab._buttonLockedCallout = Child<Transform>(collectionsTab, "LockedCallout").gameObject;
            collectionsTab.SpecialoCalloutTextLabel = Child<TMPro.TextMeshProUGUI>(collectionsTab._buttonLockedCallout.transform, "Text");
            collectionsButton = collectionsTab;

            // The Tales button, which the way back from a level flies scrolls to.
            var talesTab = Tab<MainMenuTaleButton>(group, "BtnTales", talesHub, screens);
            talesTab.ScrollsCount = Child<TMPro.TextMeshProUGUI>(talesTab, "Scrolls");
            talesTab.ScrollHolderGameObject = talesTab.ScrollsCount.gameObject;
            talesTab.TaleCallout = Child<Transform>(talesTab, "Callout").gameObject;
            talesButton = talesTab;

            group.Buttons = new[] { shopButton, mapButton, socialButton, collectionsButton, talesButton };
            group.DefaultButton = mapButton;

            // The screen that slides the map back in on the way from a tale (the map tab's screen
            // while a tale plays), hidden when the map is reached.
            var loadingMap = Prefab<DialogMapLoading>("LazyLoadUI/LoadingMapLazyPrefab", false);
            loadingMap.gameObject.AddComponent<RectTransform>();
            loadingMap.gameObject.AddComponent<RectTransformFlyInComponent>();
        }

        /// <summary>A tab button of the bar: its button, animator, the state it stands for and the screen it shows.</summary>
        static T Tab<T>(Component group, string name, State state, Dictionary<State, TransitionScreenName> screens) where T : ButtonToogleMapBase
        {
            var go = new GameObject(name);
            go.transform.SetParent(group.transform, false);
            go.AddComponent<FrameGatedButton>();
            var tab = go.AddComponent<T>();
            tab.ButtonAnimator = go.AddComponent<Animator>();
            tab.States = new List<CoroutineConcreteState> { (CoroutineConcreteState)state };
            Set(tab, "ScreenName", screens[state]);
            Set(tab, "_MainMapStateGuid", Guid(mainMap));
            return tab;
        }

        static GuidReference Guid(State state)
        {
            var reference = new GuidReference();
            Set(reference, "_guid", state.Data.UniqueId.ToString());
            return reference;
        }

        static T State<T>(string name) where T : State
        {
            var state = ScriptableObject.CreateInstance<T>();
            state.name = name;
            state.Data.Message = "GameFlow." + name;
            return state;
        }

        static T ScreenName<T>(string name) where T : TransitionScreenName
        {
            var screen = ScriptableObject.CreateInstance<T>();
            screen.name = name;
            Set(screen, "DefaultName", name);
            return screen;
        }

        /// <summary>A child object of parent with the component.</summary>
        internal static T Child<T>(Component parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child.GetComponent<T>() ?? child.AddComponent<T>();
        }

        /// <summary>The tab objects in the Game scene: the bar's dialog, the tab states and transitions in the game flow.</summary>
        static void Create()
        {
            var ui = Object.FindObjectOfType<UIAssistant>();
            ui.Dialogs.Add(new Dialog { Name = "MainMenuBottomBar", Panels = { "MainMenuBottomBar" } });
            ui.Dialogs.Add(new Dialog { Name = "LoadingMap", Panels = { "LoadingMap" }, IgnorePanels = { "MainMenuTopBar", "MainMenuBottomBar" } });
            var machine = Object.FindObjectOfType<FiniteStateMachine>();
            machine.States.AddRange(new State[] { shop, social, collections, talesHub });
            foreach (var link in Navigation)
            {
                machine.Transitions.Add(new FiniteStateMachine.TransitionLink { From = link.Key.Item1, To = link.Key.Item2, Transition = link.Value });
            }
            Object.FindObjectOfType<TalesManager>().TalesHubState = talesHub;
        }
    }
}
