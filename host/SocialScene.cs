using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameStart;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the player's messages and friends: the game's standard
    /// message box (StandardDialog) that every area shows its errors in (art is a blank
    /// placeholder).
    /// </summary>
    internal static class SocialScene
    {
        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The message box: its title, message and OK button (its label), and the close
            // button it shows when asked.
            var standard = Prefab<DialogPanel>("LazyLoadUI/StandardDialogLazyPrefab", false);
            var box = standard.gameObject.AddComponent<StandardDialog>();
            box.titleText = Child<TextMeshProUGUI>(standard, "CCLabelBMFontv2");
            box.messageText = Child<TextMeshProUGUI>(standard, "CCLabelBMFontv2_1");
            box.okButton = Child<Button>(standard, "CCBFile/Btn_Ok");
            box.buttonText = Child<TextMeshProUGUI>(box.okButton, "CCLabelBMFontv2");
            box.closeButton = Child<Button>(standard, "CCBFile/Btn_X");
            UnityEditor.Events.UnityEventTools.AddPersistentListener(box.okButton.onClick, box.OnOKClicked);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(box.closeButton.onClick, box.OnCloseClicked);
        }

        /// <summary>The area's objects in the Game scene: its dialogs in UIAssistant.</summary>
        static void Create()
        {
            var ui = Object.FindObjectOfType<UIAssistant>();
            ui.Dialogs.Add(new Dialog { Name = "StandardDialog", Panels = { "StandardDialog" } });
        }

        /// <summary>The object at path under parent (made as needed), with the component.</summary>
        static T Child<T>(Component parent, string path) where T : Component
        {
            var at = parent.transform;
            foreach (var name in path.Split('/'))
            {
                at = at.Cast<Transform>().FirstOrDefault(child => child.name == name) ?? New(name, at);
            }
            return at.GetComponent<T>() ?? at.gameObject.AddComponent<T>();
        }

        static Transform New(string name, Transform parent)
        {
            var child = new GameObject(name).transform;
            child.SetParent(parent, false);
            return child;
        }
    }
}
