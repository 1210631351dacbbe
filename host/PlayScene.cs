using System;
using UnityEngine;
using UnityEngine.Events;
using static Host.GameStart;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds around a level's play: the start dialog with its Play and X
    /// buttons and pre-game boost tiles, and the challenge dialog the level opens with (art is a
    /// blank placeholder).
    /// </summary>
    internal static class PlayScene
    {
        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The start dialog: X closes it, Play starts the level (or asks for lives), and the
            // tiles put the pre-game boosts into the bag.
            var start = Panel<StartLevelDialog>("StartLevel");
            var close = Button(start, "Btn_X");
            start.ButtonX = close;
            Click(close, close.gameObject.AddComponent<DialogButton>().CloseDialog);
            Click(close, start.OnXPressed);
            var play = Button(start, "btn play/Btn_Play");
            start.ButtonPlay = play;
            Click(play, play.gameObject.AddComponent<StarLevelButton>().OnClick);
            start.rewardDialogueBoosts = new System.Collections.Generic.List<Boost.Type>();
            Tile(start, "btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves", Boost.Type.PGB3Moves);
            Tile(start, "btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand", Boost.Type.PGBMagicWand);
            Tile(start, "btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley", Boost.Type.PGBArrowVolley);

            // The challenge dialog that opens the level: Go closes it and the level begins.
            var challenge = Panel<ChallengeDetailsDialog>("ChallengeDetails");
            var go = Button(challenge, "LayoutObject/MainPopup/btn go/Btn_Go");
            var goButton = go.gameObject.AddComponent<DialogButton>();
            Set(challenge, "GoButton", goButton);
            Click(go, challenge.OnGoButtonClick);
        }

        /// <summary>A pre-game boost tile under PreGameBoosts, with its check mark.</summary>
        static void Tile(Component start, string path, Boost.Type type)
        {
            var tile = Button(start, "PreGameBoosts/" + path).gameObject.AddComponent<PreGameBoostButton>();
            tile.boostType = type;
            tile.checkmark = Node(tile, "pgb_tile_checkmark").gameObject;
        }

        /// <summary>A dialog panel in Resources/LazyLoadUI with the component.</summary>
        static T Panel<T>(string name) where T : Component
        {
            var panel = Prefab<T>("LazyLoadUI/" + name + "LazyPrefab", false);
            if (!panel.GetComponent<DialogPanel>()) panel.gameObject.AddComponent<DialogPanel>();
            return panel;
        }

        /// <summary>The object at path under parent ("a/b/c"), made as needed.</summary>
        internal static Transform Node(Component parent, string path)
        {
            var at = parent.transform;
            foreach (var name in path.Split('/'))
            {
                var child = at.Find(name);
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    child.SetParent(at, false);
                }
                at = child;
            }
            return at;
        }

        /// <summary>A button (FrameGatedButton) at path under parent.</summary>
        internal static FrameGatedButton Button(Component parent, string path)
        {
            return Node(parent, path).gameObject.AddComponent<FrameGatedButton>();
        }

        /// <summary>A call of the button's On Click, as the editor sets it.</summary>
        internal static void Click(FrameGatedButton button, UnityAction call)
        {
            UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, call);
        }

        /// <summary>The dialogs in the Game scene: the start dialog shows over the map and its bars, the challenge dialog over the field.</summary>
        static void Create()
        {
            var ui = UnityEngine.Object.FindObjectOfType<UIAssistant>();
            ui.Dialogs.Add(new Dialog { Name = "StartLevelDialog", Panels = { "StartLevel" }, IgnorePanels = { "MapUI", "MainMenuTopBar", "MainMenuBottomBar" } });
            // The challenge dialog loads when the level shows it and goes when it closes: the level
            // waits for it to be shown, which it hears of only once the panel has loaded.
            ui.Dialogs.Add(new Dialog { Name = ChallengeDetailsDialog.DetailsDialogName, Panels = { "ChallengeDetails" }, IgnorePanels = { "Field" }, LoadingType = UIAssistant.LoadingType.MANUAL, UnloadType = UIAssistant.UnloadBehaviour.ON });
        }
    }
}
